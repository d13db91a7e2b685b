using Microsoft.Xna.Framework.Audio;

namespace Zalsato.Xna.Framework.Audio
{
    /// <summary>
    /// Provides audio functionality.
    /// </summary>
    public interface IAudioService
    {
        /// <summary>
        /// Gets the audio engine.
        /// </summary>
        /// <value>The audio engine.</value>
        AudioEngine AudioEngine
        {
            // Shared engine; its lifetime belongs to the implementer.
            get;
        }
    }
}
