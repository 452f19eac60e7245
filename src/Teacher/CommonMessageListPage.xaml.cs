/*
 * Xamarin.Forms page code-behind with compiled XAML; its constructor only loads that markup.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class CommonMessageListPage
    {
        public CommonMessageListPage()
        {
            // Builds the layout declared in XAML, so it must run before named elements are used.
            InitializeComponent();
        }
    }
}
