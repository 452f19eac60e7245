/*
 * Popup page whose code-behind only builds its XAML-defined layout, which is compiled at build
 * time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferClass : Shared.Control.CustomPopupPage
    {
        public TransferClass()
        {
            // Builds the layout, so it must run before anything uses the XAML-named elements.
            InitializeComponent();
        }
    }
}
