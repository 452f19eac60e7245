/*
 * A tickable box drawn as a single label that shows a ballot-box character. A tap gesture flips
 * IsChecked. Every change of IsChecked, BoxColor or CheckedColor reruns Update, which picks the
 * character and its colour from the current state.
 */
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// A box that a touch ticks or unticks.
    /// </summary>
    public class CheckBox : ContentView
    {
        /// <summary>
        /// Two-way by default, so a binding to IsChecked receives the value that a tap sets.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b).Update());

        readonly Label _box = new Label { VerticalOptions = LayoutOptions.Center };
        Color _boxColor = Color.Default;
        Color _checkedColor = Color.Default;

        public CheckBox()
        {
            Content = _box;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });
            // The propertyChanged callback does not run for the default value, so the unticked box
            // is drawn here.
            Update();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color TextColor { get; set; }

        public Color BoxColor
        {
            get => _boxColor;
            set { _boxColor = value; Update(); }
        }

        public Color CheckedColor
        {
            get => _checkedColor;
            set { _checkedColor = value; Update(); }
        }

        public double BoxSize
        {
            get => _box.FontSize;
            set => _box.FontSize = value;
        }

        void Update()
        {
            _box.Text = IsChecked ? "☑" : "☐";
            _box.TextColor = IsChecked ? CheckedColor : BoxColor;
        }
    }
}
