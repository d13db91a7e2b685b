/*
 * Runs its own collection of child components inside a single drawable game component. Children
 * added before Initialize wait in a queue and are initialized in the order they were added when
 * Initialize runs; children added after that are initialized at once. Children that implement
 * IUpdateable or IDrawable are also kept in lists sorted by UpdateOrder or DrawOrder, which Update
 * and Draw walk each frame. The class subscribes to each child's order-changed event and moves the
 * child to its new place when that event fires, and it unsubscribes when the child is removed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

#endregion

namespace Zalsato.Xna.Framework
{
    public class CompositeGameComponent<T> : DrawableGameComponent where T : IGameComponent
    {
        /// <summary>
        /// The add and remove events of this collection fill and empty every other list in this
        /// class, so children must be added and removed through it.
        /// </summary>
        private GameComponentCollection<T> components;
        /// <summary>
        /// Children added before Initialize, kept in the order they were added. Initialize empties
        /// this queue and nothing uses it afterwards.
        /// </summary>
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        /// <summary>
        /// Updateable children sorted by ascending UpdateOrder, with ties kept in the order they
        /// were added.
        /// </summary>
        private List<IUpdateable> updateables = new List<IUpdateable>();
        private List<IDrawable> drawables = new List<IDrawable>();
        /// <summary>
        /// Stays false until Initialize runs; it decides whether a new child is queued or
        /// initialized at once.
        /// </summary>
        private bool initialized;

        public CompositeGameComponent(Game game) : base(game)
        {
            components = new GameComponentCollection<T>();
            components.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs<T>>(OnComponentAdded);
            components.ComponentRemoved += new EventHandler<GameComponentCollectionEventArgs<T>>(OnComponentRemoved);
        }

        public GameComponentCollection<T> Components
        {
            get { return components; }
        }
        /// <summary>
        /// Disposes the children from last to first and skips any that do not implement
        /// IDisposable; the children stay in the collection and keep their event subscriptions.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    for (int i = components.Count - 1; i >= 0; i--)
                    {
                        IDisposable d = components[i] as IDisposable;
                        if (d != null)
                        {
                            d.Dispose();
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }

        public override void Initialize()
        {
            // Children are taken from the front, so they start in the order they were added. A
            // child that adds more children during its own Initialize appends them to this queue,
            // and this loop initializes them too because the flag is still false.
            while (notYetInitialized.Count != 0)
            {
                notYetInitialized[0].Initialize();
                notYetInitialized.RemoveAt(0);
            }
            // Set before base.Initialize, which calls LoadContent. From then on, newly added
            // children are initialized at once in OnComponentAdded.
            initialized = true;
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Children update in ascending UpdateOrder. Disabled children are skipped but keep
            // their place, and the base Update runs after all of them.
            for (int i = 0; i < updateables.Count; i++)
            {
                IUpdateable updateable = updateables[i];
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Children draw in ascending DrawOrder, so a child with a higher value draws later;
            // invisible children are skipped.
            for (int i = 0; i < drawables.Count; i++)
            {
                IDrawable drawable = drawables[i];
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Called for every child added to Components. An override that skips this base logic
        /// leaves the child uninitialized and outside the update and draw lists.
        /// </summary>
        protected virtual void OnComponentAdded(object sender, GameComponentCollectionEventArgs<T> e)
        {
            if (initialized)
            {
                e.Item.Initialize();
            }
            else
            {
                notYetInitialized.Add(e.Item);
            }

            // Dynamic bindings
            IUpdateable updateable = e.Item as IUpdateable;
            if (updateable != null)
            {
                // The comparer returns 0 only for the same object, so a search for a new child
                // normally returns a negative value. A non-negative result means this same child
                // was found, so it is neither inserted nor subscribed a second time.
                int index = updateables.BinarySearch(updateable, UpdateOrderComparer.Default);
                if (index < 0)
                {
                    index = ~index;
                    // The search can stop at the start of a run of equal UpdateOrder values, or
                    // inside it, so the loop steps past the run to keep ties in the order they
                    // were added. Example: with orders [0, 5, 5, 10] and a new child of order 5, a
                    // search result of slot 1 advances to slot 3, just before the 10.
                    while (index < updateables.Count && updateables[index].UpdateOrder == updateable.UpdateOrder)
                    {
                        index++;
                    }

                    updateables.Insert(index, updateable);
                    updateable.UpdateOrderChanged += OnComponentUpdateOrderChanged;
                }
            }
        
            IDrawable drawable = e.Item as IDrawable;
            if (drawable != null)
            {
                // The same sorted insertion as for the updateables, ordered by DrawOrder.
                int index = drawables.BinarySearch(drawable, DrawOrderComparer.Default);
                if (index < 0)
                {
                    index = ~index;
                    while (index < drawables.Count && drawables[index].DrawOrder == drawable.DrawOrder)
                    {
                        index++;
                    }

                    drawables.Insert(index, drawable);
                    drawable.DrawOrderChanged += OnComponentDrawOrderChanged;
                }
            }
        }

        protected virtual void OnComponentRemoved(object sender, GameComponentCollectionEventArgs<T> e)
        {
            // After Initialize the queue is already empty, so it only needs cleaning before then.
            if (!this.initialized)
            {
                this.notYetInitialized.Remove(e.Item);
            }

            IUpdateable updateable = e.Item as IUpdateable;
            if (updateable != null)
            {
                this.updateables.Remove(updateable);
                updateable.UpdateOrderChanged -= OnComponentUpdateOrderChanged;
            }
            IDrawable drawable = e.Item as IDrawable;
            if (drawable != null)
            {
                this.drawables.Remove(drawable);
                drawable.DrawOrderChanged -= OnComponentDrawOrderChanged;
            }
        }

        /// <summary>
        /// Takes the child out first so the search runs over a list that is still sorted, then puts
        /// it back after any children that already share its new UpdateOrder.
        /// </summary>
        private void OnComponentUpdateOrderChanged(object sender, EventArgs e)
        {
            var updateable = sender as IUpdateable;

            updateables.Remove(updateable);
            int index = updateables.BinarySearch(updateable, UpdateOrderComparer.Default);
            if (index < 0)
            {
                index = ~index;
                while (index < updateables.Count && updateables[index].UpdateOrder == updateable.UpdateOrder)
                {
                    index++;
                }

                updateables.Insert(index, updateable);
            }
        }

        /// <summary>
        /// The same reinsertion, for a child whose DrawOrder changed.
        /// </summary>
        private void OnComponentDrawOrderChanged(object sender, EventArgs e)
        {
            var drawable = sender as IDrawable;

            drawables.Remove(drawable);
            int index = drawables.BinarySearch(drawable, DrawOrderComparer.Default);
            if (index < 0)
            {
                index = ~index;
                while (index < drawables.Count && drawables[index].DrawOrder == drawable.DrawOrder)
                {
                    index++;
                }

                drawables.Insert(index, drawable);
            }
        }

        /// <summary>
        /// Orders drawables for the binary searches above. Two nulls compare equal and a null sorts
        /// after any non-null item; the same object compares as 0. Otherwise the result is -1 only
        /// when x has the lower DrawOrder, so equal orders give 1, never 0.
        /// </summary>
        internal class DrawOrderComparer : IComparer<IDrawable>
        {
            public static readonly DrawOrderComparer Default = new DrawOrderComparer();

            public int Compare(IDrawable x, IDrawable y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null)
                {
                    if (y == null)
                    {
                        return -1;
                    }
                    else
                    {
                        if (x.Equals(y))
                        {
                            return 0;
                        }
                        else if (x.DrawOrder < y.DrawOrder)
                        {
                            return -1;
                        }
                    }
                }
                return 1;
            }
        }

        /// <summary>
        /// Follows the same rules as the draw comparer, but uses UpdateOrder.
        /// </summary>
        internal class UpdateOrderComparer : IComparer<IUpdateable>
        {
            public static readonly UpdateOrderComparer Default = new UpdateOrderComparer();

            public int Compare(IUpdateable x, IUpdateable y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x != null)
                {
                    if (y == null)
                    {
                        return -1;
                    }
                    else
                    {
                        if (x.Equals(y))
                        {
                            return 0;
                        }
                        else if (x.UpdateOrder < y.UpdateOrder)
                        {
                            return -1;
                        }
                    }
                }
                return 1;
            }
        }
    }
}
