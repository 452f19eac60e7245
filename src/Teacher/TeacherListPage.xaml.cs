/*
 * Code-behind for a list page: it hides the navigation bar, keeps content below the safe top area,
 * caches the view model whenever the binding context changes, and cancels swipes on rows flagged
 * IsAdd.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class TeacherListPage : ContentPage
	{
        TeacherListPageViewModel _vm;
		
        public TeacherListPage ()
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);
            var margin = _container.Margin;
            // Keeps the larger top margin, so a safe margin of 20 and a XAML margin of 8 give 20.
            margin.Top = System.Math.Max(Shared.Service.MathApp.SafeTopMargin,
                                       margin.Top);
            _closeBtn.Margin = _container.Margin = margin;

            this.BindingContextChanged += TeacherListPage_BindingContextChanged;
		}

        void TeacherListPage_BindingContextChanged(object sender,EventArgs e)
        {
            _vm = BindingContext as TeacherListPageViewModel;
        }

        void SfListView_SwipeStarted(object sender,Syncfusion.ListView.XForms.SwipeStartedEventArgs e) 
        {
            // Uses the _vm cached by the binding-context handler, and uses the swipe's item index
            // directly as an index into TeacherInfos.
            if(_vm.TeacherInfos[e.ItemIndex].IsAdd)
            {
                e.Cancel = true;
            }
        }
	}
}
