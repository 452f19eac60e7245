namespace Math.Shared.Effect
{
    /// <summary>
    /// The names that the platform exports its effects under: resolution group "Math", then the
    /// effect's name.
    /// </summary>
    public static class EffectIds
    {
        public const string AnimatableButtonEffect = "Math.AnimatableButtonEffect";

        public const string ChangeColorSwitchEffect = "Math.ChangeColorSwitchEffect";
    }
}
