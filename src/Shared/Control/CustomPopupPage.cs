using Rg.Plugins.Popup.Pages;

namespace Math.Shared.Control
{
    /// <summary>
    /// The app's popup page: full screen, over the page that opened it.
    /// </summary>
    public class CustomPopupPage : PopupPage
    {
    }
}
