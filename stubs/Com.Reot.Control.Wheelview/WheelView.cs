// Stand-in for the native wheel view binding that WheelViewRender draws with (Com.Reot.Control.Wheelview,
// which no registry serves): Android's own NumberPicker, showing the items and reporting the chosen one.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace Com.Reot.Control.Wheelview
{
    public interface IOnItemSelectedListener
    {
        void OnItemSelected(int index);
    }

    public class WheelView : NumberPicker
    {
        IOnItemSelectedListener _listener;

        public WheelView(Context context) : base(context)
        {
            DescendantFocusability = Android.Views.DescendantFocusability.BlockDescendants;
            WrapSelectorWheel = false;
            ValueChanged += (s, e) => _listener?.OnItemSelected(e.NewVal);
        }

        public void SetListener(IOnItemSelectedListener listener) => _listener = listener;

        public void SetItems(IList<string> items)
        {
            // The values are replaced before the range shrinks, as NumberPicker requires.
            SetDisplayedValues(null);
            MinValue = 0;
            MaxValue = System.Math.Max(0, items.Count - 1);
            SetDisplayedValues(new List<string>(items).ToArray());
        }

        public void SetCurrentPosition(int position) => Value = System.Math.Max(MinValue, System.Math.Min(MaxValue, position));

        /// <summary>
        /// NumberPicker takes a text colour and size from Android 10 (API 29); below, it keeps its own.
        /// </summary>
        public void SetCenterTextColor(int color)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) SetTextColor(new Color(color));
        }

        /// <summary>
        /// NumberPicker draws every item in one colour, the centre one's.
        /// </summary>
        public void SetOuterTextColor(int color)
        {
        }

        public void SetTextSize(float size)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) TextSize = size * Resources.DisplayMetrics.ScaledDensity;
        }
    }
}
