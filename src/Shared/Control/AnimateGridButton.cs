/*
 * A grid that acts as a button. The AnimatableButtonEffect added in the constructor feeds the
 * platform's touches into TouchesBegan, TouchesEnded and TouchesCancelled. A press scales the grid
 * to ScaleFactor, which is 0.9 unless set. A release goes through the shared
 * AnimatableTouch.Ended, which restores scale 1 and runs Command only when the grid is enabled and
 * the command can execute.
 */
using System;
using System.Windows.Input;
using Math.Shared.Effect;
using Math.Shared.Interface;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// A grid that shrinks while pressed, and runs Command and raises Tapped when released.
    /// </summary>
    public class AnimateGridButton : Grid, IAnimatableTouch
    {
        /// <summary>
        /// The shared factory creates each bindable property with this type as owner, so all
        /// touchable controls get the same names and defaults.
        /// </summary>
        public static readonly BindableProperty CommandProperty = AnimatableTouch.CommandProperty<AnimateGridButton>();
        public static readonly BindableProperty CommandParameterProperty = AnimatableTouch.CommandParameterProperty<AnimateGridButton>();
        public static readonly BindableProperty ScaleFactorProperty = AnimatableTouch.ScaleFactorProperty<AnimateGridButton>();

        public event EventHandler Tapped;

        public AnimateGridButton()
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
            // Tapped fires after the command, whatever IsEnabled or CanExecute say, with the
            // element the effect reports as sender.
            Tapped?.Invoke(sender, EventArgs.Empty);
        }

        public void TouchesCancelled() => Scale = 1;
    }
}
