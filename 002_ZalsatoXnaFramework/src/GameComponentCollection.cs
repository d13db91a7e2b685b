using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// A list of components that raises ComponentAdded after each insert and ComponentRemoved after
    /// each removal, clearing included, so owners can track their children.
    /// </summary>
    public class GameComponentCollection<T> : Collection<T> where T : IGameComponent
    {
        public event EventHandler<GameComponentCollectionEventArgs<T>> ComponentAdded;

        public event EventHandler<GameComponentCollectionEventArgs<T>> ComponentRemoved;

        protected override void ClearItems()
        {
            // Copied first, so every handler sees the collection already empty.
            T[] items = new T[this.Count];
            this.CopyTo(items, 0);
            base.ClearItems();
            for (int i = 0; i < items.Length; i++)
            {
                this.OnComponentRemoved(items[i]);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            // An item is held once, so its owner never binds it twice.
            if (this.Contains(item))
                throw new ArgumentException("item");
            base.InsertItem(index, item);
            this.OnComponentAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this.Items[index];
            base.RemoveItem(index);
            this.OnComponentRemoved(item);
        }

        protected override void SetItem(int index, T item)
        {
            // Replacement by index would bypass the add and remove events.
            throw new NotSupportedException();
        }

        private void OnComponentAdded(T item)
        {
            if (this.ComponentAdded != null)
                this.ComponentAdded(this, new GameComponentCollectionEventArgs<T>(item));
        }

        private void OnComponentRemoved(T item)
        {
            if (this.ComponentRemoved != null)
                this.ComponentRemoved(this, new GameComponentCollectionEventArgs<T>(item));
        }
    }
}
