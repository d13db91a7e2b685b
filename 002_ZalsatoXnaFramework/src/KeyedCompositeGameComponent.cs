/*
 * Hosts child game components in a keyed collection and drives them the way a game drives its own
 * components. A child added after this component is initialized is initialized at once; a child
 * added earlier is queued until Initialize. Updateable and drawable children are kept in lists
 * sorted by UpdateOrder and DrawOrder, and are repositioned when their order changes. Update and
 * Draw walk those lists in order, skipping disabled or invisible children, and Dispose disposes
 * children from last to first. Subclasses supply only GetKeyForItem, which the nested collection
 * uses to key each child.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Zalsato.Xna.Framework
{
    public abstract class KeyedCompositeGameComponent<TKey, TValue> : DrawableGameComponent where TValue : IGameComponent
    {
        #region Constructors

        public KeyedCompositeGameComponent(Game game)
            : base(game)
        {
            // The handlers are attached before any child can be added, so each added child passes
            // through OnComponentAdded.
            this.components = new KeyedGameComponentCollection(this);
            this.components.ComponentAdded += OnComponentAdded;
            this.components.ComponentRemoved += OnComponentRemoved;
        }

        #endregion        


        #region Fields
        /// <summary>
        /// Children added before Initialize, kept in arrival order and drained from the front by
        /// Initialize.
        /// </summary>
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();

        /// <summary>
        /// Sorted by UpdateOrder; children with equal orders keep the order in which they were
        /// added.
        /// </summary>
        private List<IUpdateable> updateables = new List<IUpdateable>();

        private List<IDrawable> drawables = new List<IDrawable>();

        private KeyedGameComponentCollection components;

        /// <summary>
        /// Set once Initialize has drained the queue; it decides whether a new child is initialized
        /// immediately or queued.
        /// </summary>
        private bool initialized;

        #endregion


        #region Properties

        public KeyedGameComponentCollection Components
        {
            get { return this.components; }
        }

        #endregion


        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Look for components that are IDisposable and dispose them.
                // They are disposed in reverse order because components that are added
                // earlier may be needed by components that are added later.

                lock (this)
                {
                    // Walk the collection backwards because disposing a component can trigger a
                    // OnComponentRemoved event handler which modifies the collection.
                    for (int index = this.components.Count - 1; index >= 0; index--)
                    {
                        IDisposable disposable = this.components[index] as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }

            base.Dispose(disposing);
        }

        public override void Initialize()
        {
            // Initializes queued children first in, first out, removing each one only after its
            // Initialize returns.
            while (this.notYetInitialized.Count != 0)
            {
                this.notYetInitialized[0].Initialize();
                this.notYetInitialized.RemoveAt(0);
            }

            // Set before base.Initialize, which calls LoadContent. Children added before this
            // point are queued; children added after it, in LoadContent too, are initialized as
            // soon as they are added.
            this.initialized = true;

            base.Initialize();
        }

        /// <summary>
        /// Allow each registered component a chance to update itself.
        /// </summary>
        /// <param name="gameTime">Timing state.</param>
        public override void Update(GameTime gameTime)
        {
            for (int index = 0; index < this.updateables.Count; index++)
            {
                IUpdateable updateable = this.updateables[index];

                // Disabled children keep their place in the list and are only skipped for this
                // frame.
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Allow each drawable component a chance to draw itself.
        /// </summary>
        /// <param name="gameTime">Timing state.</param>
        public override void Draw(GameTime gameTime)
        {
            for (int index = 0; index < this.drawables.Count; index++)
            {
                IDrawable drawable = this.drawables[index];

                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Supplies the key for a child; the nested collection forwards its own GetKeyForItem here.
        /// </summary>
        protected abstract TKey GetKeyForItem(TValue item);
        
        protected virtual void OnComponentAdded(object sender, GameComponentCollectionEventArgs<TValue> e)
        {
            if (this.initialized)
            {
                // Initialized immediately, so a child added after Initialize never enters the
                // queue.
                e.Item.Initialize();
            }
            else
            {
                this.notYetInitialized.Add(e.Item);
            }

            // If the new component is updateable then add it and
            // sort by update order.
            IUpdateable updateable = e.Item as IUpdateable;

            if (updateable != null)
            {
                // Compare returns 0 only for items that are Equals, so a non-negative index means
                // this same component is already listed, and it is then neither inserted nor
                // subscribed a second time.
                int index = this.updateables.BinarySearch(updateable, UpdateOrderComparer.Default);

                if (index < 0)
                {
                    // The search can stop at the start of a run of equal orders, and the loop
                    // moves past that run; for orders [0,1,1,2] and a new 1, the search gives ~1,
                    // the loop steps to 3, and the newcomer lands after the existing 1s.
                    index = ~index;

                    while (index < this.updateables.Count && this.updateables[index].UpdateOrder == updateable.UpdateOrder) ++index;

                    this.updateables.Insert(index, updateable);

                    updateable.UpdateOrderChanged += OnComponentUpdateOrderChanged;
                }
            }

            // If the new component is drawable then add it and
            // sort by draw order.
            IDrawable drawable = e.Item as IDrawable;

            if (drawable != null)
            {
                // Same insertion as for updateables, by DrawOrder, so children with equal orders
                // draw in the order they were added.
                int index = this.drawables.BinarySearch(drawable, DrawOrderComparer.Default);

                if (index < 0)
                {
                    index = ~index;

                    while (index < this.drawables.Count && this.drawables[index].DrawOrder == drawable.DrawOrder) ++index;

                    this.drawables.Insert(index, drawable);

                    drawable.DrawOrderChanged += OnComponentDrawOrderChanged;
                }
            }
        }

        protected virtual void OnComponentRemoved(object sender, GameComponentCollectionEventArgs<TValue> e)
        {
            // Before Initialize, a removed child is also dropped from the queue so that it is not
            // initialized later.
            if (!this.initialized)
                this.notYetInitialized.Remove(e.Item);
            // If the new component is updateable then remove it.
            IUpdateable updateable = e.Item as IUpdateable;

            if (updateable != null)
            {
                this.updateables.Remove(updateable);

                // Unsubscribing stops a removed child's later order changes from reinserting it
                // into the list.
                updateable.UpdateOrderChanged -= OnComponentUpdateOrderChanged;
            }

            // If the new component is drawable then remove it.
            IDrawable drawable = e.Item as IDrawable;

            if (drawable != null)
            {
                this.drawables.Remove(drawable);

                drawable.DrawOrderChanged -= OnComponentDrawOrderChanged;
            }
        }

        private void OnComponentUpdateOrderChanged(object sender, EventArgs e)
        {
            IUpdateable updateable = sender as IUpdateable;

            // Removed first so the child is searched for like a newcomer; it is then reinserted
            // after any children that already have its new order.
            this.updateables.Remove(updateable);

            int index = this.updateables.BinarySearch(updateable, UpdateOrderComparer.Default);

            if (index < 0)
            {
                index = ~index;

                while (index < this.updateables.Count && this.updateables[index].UpdateOrder == updateable.UpdateOrder) ++index;

                this.updateables.Insert(index, updateable);
            }
        }

        private void OnComponentDrawOrderChanged(object sender, EventArgs e)
        {
            IDrawable drawable = sender as IDrawable;

            // Same repositioning as for updateables, by DrawOrder.
            this.drawables.Remove(drawable);

            int index = this.drawables.BinarySearch(drawable, DrawOrderComparer.Default);

            if (index < 0)
            {
                index = ~index;

                while (index < this.drawables.Count && this.drawables[index].DrawOrder == drawable.DrawOrder) ++index;

                this.drawables.Insert(index, drawable);
            }
        }

        #endregion          


        #region Nested Types

        /// <summary>
        /// Keys items by delegating to the owner's abstract GetKeyForItem, so each subclass of the
        /// composite chooses the key.
        /// </summary>
        public class KeyedGameComponentCollection : Zalsato.Xna.Framework.KeyedGameComponentCollection<TKey, TValue>
        {
            private KeyedCompositeGameComponent<TKey, TValue> owner;

            internal KeyedGameComponentCollection(KeyedCompositeGameComponent<TKey, TValue> owner)
            {
                this.owner = owner;                
            }

            protected override TKey GetKeyForItem(TValue item)
            {
                return owner.GetKeyForItem(item);
            }
        }

        internal class DrawOrderComparer : IComparer<IDrawable>
        {
            public static readonly DrawOrderComparer Default = new DrawOrderComparer();

            /// <summary>
            /// Nulls sort after every item; for two non-null items that are not Equals, it returns
            /// -1 only when x has the lower DrawOrder and 1 otherwise, so ties never compare equal.
            /// </summary>
            public int Compare(IDrawable x, IDrawable y)
            {
                if (x == null && y == null) { return 0; }

                if (x != null)
                {
                    if (y == null) { return -1; }
                    if (x.Equals(y)) { return 0; }
                    if (x.DrawOrder < y.DrawOrder)
                    {
                        return -1;
                    }
                }

                return 1;
            }
        }

        internal class UpdateOrderComparer : IComparer<IUpdateable>
        {
            public static readonly UpdateOrderComparer Default = new UpdateOrderComparer();

            /// <summary>
            /// Same rules as DrawOrderComparer, using UpdateOrder.
            /// </summary>
            public int Compare(IUpdateable x, IUpdateable y)
            {
                if (x == null && y == null) { return 0; }

                if (x != null)
                {
                    if (y == null) { return -1; }
                    if (x.Equals(y)) { return 0; }
                    if (x.UpdateOrder < y.UpdateOrder)
                    {
                        return -1;
                    }
                }

                return 1;
            }
        }

        #endregion        
    }
}
