using System.Collections.Generic;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Keeps spare instances for reuse. Retrieve hands out a kept instance, or a new one when none
    /// is left; nothing is reset. Not thread safe.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private Stack<T> items;

        /// <summary>
        /// Starts with capacity instances ready.
        /// </summary>
        public ObjectPool(int capacity)
        {
            this.items = new Stack<T>(capacity);
            for (int i = 0; i < capacity; i++)
                this.items.Push(new T());
        }

        public T Retrieve()
        {
            return this.items.Count > 0 ? this.items.Pop() : new T();
        }

        public void Recycle(T item)
        {
            this.items.Push(item);
        }
    }
}
