/*
 * A shape-backed button. AnimatableButtonEffect delivers touches to the three Touches methods,
 * which shrink it to ScaleFactor, set IsPressing and swap its fill to PressColor while it is held.
 * The fill it had at press time is saved in _releasedColor and put back on release or cancel.
 * Release then goes through AnimatableTouch.Ended, which runs Command when the button is enabled
 * and the command can execute, and then fires Tapped. A SizeChanged handler keeps the corners
 * rounded when AutoCornerRadius is on.
 */
using System;
using System.Windows.Input;
using Math.Shared.Effect;
using Math.Shared.Interface;
using Xamarin.Forms;
using XFShapeView;

namespace Math.Shared.Control
{
    /// <summary>
    /// A shape with content that shrinks and takes PressColor while pressed, and runs Command and
    /// raises Tapped when released. AutoCornerRadius rounds the ends to half the height.
    /// </summary>
    public class ColorChangableButton : ShapeView, IAnimatableTouch
    {
        public static readonly BindableProperty CommandProperty = AnimatableTouch.CommandProperty<ColorChangableButton>();
        public static readonly BindableProperty CommandParameterProperty = AnimatableTouch.CommandParameterProperty<ColorChangableButton>();
        public static readonly BindableProperty ScaleFactorProperty = AnimatableTouch.ScaleFactorProperty<ColorChangableButton>();
        public static readonly BindableProperty PressColorProperty = BindableProperty.Create(nameof(PressColor), typeof(Color), typeof(ColorChangableButton), Color.Default);
        /// <summary>
        /// Only the touch methods set IsPressing. Because it is bindable, bindings and triggers can
        /// follow the pressed state.
        /// </summary>
        public static readonly BindableProperty IsPressingProperty = BindableProperty.Create(nameof(IsPressing), typeof(bool), typeof(ColorChangableButton), false);

        Color _releasedColor;

        public event EventHandler Tapped;

        public ColorChangableButton()
        {
            Effects.Add(new AnimatableButtonEffect());
            SizeChanged += (s, e) =>
            {
                // Recomputed on every size change; a button 40 high gets a corner radius of 20,
                // which gives fully round ends.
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

        public Color PressColor
        {
            get => (Color)GetValue(PressColorProperty);
            set => SetValue(PressColorProperty, value);
        }

        public bool IsPressing
        {
            get => (bool)GetValue(IsPressingProperty);
            private set => SetValue(IsPressingProperty, value);
        }

        public bool AutoCornerRadius { get; set; }

        public void TouchesBegan()
        {
            Scale = ScaleFactor;
            IsPressing = true;
            _releasedColor = Color;
            // Color.Default means no press colour, so the fill stays as it was.
            if (PressColor != Color.Default) Color = PressColor;
        }

        public void TouchesEnded(Element sender)
        {
            // Scale, IsPressing and colour are restored before the command runs, so the command
            // sees the released state.
            TouchesCancelled();
            AnimatableTouch.Ended(this, Command, CommandParameter);
            Tapped?.Invoke(sender, EventArgs.Empty);
        }

        public void TouchesCancelled()
        {
            Scale = 1;
            IsPressing = false;
            Color = _releasedColor;
        }
    }
}
