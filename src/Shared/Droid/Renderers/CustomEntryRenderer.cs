/*
 * Android renderer for CustomEntry that swaps in a bordered background and centers the text
 * vertically. It also stops the soft keyboard from switching to full-screen input.
 */
using Android.Content;
using Java.Lang;
using Math.Shared.Control;
using Xamarin.Forms.Platform.Android;


[assembly: Xamarin.Forms.ExportRenderer(typeof(Math.Shared.Control.CustomEntry), typeof(Math.Shared.Droid.Renderers.CustomEntryRenderer))]

namespace Math.Shared.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context) { }

        /// <summary>
        /// Token below entry keyboard inner event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                if (Element is CustomEntry)
                {
                    var border = 0;
                    // The drawable id comes from the Teacher app's generated Resource class.
                    border = Math.Teacher.Droid.Resource.Drawable.entry_border;

                    Control.Background = Resources.GetDrawable(border);

                    Control.Gravity = Android.Views.GravityFlags.CenterVertical;
                }

                // Applies to every entry this renderer handles, not just CustomEntry; NoExtractUi
                // keeps landscape keyboards from covering the screen with an extract editor.
                Control.ImeOptions |= Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi;
            }
        }
    }
}
