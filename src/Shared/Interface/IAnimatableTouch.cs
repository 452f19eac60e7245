/*
 * Contract for elements that react to touches beginning, ending or being cancelled, and that carry
 * a settable scale factor.
 */
using Xamarin.Forms;

namespace Math.Shared.Interface
{
    public interface IAnimatableTouch
    {
        double ScaleFactor { set; get; }

        void TouchesBegan();
        void TouchesEnded(Element sender);
        void TouchesCancelled();
    }
}
