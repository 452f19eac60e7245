/*
 * Code-behind for a popup page without a navigation bar. The back button is routed to the bound
 * view model's close command, and tapping a grid row checks the checkbox inside it.
 */
using System;
using Math.Shared.Control;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZFPage : CustomPopupPage
    {
        public ZFPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled so the default back navigation is skipped.
            // Any other binding context falls back to the base behaviour.
            if (BindingContext is ZFPageViewModel vm)
            {
                vm.CloseCommand.Execute(null);
                return true;
            }

            return base.OnBackButtonPressed();
        }


        /// <summary>
        /// Only the first CheckBox child is checked. Tapping never unchecks it, and a sender that
        /// is not a Grid is ignored.
        /// </summary>
        private void ZhifuGrid_Tapped(object sender, EventArgs e)
        {
            if (sender is Grid grid)
            {
                foreach (var item in grid.Children)
                {
                    if (item is Math.Shared.Control.CheckBox cb)
                    {
                        cb.IsChecked = true;
                        return;
                    }
                }
            }
        }
    }
}
