/*
 * Code-behind for a CustomPopupPage subclass whose constructor only loads its compiled XAML
 * layout.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math.Shared.Control;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetTeacherTeamNamePage : CustomPopupPage
    {
        public SetTeacherTeamNamePage()
        {
            // Builds the controls declared in XAML; they are null until this runs.
            InitializeComponent();
        }
    }
}
