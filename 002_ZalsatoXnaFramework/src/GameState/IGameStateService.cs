namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Defines the possible states for a <see cref="T:Zalsato.Xna.Framework.GameState.GameScreen"/>.
    /// </summary>
    public enum GameScreenState
    {
        /// <summary>
        /// Signifies that the screen is in a transition state.
        /// </summary>
        Transition,
        /// <summary>
        /// Signifies that the screen is in an active state.
        /// </summary>
        Active,
        /// <summary>
        /// Signifies that the screen is in an entering state.
        /// </summary>
        Enter,
        /// <summary>
        /// Signifies that the screen is in an exiting state.
        /// </summary>
        Exit,
        /// <summary>
        /// Signifies that the screen is in a terminating state.
        /// </summary>
        Terminate,
    }

    /// <summary>
    /// Provides screen management functionality.
    /// </summary>
    public interface IGameStateService
    {
        /// <summary>
        /// Gets the previous screen.
        /// </summary>
        GameScreen PreviousScreen
        {
            // Null until the first screen switch; it may stay non-null while its exit transition
            // runs.
            get;
        }

        /// <summary>
        /// Gets the current screen.
        /// </summary>
        GameScreen CurrentScreen
        {
            // Null until Initialize runs with at least one screen.
            get;
        }

        /// <summary>
        /// Gets the screens.
        /// </summary>
        GameScreenCollection Screens
        {
            // Screens added here before Initialize are initialized in order during Initialize, and
            // the first one becomes current.
            get;
        }
    }
}
