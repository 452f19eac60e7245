/*
 * Android side of a touch-animation effect. When attached, it listens to raw touch events on the
 * native view and passes press, release and cancel on to the Forms element, if that element
 * implements IAnimatableTouch. OnAttached and OnDetached make the same choice of view, so the
 * handler is removed from the view it was added to.
 */
using System;
using System.Linq;
using Android.Views;
using Math.Shared.Effect;
using Math.Shared.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

// The effects of Math.Shared.Effect resolve as "Math.<name>" (EffectIds).
[assembly: ResolutionGroupName("Math")]
[assembly: ExportEffect(typeof(Math.Shared.Droid.Effect.AnimatableButtonEffect), "AnimatableButtonEffect")]

namespace Math.Shared.Droid.Effect
{
    public class AnimatableButtonEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // Uses the native control when the renderer has one and falls back to its container
            // view, so layouts without a wrapped control still get touches.
            var view = Control == null ? Container : Control;

            // Subscribes only when the element carries the shared AnimatableButtonEffect; with
            // none, FirstOrDefault yields null and the type test fails.
            if (Element.Effects.FirstOrDefault(e => e is Math.Shared.Effect.AnimatableButtonEffect) is Math.Shared.Effect.AnimatableButtonEffect)
            {
                if (view != null)
                {
                    view.Touch += View_Touch;
                }
            }
        }

        protected override void OnDetached()
        {
            var view = Control == null ? Container : Control;

            if (view != null)
            {
                try
                {
                    view.Touch -= View_Touch;
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Event on Touch to Set animation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void View_Touch(object sender, Android.Views.View.TouchEventArgs e)
        {
            // Elements that don't implement IAnimatableTouch get no callbacks.
            var element = Element as IAnimatableTouch;
            if (element == null)
            {
                return;
            }

            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    element.TouchesBegan();
                    break;

                case MotionEventActions.Up:
                    element.TouchesEnded(Element);
                    break;

                // Finger movement is ignored, so a drag keeps the pressed state until Up or Cancel
                // arrives.
                case MotionEventActions.Move:
                    break;

                case MotionEventActions.Cancel:
                    element.TouchesCancelled();
                    break;

                // Any other action, such as a second pointer going down, is treated like a cancel.
                default:
                    element.TouchesCancelled();
                    break;
            }
        }
    }
}
