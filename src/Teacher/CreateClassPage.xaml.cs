/*
 * Compiled-XAML popup page whose hardware back button runs the bound view model's close command
 * instead of default back handling.
 */
using Math.Shared.Control;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Math.Teacher
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateClassPage : CustomPopupPage
	{
		public CreateClassPage()
		{
			InitializeComponent();
		}

		protected override bool OnBackButtonPressed()
		{
			var bindingContext = this.BindingContext as CreateClassPageViewModel;
			if (bindingContext != null)
			{
				bindingContext.ClosedCommand.Execute(null);
				// Returning true marks the press as handled, so base back navigation does not also
				// run.
				return true;
			}
			return base.OnBackButtonPressed();
		}
	}
}
