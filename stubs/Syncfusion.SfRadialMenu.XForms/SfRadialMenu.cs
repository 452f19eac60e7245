// Stand-in for Syncfusion's SfRadialMenu (not served here): a plain Forms view with the center
// button, which opens and closes the menu, and the items' views, shown while it is open.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfRadialMenu.XForms
{
    /// <summary>
    /// These settings are only stored in this stub and nothing here reads them, whereas the real
    /// menu uses them to place, size, colour and animate its rim and segments.
    /// </summary>
    public enum LayoutType
    {
        Default,
        Custom
    }

    public class SfRadialMenuItem : BindableObject
    {
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public int SegmentIndex { get; set; }
        public View View { get; set; }
    }

    public class SfRadialMenu : ContentView
    {
        readonly Label _centerButton = new Label();
        /// <summary>
        /// Items sit in one horizontal row that is simply shown or hidden, whereas the real menu
        /// arranges them in segments around the center button.
        /// </summary>
        readonly StackLayout _items = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };

        public SfRadialMenu()
        {
            _centerButton.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsOpen) Close(); else Show(); }) });
            Content = new StackLayout { Children = { _centerButton, _items } };
            Items.CollectionChanged += (s, e) =>
            {
                _items.Children.Clear();
                foreach (var item in Items)
                    _items.Children.Add(item.View);
            };
        }

        public ObservableCollection<SfRadialMenuItem> Items { get; } = new ObservableCollection<SfRadialMenuItem>();

        public bool IsOpen => _items.IsVisible;

        public void Show()
        {
            _items.IsVisible = true;
            _centerButton.Text = CenterButtonBackText;
        }

        public void Close()
        {
            _items.IsVisible = false;
            _centerButton.Text = CenterButtonText;
        }

        string _centerButtonText;
        public string CenterButtonText
        {
            get => _centerButtonText;
            set { _centerButtonText = value; if (!IsOpen) _centerButton.Text = value; }
        }

        public string CenterButtonBackText { get; set; }
        public Point Point { get; set; }
        public double RimRadius { get; set; }
        public int AnimationDuration { get; set; }
        public bool EnableCenterButtonAnimation { get; set; }
        public LayoutType LayoutType { get; set; }
        public int VisibleSegmentsCount { get; set; }
        public bool EnableRotation { get; set; }
        public Color RimColor { get; set; }
        public Color SelectionColor { get; set; }
        public double CenterButtonFontSize { get; set; }
        public Color CenterButtonBorderColor { get; set; }
        public Color CenterButtonBackgroundColor { get; set; }
        public string CenterButtonFontFamily { get; set; }
        public string CenterButtonBackFontFamily { get; set; }
        public double CenterButtonRadius { get; set; }
    }
}
