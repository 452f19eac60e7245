using Xamarin.Forms;

namespace Math.Shared.Effect
{
    /// <summary>
    /// Routes the platform's touches to an IAnimatableTouch element.
    /// </summary>
    public class AnimatableButtonEffect : RoutingEffect
    {
        public AnimatableButtonEffect() : base(EffectIds.AnimatableButtonEffect)
        {
        }
    }
}
