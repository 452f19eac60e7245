/*
 * Popup page that sends the hardware back button to the bound SystemMessagePageViewModel's
 * ClosedCommand, and uses default back handling when the binding context is anything else.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared.Control;

namespace Math.Teacher
{
    public partial class SystemMessagePage : Shared.Control.CustomPopupPage
    {
        public SystemMessagePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = BindingContext as SystemMessagePageViewModel;
            if (viewModel != null)
            {
                viewModel.ClosedCommand.Execute(null);
                // Returning true marks the press as handled, so the base handler does not also
                // navigate back after the command runs.
                return true;
            }

            return base.OnBackButtonPressed();
        }

    }
}
