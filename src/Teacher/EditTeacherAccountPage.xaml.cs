/*
 * Popup page whose constructor builds its layout from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTeacherAccountPage : Shared.Control.CustomPopupPage
    {
        public EditTeacherAccountPage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
