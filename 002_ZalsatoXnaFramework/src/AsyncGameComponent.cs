using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// A drawable component whose update is started by BeginUpdate and finished by EndUpdate. With
    /// AsyncEnabled the update runs on a worker between the two calls; otherwise BeginUpdate runs
    /// it at once. The inherited Update(GameTime) does no work, so a component that is also in
    /// Game.Components is not stepped twice.
    /// </summary>
    public abstract class AsyncGameComponent : DrawableGameComponent, IAsyncUpdateable
    {
        /// <summary>
        /// A copy of the frame's timing values, so a worker reads stable values while the game
        /// thread moves on.
        /// </summary>
        public class AsyncGameTime
        {
            private TimeSpan elapsedGameTime;

            internal AsyncGameTime(GameTime gameTime)
            {
                this.elapsedGameTime = gameTime.ElapsedGameTime;
            }

            public TimeSpan ElapsedGameTime
            {
                get { return this.elapsedGameTime; }
            }
        }

        private bool asyncEnabled;
        private List<IAsyncUpdateCallback> callbacks = new List<IAsyncUpdateCallback>();
        /// <summary>
        /// The update started on a worker and not yet ended; null when none is in flight.
        /// </summary>
        private Task pendingUpdate;

        protected AsyncGameComponent(Game game) : base(game)
        {
        }

        public event EventHandler AsyncEnabledChanged;

        public bool AsyncEnabled
        {
            get { return this.asyncEnabled; }
            set
            {
                if (this.asyncEnabled != value)
                {
                    this.asyncEnabled = value;
                    if (this.AsyncEnabledChanged != null)
                        this.AsyncEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        protected IList<IAsyncUpdateCallback> Callbacks
        {
            get { return this.callbacks; }
        }

        /// <summary>
        /// Performs one update with a snapshot of the frame's time.
        /// </summary>
        public abstract void Update(AsyncGameTime gameTime);

        public void BeginUpdate(GameTime gameTime)
        {
            // An update still in flight is finished first, so two never overlap.
            this.WaitForPendingUpdate();

            AsyncGameTime asyncGameTime = new AsyncGameTime(gameTime);
            if (this.asyncEnabled)
                this.pendingUpdate = Task.Run(() => this.RunUpdate(asyncGameTime));
            else
                this.RunUpdate(asyncGameTime);
        }

        /// <summary>
        /// Waits for the update started by BeginUpdate. Nothing happens when none is in flight. An
        /// exception thrown by the worker is thrown again here.
        /// </summary>
        public virtual void EndUpdate()
        {
            this.WaitForPendingUpdate();
        }

        private void WaitForPendingUpdate()
        {
            Task task = this.pendingUpdate;
            if (task != null)
            {
                this.pendingUpdate = null;
                task.GetAwaiter().GetResult();
            }
        }

        private void RunUpdate(AsyncGameTime gameTime)
        {
            for (int i = 0; i < this.callbacks.Count; i++)
                this.callbacks[i].OnUpdateStarted(gameTime);

            this.Update(gameTime);

            for (int i = 0; i < this.callbacks.Count; i++)
                this.callbacks[i].OnUpdateCompleted(gameTime);
        }
    }
}
