/*
 * Popup page that routes the back button to its view model's close command when bound to
 * ClassCourseChangePageViewModel.
 */
namespace Math.Teacher
{
    public partial class ClassCourseChangePage : Shared.Control.CustomPopupPage
    {
        public ClassCourseChangePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            var vm = BindingContext as ClassCourseChangePageViewModel;

            if(vm != null)
            {
                vm.ClosedCommand.Execute(null);
                
                // Returning true marks the press as handled, so the base back navigation does not
                // also run.
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
