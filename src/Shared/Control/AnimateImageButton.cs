/*
 * A cached image that handles touches the same way as the grid button. AnimatableButtonEffect
 * sends the platform's touches to the three Touches methods, and a press shrinks the image to
 * ScaleFactor (0.9 by default). A release restores scale 1 through AnimatableTouch.Ended. Command
 * runs only if the image is enabled and the command's CanExecute agrees, and Tapped then fires
 * unconditionally.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using Math.Shared.Effect;
using Math.Shared.Interface;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// An image that shrinks while pressed, and runs Command and raises Tapped when released.
    /// </summary>
    public class AnimateImageButton : CachedImage, IAnimatableTouch
    {
        public static readonly BindableProperty CommandProperty = AnimatableTouch.CommandProperty<AnimateImageButton>();
        public static readonly BindableProperty CommandParameterProperty = AnimatableTouch.CommandParameterProperty<AnimateImageButton>();
        public static readonly BindableProperty ScaleFactorProperty = AnimatableTouch.ScaleFactorProperty<AnimateImageButton>();

        public event EventHandler Tapped;

        public AnimateImageButton()
        {
            Effects.Add(new AnimatableButtonEffect());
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

        public void TouchesBegan() => Scale = ScaleFactor;

        public void TouchesEnded(Element sender)
        {
            AnimatableTouch.Ended(this, Command, CommandParameter);
            Tapped?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// A cancelled touch only undoes the shrink; neither Command nor Tapped runs.
        /// </summary>
        public void TouchesCancelled() => Scale = 1;
    }
}
