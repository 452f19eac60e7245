using Math.Shared.Model;
using Xamarin.Forms;

namespace Math.Shared.Service
{
    /// <summary>
    /// The application's base: the screen size and safe margins that the platform head sets before
    /// the app loads, and the signed-in user.
    /// </summary>
    public class MathApp : Application
    {
        public static double ScreenWidth { get; set; }
        public static double ScreenHeight { get; set; }

        public static double SafeTopMargin { get; set; }
        public static double SafeBottomMargin { get; set; }
        public static double SafeLeftMargin { get; set; }
        public static double SafeRightMargin { get; set; }

        /// <summary>
        /// Null until sign-in succeeds, and again after log-off.
        /// </summary>
        public static TeacherInfo LoginInfo { get; set; }
    }
}
