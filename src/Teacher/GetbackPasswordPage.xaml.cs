/*
 * Sets up a page with no navigation bar whose main container's top margin is raised to at least
 * the app's safe top margin.
 */
using System.Linq;
using Math.Shared.Service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    public partial class GetbackPasswordPage : ContentPage
    {
        public GetbackPasswordPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            var title = _mainCont.Margin;
            // Max keeps a larger XAML top margin; for example, 10 with a safe margin of 24 becomes
            // 24.
            title.Top = System.Math.Max(MathApp.SafeTopMargin, title.Top);
            // Thickness is a struct, so the edited copy must be assigned back.
            _mainCont.Margin = title;
        }
    }
}
