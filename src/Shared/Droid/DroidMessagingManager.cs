using Math.Shared.Interface;
using Xamarin.Forms;

namespace Math.Shared.Droid
{
    /// <summary>
    /// The Android side of the messaging service: the shared stand-in of the messaging SDK
    /// (stubs/Messaging), registered by MainApplication before the app loads.
    /// </summary>
    public class DroidMessagingManager : Math.Stubs.MessagingManager
    {
        public static void Setup()
        {
            DependencyService.RegisterSingleton<IMessagingManager>(new DroidMessagingManager());
        }

        /// <summary>
        /// Back on the main tabs leaves the app running in the background, as the home button does.
        /// </summary>
        public override void BackApplication()
        {
            Xamarin.Essentials.Platform.CurrentActivity?.MoveTaskToBack(true);
        }
    }
}
