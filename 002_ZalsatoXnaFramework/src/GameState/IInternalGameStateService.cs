namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Internal, so only this assembly can see which screen is active for service scoping.
    /// </summary>
    internal interface IInternalGameStateService
    {
        /// <summary>
        /// Gets the active screen.
        /// </summary>
        GameScreen ActiveScreen
        {
            // Changes during update, draw, initialize and dispose to whichever screen is being
            // processed; may be null.
            get;
        }
    }
}
