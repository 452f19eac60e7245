/*
 * Hides the navigation bar and raises _mainCont's top margin to at least MathApp.SafeTopMargin, as
 * LoginPage does.
 */
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Teacher
{
    public partial class MessageListPage : ContentPage
    {
        public MessageListPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            var thickness = _mainCont.Margin;
            thickness.Top = System.Math.Max(MathApp.SafeTopMargin, thickness.Top);
            _mainCont.Margin = thickness;
        }
    }
}
