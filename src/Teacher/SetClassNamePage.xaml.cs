/*
 * Popup page that takes its view model from the binding context and hands hardware back presses to
 * that view model's CloseWin.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetClassNamePage : Math.Shared.Control.CustomPopupPage
    {

        SetClassNamePageViewModel _vm;

        public SetClassNamePage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = BindingContext as SetClassNamePageViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            _vm.CloseWin();
            // Returning true marks the back press as handled, so Xamarin.Forms skips its default
            // back navigation.
            return true;
        }
    }
}
