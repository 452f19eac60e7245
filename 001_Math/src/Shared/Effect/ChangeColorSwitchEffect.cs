using Xamarin.Forms;

namespace Math.Shared.Effect
{
    /// <summary>
    /// Colours a switch with ChangeColorEffect's colours.
    /// </summary>
    public class ChangeColorSwitchEffect : RoutingEffect
    {
        public ChangeColorSwitchEffect() : base(EffectIds.ChangeColorSwitchEffect)
        {
        }
    }

    /// <summary>
    /// The colours of a switch: the track when on and off, and the thumb.
    /// </summary>
    public static class ChangeColorEffect
    {
        public static readonly BindableProperty TrueColorProperty = BindableProperty.CreateAttached("TrueColor", typeof(Color), typeof(ChangeColorEffect), Color.Default);
        public static readonly BindableProperty FalseColorProperty = BindableProperty.CreateAttached("FalseColor", typeof(Color), typeof(ChangeColorEffect), Color.Default);
        public static readonly BindableProperty ThumbBackgroundProperty = BindableProperty.CreateAttached("ThumbBackground", typeof(Color), typeof(ChangeColorEffect), Color.White);

        public static Color GetTrueColor(BindableObject view) => (Color)view.GetValue(TrueColorProperty);

        public static void SetTrueColor(BindableObject view, Color value) => view.SetValue(TrueColorProperty, value);

        public static Color GetFalseColor(BindableObject view) => (Color)view.GetValue(FalseColorProperty);

        public static void SetFalseColor(BindableObject view, Color value) => view.SetValue(FalseColorProperty, value);

        public static Color GetThumbBackground(BindableObject view) => (Color)view.GetValue(ThumbBackgroundProperty);

        public static void SetThumbBackground(BindableObject view, Color value) => view.SetValue(ThumbBackgroundProperty, value);
    }
}
