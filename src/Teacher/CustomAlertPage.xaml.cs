/*
 * Popup alert page whose back button runs the bound view model's cancel command instead of the
 * default back navigation.
 */
using System;
using Math.Shared.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAlertPage : CustomPopupPage
    {
        public CustomAlertPage()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            var vm = this.BindingContext as CustomAlertPageViewModel;
            
            if (vm != null)
            {
                vm.CancelCommand.Execute(null);
            }
            // Returning true marks the press handled even when no view model is bound, so back
            // never closes the popup by default.
            return true;
        }
    }
}
