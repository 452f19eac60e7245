/*
 * Popup page showing student information: it sizes its button, title and font from the screen
 * height, and when tapped it shares a snapshot named Share.png through a platform share service.
 */
using System;
using Math.Shared.Interface;
using Math.Shared.Model;
using Math.Shared.Service;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Math.Teacher
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StudentInformationPage: PopupPage
	{
		StudentInformationPageViewModel _vm;

		public StudentInformationPage()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this,false);

			LoadLayout();		
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Casting with `as` leaves `_vm` null when the binding context is some other type.
			_vm = BindingContext as StudentInformationPageViewModel;
		}


		void LoadLayout()
		{
			// Radius is half of 5% of screen height, so an 800-unit screen gives 800 × 0.05 / 2 =
			// 20.
			_getPicButton.CornerRadius = _titleView.CornerRadius = (float)(MathApp.ScreenHeight * 0.05 / 2);
		    _titleName.FontSize = MathApp.ScreenHeight * 0.03;
		   
		}

	    void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Hides the controls so the shared snapshot leaves them out. They reappear whether the
			// share succeeds, fails or is cancelled.
			_getPicButton.IsVisible = _closeImage.IsVisible = false;
			// Needs an IShareManager implementation registered with DependencyService on the
			// running platform.
			DependencyService.Get<IShareManager>().ShareMessage("Share.png");//截屏
			_getPicButton.IsVisible = _closeImage.IsVisible = true;
		}
	}
}
