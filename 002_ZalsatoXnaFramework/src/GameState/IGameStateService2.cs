namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Provides screen management functionality.
    /// </summary>
    public interface IGameStateService2
    {
        /// <summary>
        /// Gets the game screens.
        /// </summary>
        GameScreenCollection2 Screens
        {
            get;
        }

        /// <summary>
        /// Gets the active screens.
        /// </summary>
        System.Collections.Generic.IList<GameScreen2> ActiveScreens
        {
            get;
        }
    }
}
