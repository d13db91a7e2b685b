namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Internal, so only this assembly can see which screen is active.
    /// </summary>
    internal interface IInternalGameStateService2
    {
        /// <summary>
        /// Gets the active screen.
        /// </summary>
        GameScreen2 ActiveScreen
        {
            // May be null when no screen is being processed.
            get;
        }
    }
}
