namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Collection of unique, named <see cref="GameScreen2"/> components.
    /// </summary>
    public class GameScreenCollection2 : KeyedGameComponentCollection<string, GameScreen2>
    {
        internal GameScreenCollection2() { }

        /// <summary>
        /// Screens are keyed by their Name, which must be unique in the collection.
        /// </summary>
        protected override string GetKeyForItem(GameScreen2 item)
        {
            return item.Name;
        }
    }
}
