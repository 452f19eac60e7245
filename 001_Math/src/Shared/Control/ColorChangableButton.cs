using System.Windows.Input;
using Math.Shared.Effect;
using Math.Shared.Interface;
using Xamarin.Forms;
using XFShapeView;

namespace Math.Shared.Control
{
    /// <summary>
    /// A shape with content that shrinks while pressed and runs Command when released.
    /// AutoCornerRadius rounds the ends to half the height.
    /// </summary>
    public class ColorChangableButton : ShapeView, IAnimatableTouch
    {
        public static readonly BindableProperty CommandProperty = AnimatableTouch.CommandProperty<ColorChangableButton>();
        public static readonly BindableProperty CommandParameterProperty = AnimatableTouch.CommandParameterProperty<ColorChangableButton>();
        public static readonly BindableProperty ScaleFactorProperty = AnimatableTouch.ScaleFactorProperty<ColorChangableButton>();

        public ColorChangableButton()
        {
            Effects.Add(new AnimatableButtonEffect());
            SizeChanged += (s, e) =>
            {
                if (AutoCornerRadius) CornerRadius = (float)(Height / 2);
            };
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public double ScaleFactor
        {
            get => (double)GetValue(ScaleFactorProperty);
            set => SetValue(ScaleFactorProperty, value);
        }

        public bool AutoCornerRadius { get; set; }

        public void TouchesBegan() => Scale = ScaleFactor;

        public void TouchesEnded(Element sender) => AnimatableTouch.Ended(this, Command, CommandParameter);

        public void TouchesCancelled() => Scale = 1;
    }
}
