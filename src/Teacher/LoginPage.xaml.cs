/*
 * Hides the navigation bar and raises _mainCont's top margin to at least MathApp.SafeTopMargin.
 * For example, a margin of 10 with a safe margin of 44 becomes 44.
 */
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Teacher
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            var thickness = _mainCont.Margin;
            thickness.Top = System.Math.Max(MathApp.SafeTopMargin, thickness.Top);
            _mainCont.Margin = thickness;
        }
    }
}
