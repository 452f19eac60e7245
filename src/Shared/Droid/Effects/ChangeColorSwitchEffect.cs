/*
 * Colors a native SwitchCompat from attached values on the Forms element: one track color for on,
 * one for off, and an optional thumb value that is either a hex color or a drawable name. All the
 * work happens once in OnAttached, and OnDetached leaves the colors in place.
 */
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using AndroidX.AppCompat.Widget;
using Math.Shared.Effect;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;

[assembly: ExportEffect(typeof(Math.Shared.Droid.Effects.ChangeColorSwitchEffect), "ChangeColorSwitchEffect")]

namespace Math.Shared.Droid.Effects
{
    /// <summary>
    /// changeColorSwitchEffect for Android
    /// </summary>
    public class ChangeColorSwitchEffect : PlatformEffect
    {
        /// <summary>
        /// When effect is attached
        /// </summary>
        protected override void OnAttached()
        {
            // Runs only when the element carries the shared ChangeColorSwitchEffect, though the
            // colors are read from ChangeColorEffect's attached values.
            if (Element.Effects.FirstOrDefault(e => e is Math.Shared.Effect.ChangeColorSwitchEffect) is Math.Shared.Effect.ChangeColorSwitchEffect)
            {
                var trueColor = Math.Shared.Effect.ChangeColorEffect.GetTrueColor(Element);
                var falseColor = Math.Shared.Effect.ChangeColorEffect.GetFalseColor(Element);
                var thumbColor = Math.Shared.Effect.ChangeColorEffect.GetThumbBackground(Element);

                if (Control is SwitchCompat switchControl)
                {
                    // Android uses the first state set that matches, so the checked entry must
                    // come before the empty set, which matches every state; a checked switch gets
                    // trueColor and every other state gets falseColor.
                    switchControl.TrackTintList = new ColorStateList(new[]
                    {
                        new[]{ Android.Resource.Attribute.StateChecked },
                        new int[] {}
                    },
                    new int[]{ trueColor.ToAndroid(), falseColor.ToAndroid() });

                    // With no thumb value, the thumb is multiplied by white, which leaves its
                    // drawable colors unchanged.
                    if (thumbColor == null)
                    {
                        switchControl.ThumbDrawable.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.Multiply);
                    }
                    else
                    {
                        // A value such as "#FF8800" is parsed as a color and tints the thumb; any
                        // other value is looked up as a drawable resource name and replaces the
                        // thumb drawable outright.
                        if (thumbColor.StartsWith("#"))
                        {
                            switchControl.ThumbDrawable.SetColorFilter(Xamarin.Forms.Color.FromHex(thumbColor).ToAndroid(), PorterDuff.Mode.Multiply);
                        }
                        else
                        {
                            switchControl.ThumbDrawable = Android.App.Application.Context.GetDrawable(Xamarin.Forms.Platform.Android.ResourceManager.GetDrawableByName(thumbColor));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When effect is detached
        /// </summary>
        protected override void OnDetached()
        {
        }

        public ChangeColorSwitchEffect()
        {

        }
    }
}
