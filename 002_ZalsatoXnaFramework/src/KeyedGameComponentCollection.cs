using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// A keyed list of components. Keys must be unique and a null key means the item has none.
    /// ComponentAdded follows each insert and ComponentRemoved each removal, clearing included.
    /// </summary>
    public abstract class KeyedGameComponentCollection<TKey, TValue> : KeyedCollection<TKey, TValue> where TValue : IGameComponent
    {
        protected KeyedGameComponentCollection()
        {
        }

        public event EventHandler<GameComponentCollectionEventArgs<TValue>> ComponentAdded;

        public event EventHandler<GameComponentCollectionEventArgs<TValue>> ComponentRemoved;

        protected override void ClearItems()
        {
            TValue[] items = new TValue[this.Count];
            this.CopyTo(items, 0);
            base.ClearItems();
            for (int i = 0; i < items.Length; i++)
            {
                this.OnComponentRemoved(items[i]);
            }
        }

        protected override void InsertItem(int index, TValue item)
        {
            // A keyless item is not caught by the key check, so the item itself is checked.
            if (this.Contains(item))
                throw new ArgumentException("item");
            base.InsertItem(index, item);
            this.OnComponentAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            TValue item = this.Items[index];
            base.RemoveItem(index);
            this.OnComponentRemoved(item);
        }

        protected override void SetItem(int index, TValue item)
        {
            throw new NotSupportedException();
        }

        private void OnComponentAdded(TValue item)
        {
            if (this.ComponentAdded != null)
                this.ComponentAdded(this, new GameComponentCollectionEventArgs<TValue>(item));
        }

        private void OnComponentRemoved(TValue item)
        {
            if (this.ComponentRemoved != null)
                this.ComponentRemoved(this, new GameComponentCollectionEventArgs<TValue>(item));
        }
    }
}
