using System;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Carries the item that was added to or removed from a component collection.
    /// </summary>
    public class GameComponentCollectionEventArgs<T> : EventArgs
    {
        private T item;

        public GameComponentCollectionEventArgs(T item)
        {
            this.item = item;
        }

        public T Item
        {
            get { return this.item; }
        }
    }
}
