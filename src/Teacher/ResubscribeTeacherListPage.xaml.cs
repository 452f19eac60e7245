/*
 * Code-behind of a XAML page compiled at build time that only loads its markup.
 */
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Math.Teacher
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResubscribeTeacherListPage
    {
        public ResubscribeTeacherListPage()
        {
            // Creates the XAML-declared controls; named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
