namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// How a <see cref="BloomComponent"/> makes bright parts of the scene glow.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// The ready-made settings; the first is the usual one.
        /// </summary>
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default", 0.3f, 2.0f, 1.0f, 1.0f, 1.0f, 1.0f),
        };

        public readonly string Name;

        /// <summary>
        /// The brightness, from 0 to 1, above which a pixel glows.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// How far the glow spreads, as the deviation of its blur in pixels of the half-size image.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// How strongly the glow and the scene are added together.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// How much colour the glow and the scene keep: 0 grey, 1 as they are.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
}
