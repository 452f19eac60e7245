/*
 * A red circular badge. Update recomputes its label and its own visibility whenever Number,
 * ShowNumber or HideIfZeroOrLess changes. InputTransparent lets taps pass through to whatever the
 * badge sits over.
 */
using Xamarin.Forms;
using XFShapeView;

namespace Math.Shared.Control
{
    /// <summary>
    /// A red dot over a button, with the number in it when ShowNumber; HideIfZeroOrLess hides it
    /// while the number is not above zero.
    /// </summary>
    public class CircleBadge : ShapeView
    {
        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(int), typeof(CircleBadge), 0,
            propertyChanged: (b, o, n) => ((CircleBadge)b).Update());

        readonly Label _label = new Label { TextColor = Color.White, FontSize = 10, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        bool _showNumber = true;
        bool _hideIfZeroOrLess;

        public CircleBadge()
        {
            ShapeType = ShapeType.Circle;
            Color = Color.Red;
            InputTransparent = true;
            Content = _label;
            Update();
        }

        public int Number
        {
            get => (int)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }

        public bool ShowNumber
        {
            get => _showNumber;
            set { _showNumber = value; Update(); }
        }

        public bool HideIfZeroOrLess
        {
            get => _hideIfZeroOrLess;
            set { _hideIfZeroOrLess = value; Update(); }
        }

        void Update()
        {
            _label.IsVisible = ShowNumber;
            _label.Text = Number.ToString();
            // The badge stays visible unless hiding is on and Number is at most zero. For example,
            // Number 0 with HideIfZeroOrLess hides the whole badge. Without it, Number 0 shows a
            // dot reading 0, or an empty dot when ShowNumber is false.
            IsVisible = !(HideIfZeroOrLess && Number <= 0);
        }
    }
}
