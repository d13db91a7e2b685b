namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Specifies the methods that must be implemented to provide completion callback functionality.
    /// </summary>
    public interface IAsyncUpdateCallback
    {
        /// <summary>
        /// Called when an asynchronous update has started processing.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        void OnUpdateStarted(AsyncGameComponent.AsyncGameTime gameTime);

        /// <summary>
        /// Called when an asynchronous update has completed processing.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        void OnUpdateCompleted(AsyncGameComponent.AsyncGameTime gameTime);
    }
}
