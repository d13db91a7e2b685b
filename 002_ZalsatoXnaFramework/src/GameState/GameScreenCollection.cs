namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Collection of unique, named <see cref="GameScreen"/> components.
    /// </summary>
    public class GameScreenCollection : KeyedGameComponentCollection<string, GameScreen>
    {
        internal GameScreenCollection() { }

        /// <summary>
        /// Screens are keyed by their Name, which must be unique in the collection.
        /// </summary>
        protected override string GetKeyForItem(GameScreen item)
        {
            return item.Name;
        }
    }
}
