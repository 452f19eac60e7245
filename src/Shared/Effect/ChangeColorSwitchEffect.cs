using System.Linq;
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
    /// The colours of a switch: the track when on and off, and the thumb (null, "#" and a colour,
    /// or a drawable's name). Setting a track colour puts ChangeColorSwitchEffect on the switch.
    /// </summary>
    public static class ChangeColorEffect
    {
        public static readonly BindableProperty TrueColorProperty = BindableProperty.CreateAttached("TrueColor", typeof(Color), typeof(ChangeColorEffect), Color.Default, propertyChanged: AddEffect);
        public static readonly BindableProperty FalseColorProperty = BindableProperty.CreateAttached("FalseColor", typeof(Color), typeof(ChangeColorEffect), Color.Default, propertyChanged: AddEffect);
        public static readonly BindableProperty ThumbBackgroundProperty = BindableProperty.CreateAttached("ThumbBackground", typeof(string), typeof(ChangeColorEffect), null);

        static void AddEffect(BindableObject view, object oldValue, object newValue)
        {
            if (view is Element element && !element.Effects.OfType<ChangeColorSwitchEffect>().Any())
                element.Effects.Add(new ChangeColorSwitchEffect());
        }

        public static Color GetTrueColor(BindableObject view) => (Color)view.GetValue(TrueColorProperty);

        public static void SetTrueColor(BindableObject view, Color value) => view.SetValue(TrueColorProperty, value);

        public static Color GetFalseColor(BindableObject view) => (Color)view.GetValue(FalseColorProperty);

        public static void SetFalseColor(BindableObject view, Color value) => view.SetValue(FalseColorProperty, value);

        public static string GetThumbBackground(BindableObject view) => (string)view.GetValue(ThumbBackgroundProperty);

        public static void SetThumbBackground(BindableObject view, string value) => view.SetValue(ThumbBackgroundProperty, value);
    }
}
