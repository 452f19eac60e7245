/*
 * Renders the shared WheelView on Android by wrapping a native wheel control and keeping the two
 * in step. When an element is attached, each mapped property is pushed once and the renderer
 * registers itself as the native listener. Later property changes re-push only the matching
 * property, and native selections flow back through the element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Math.Teacher.Control;
using Math.Teacher.Droid;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Math.Teacher.Control.WheelView), typeof(Math.Teacher.Droid.WheelViewRender))]

namespace Math.Teacher.Droid
{
    /// <summary>
    /// One instance serves as both renderer and native selection listener, so it handles updates in
    /// both directions.
    /// </summary>
    public class WheelViewRender : ViewRenderer<WheelView, Com.Reot.Control.Wheelview.WheelView>, Com.Reot.Control.Wheelview.IOnItemSelectedListener
    {
        public WheelViewRender(Context context) : base(context)
        {
        }

        public void OnItemSelected(int index)
        {
            // The native index is forwarded unchanged, and Element must be non-null here.
            Element.RaiseOnSeleted(index);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WheelView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                // The native control is created only on first attachment and reused for later
                // elements.
                SetNativeControl(new Com.Reot.Control.Wheelview.WheelView(Context));
            }
            if (e.NewElement != null)
            {
                // Items are pushed before the selected index, so the position applies to the
                // current list.
                SetItems();
                SetSelectedColor();
                SetUnselectedColor();
                SetSelectedIndex();
                SetVisible();
                SetFontSize();

                Control.SetListener(this);
            }
            else
            {
                // Clearing the listener on detach keeps native selections from reaching
                // OnItemSelected while Element is null.
                Control.SetListener(null);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Property names that match none of these branches cause no native update.
            if (e.PropertyName == WheelView.ItemsSourceProperty.PropertyName)
            {
                SetItems();
            }
            else if (e.PropertyName == WheelView.SelectedColorProperty.PropertyName)
            {
                SetSelectedColor();
            }
            else if (e.PropertyName == WheelView.UnSelectedColorProperty.PropertyName)
            {
                SetUnselectedColor();
            }
            else if (e.PropertyName == WheelView.FontSizeProperty.PropertyName)
            {
                SetFontSize();
            }
            else if (e.PropertyName == WheelView.SelectedIndexProperty.PropertyName)
            {
                SetSelectedIndex();
            }
            else if (e.PropertyName == WheelView.IsVisibleProperty.PropertyName)
            {
                SetVisible();
            }
        }

        void SetItems()
        {
            if (Element.ItemsSource == null)
            {
                // A null source becomes one empty-string item rather than an empty list.
                Control.SetItems(new List<string> { string.Empty });
                return;
            }

            // Each item is shown through ToString, so a source of 1 and 2 becomes "1" and "2".
            Control.SetItems(Element.ItemsSource.Select(x => x.ToString()).ToList());
        }

        void SetSelectedColor()
        {
            // The Forms color is converted to the packed ARGB integer that the native setter
            // takes.
            Control.SetCenterTextColor(Element.SelectedColor.ToAndroid().ToArgb());
        }

        void SetFontSize()
        {
            Control.SetTextSize((float)Element.FontSize);
        }

        void SetUnselectedColor()
        {
            Control.SetOuterTextColor(Element.UnSelectedColor.ToAndroid().ToArgb());
        }

        void SetSelectedIndex()
        {
            Control.SetCurrentPosition(Element.SelectedIndex);
        }

        void SetVisible()
        {
            // Hidden maps to Invisible rather than Gone, so the wheel keeps its layout space.
            Control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;
        }
    }
}
