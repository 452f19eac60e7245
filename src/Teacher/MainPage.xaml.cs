/*
 * A page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;

namespace Math.Teacher
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
