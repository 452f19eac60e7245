/*
 * Text view that shrinks its font until the text fits its height, and fits again whenever the text
 * or the view size changes. Initialise sets the size range from the inflated text size. RefitText
 * tries candidate sizes on a private copy of the paint, so the visible text is untouched until the
 * final size is chosen, and then applies that size in pixels.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Math.Shared.Droid.Renderers
{
    /// <summary>
    /// Self-size TextView
    /// </summary>
    public class AutoFitTextView : FormsTextView
    {
        /// <summary>
        /// Scratch paint used only for measuring inside RefitText.
        /// </summary>
        private TextPaint testPaint;

        private static float DEFAULT_MIN_TEXT_SIZE = 15f;
        private static float DEFAULT_MAX_TEXT_SIZE = 50f;

        private float minTextSize;
        private float maxTextSize;

        /// <summary>
        /// Constructor Method
        /// </summary>
        public AutoFitTextView(Context context)
            : base(context)
        {
            this.Initialise();
        }

        /// <summary>
        /// Constructor Method
        /// </summary>
        public AutoFitTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Initialise();
        }

        /// <summary>
        /// maxTextSize starts at the view's current text size in pixels; if that is 15 or less, the
        /// range becomes 15 to 50 instead.
        /// </summary>
        private void Initialise()
        {
            this.testPaint = new TextPaint();
            this.testPaint.Set(this.Paint);
            this.maxTextSize = this.TextSize;
            if (this.maxTextSize <= DEFAULT_MIN_TEXT_SIZE)
            {
                this.maxTextSize = DEFAULT_MAX_TEXT_SIZE;
            }
            this.minTextSize = DEFAULT_MIN_TEXT_SIZE;
        }

        /// <summary>
        /// Resize the text size with specified width and height
        /// </summary>
        /// <param name="text"></param>
        /// <param name="textWidth"></param>
        /// <param name="textHeight"></param>
        internal void RefitText(String text, int textWidth, int textHeight)
        {
            // A view that hasn't been measured reports 0 width or height, so the fit is skipped
            // until OnSizeChanged brings real dimensions.
            if (textWidth > 0 && textHeight > 0)
            {
                int availableWidth = textWidth - this.PaddingLeft - this.PaddingRight;
                int availableHeight = textHeight - this.PaddingBottom - this.PaddingTop;
                int width = availableWidth;
                float lineSpacingMultiplier = this.LineSpacingMultiplier;
                float lineSpacingAdd = this.LineSpacingExtra;
                float size = this.maxTextSize;

                testPaint.TextSize = size;

                int retLineCount = 1;
                // Steps down one pixel at a time from maxTextSize, laying the text out at the full
                // available width each time, and keeps the first size whose layout height is below
                // availableHeight. Example: with a range of 50 to 15 and text that first fits at
                // 38, the result is 38 with that layout's line count. If nothing fits, the loop
                // reaches 15 and stops without measuring it.
                while (size > this.minTextSize)
                {
                    StaticLayout layout = new StaticLayout(text
                        , testPaint, width, Layout.Alignment.AlignNormal
                        , lineSpacingMultiplier, lineSpacingAdd, true);

                    if (layout.Height < availableHeight)
                    {
                        retLineCount = layout.LineCount;
                        break;
                    }
                    size -= 1;

                    if (size <= this.minTextSize)
                    {
                        size = this.minTextSize;
                        break;
                    }
                    this.testPaint.TextSize = size;
                }

                // Only a multi-line fit changes the line settings: wrapping is turned on, the line
                // count is capped at the measured count and overflow is ellipsized at the end.
                if (retLineCount > 1)
                {
                    this.SetSingleLine(false);
                    this.SetMaxLines(retLineCount);
                    this.Ellipsize = TextUtils.TruncateAt.End;
                }
                this.SetTextSize(ComplexUnitType.Px, size);
            }
        }

        /// <summary>
        /// Calls when TextView's content was changed
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start"></param>
        /// <param name="before"></param>
        /// <param name="after"></param>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int before, int after)
        {
            base.OnTextChanged(text, start, before, after);
            this.RefitText(text.ToString(), this.Width, this.Height);
        }

        /// <summary>
        /// Calls when TextView's size was changed
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="oldw"></param>
        /// <param name="oldh"></param>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // Fits again only when the width or height actually changed.
            if (w != oldw || h != oldh)
            {
                this.RefitText(this.Text, w, h);
            }
        }
    }
}
