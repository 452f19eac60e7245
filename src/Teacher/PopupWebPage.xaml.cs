/*
 * Shows the web popup. For more than one URL, it builds a row of page tabs, each bound to the view
 * model's ContentCommand with its index.
 */
using Math.Shared.Control;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Math.Teacher
{
    public partial class PopupWebPage : PopupPage
    {
        public PopupWebPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One tab a page where the popup shows several; closing unloads the web page.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Cleared on every binding change, so tabs from an earlier view model do not pile up.
            _tabs.Children.Clear();
            if (!(BindingContext is PopupWebPageViewModel vm)) return;
            // Lets the view model unload the web view when the popup closes.
            vm.Closing = _webView.RaiseUnloading;
            // With one URL no tabs are added. With 3 URLs, three tabs labelled 1 to 3 send indexes
            // 0 to 2.
            for (int i = 0; vm.Urls.Length > 1 && i < vm.Urls.Length; i++)
            {
                _tabs.Children.Add(new ColorChangableButton
                {
                    ShapeType = XFShapeView.ShapeType.Box,
                    Color = Color.FromHex("#4C6ED4"),
                    Command = vm.ContentCommand,
                    CommandParameter = i,
                    Content = new Label { Text = "第" + (i + 1) + "页", TextColor = Color.White, Margin = new Thickness(10, 5) }
                });
            }
        }
    }
}
