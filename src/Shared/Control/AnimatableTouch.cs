using System.Windows.Input;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// What the touchable controls share: the command, its parameter and the pressed scale.
    /// </summary>
    static class AnimatableTouch
    {
        public static BindableProperty CommandProperty<T>() => BindableProperty.Create("Command", typeof(ICommand), typeof(T), null);

        public static BindableProperty CommandParameterProperty<T>() => BindableProperty.Create("CommandParameter", typeof(object), typeof(T), null);

        public static BindableProperty ScaleFactorProperty<T>() => BindableProperty.Create("ScaleFactor", typeof(double), typeof(T), 0.9d);

        /// <summary>
        /// A touch that ends on an enabled element runs its command, if the command can run.
        /// </summary>
        public static void Ended(VisualElement element, ICommand command, object parameter)
        {
            element.Scale = 1;
            if (element.IsEnabled && command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
