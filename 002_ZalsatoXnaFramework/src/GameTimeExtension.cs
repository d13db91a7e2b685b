using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Contains method extensions for <see cref="GameTime"/>.
    /// </summary>
    public static class GameTimeExtension
    {
        #region Methods

        /// <summary>
        /// Returns the elapsed time in seconds, in <see cref="float"/> form,
        /// since the last call to Update.
        /// </summary>
        /// <param name="gameTime">
        /// The instance to return the elapsed time in seconds for.
        /// </param>
        /// <returns>
        /// The elapsed time in seconds since the last call to Update.
        /// </returns>
        public static float ElapsedSeconds(this GameTime gameTime)
        {
            // Narrowing to float loses precision only for very long frames.
            return (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        #endregion Methods
    }
}
