/*
 * Shows a page with no navigation bar whose main container's top margin is at least the app's safe
 * top margin.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared.Service;

namespace Math.Teacher
{
    public partial class RegisterAccount : ContentPage
    {
        public RegisterAccount()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            var thickness = _mainCont.Margin;
            // Keeps the larger top value: a XAML top of 20 and a safe margin of 44 give 44.
            thickness.Top = System.Math.Max(MathApp.SafeTopMargin, thickness.Top);
            _mainCont.Margin = thickness;
        }
    }
}
