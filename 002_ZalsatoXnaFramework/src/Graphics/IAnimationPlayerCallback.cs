using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Provides a callback mechanism for <see cref="T:Zalsato.Xna.Framework.Graphics.AnimationEvent"/> 
    /// objects being triggered.
    /// </summary>
    public interface IAnimationPlayerCallback
    {
        /// <summary>
        /// Called when an animation event has been triggered.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        /// <param name="animationEvent">The animation event.</param>
        void OnEvent(GameTime gameTime, AnimationEvent animationEvent);
    }
}
