using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// A tab's page: the main tab bar raises its appearing and disappearing when the tab changes.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        public void RaiseAppearing() => SendAppearing();

        public void RaiseDisappearing() => SendDisappearing();
    }
}
