/*
 * Renderer for NoBorderEntry that removes the native entry's line by giving it a transparent
 * background with no stroke. It also keeps the soft keyboard from going full-screen.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Math.Shared.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Math.Teacher.NoBorderEntry), typeof(Math.Teacher.Droid.NoBorderEntryRenderer))]

namespace Math.Teacher.Droid
{
    public class NoBorderEntryRenderer : EntryRenderer
    {
        public NoBorderEntryRenderer(Context context)
          : base(context) { }

        /// <summary>
        /// Entry without border，keyboard does not switch to full-screen input
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A transparent fill with a zero-width stroke replaces the EditText's default
                // background drawable, which is what draws the entry's underline.
                GradientDrawable gd = new GradientDrawable(); // Native drawing
                gd.SetColor(Android.Graphics.Color.Transparent); // Setting background color
                gd.SetStroke(0, Android.Graphics.Color.Transparent);
                Control.SetBackgroundDrawable(gd); // Transparent background without border
                // OR-ing keeps any IME options the base renderer already set and adds NoExtractUi,
                // so landscape keyboards don't open a full-screen editor.
                Control.ImeOptions |= Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi;
            }
        }
    }
}
