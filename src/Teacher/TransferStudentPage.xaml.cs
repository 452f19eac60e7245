/*
 * Popup page that searches a list of classes and their teachers by text typed into an entry. It
 * picks up its view model when the binding context changes, and sends the back button to that
 * model's close command. Completing the entry installs a filter that matches the text against
 * teacher name, username or course id, ignoring case.
 */
using FFImageLoading.Transformations;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferStudentPage : Shared.Control.CustomPopupPage
    {
        private TransferStudentPageViewModel _vm;

        public TransferStudentPage()
        {
            InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast yields null for any other context type, and the back button then keeps its
            // default behaviour.
            _vm = this.BindingContext as TransferStudentPageViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            if (_vm != null)
            {
                _vm.ClosedCommand.Execute(null);
                // Returning true marks the press as handled, so the base page does not also act on
                // it.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private void CustomEntry_Completed(object sender, EventArgs e)
        {
            if (_listview.DataSource != null)
            {
                _listview.DataSource.Filter = FilterContacts;
                _listview.DataSource.RefreshFilter();
            }
        }

        private bool FilterContacts(object obj)
        {
            // An empty or missing search text lets every item through.
            if (_entry == null || string.IsNullOrEmpty(_entry.Text))
            {
                return true;
            }
            else
            {
                var item = obj as ClassInfoWithTeacher;
                if (item.TeacherInformation.Name.ToLower().Contains(_entry.Text.ToLower())
                    || item.TeacherInformation.Username.ToLower().Contains(_entry.Text.ToLower())
                    ||(item.CourseId != null && item.CourseId.ToString().ToLower().Contains(_entry.Text.ToLower())))
                    return true;
                else
                    return false;
            }
        }
	}
}
