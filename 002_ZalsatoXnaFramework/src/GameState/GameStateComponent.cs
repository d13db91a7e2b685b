using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// Provides the main game container for multiple game screens.
    /// </summary>
    public class GameStateComponent : DrawableGameComponent, IGameStateService, IInternalGameStateService
    {
        /// <summary>
        /// Set only at the end of Initialize; before that, added screens are queued rather than
        /// initialized at once.
        /// </summary>
        private bool initialized;
        private GameScreen activeScreen;
        private GameScreen previousScreen;
        private GameScreen currentScreen;
        private GameScreenCollection screens;
        /// <summary>
        /// Screens added before Initialize, in insertion order; drained by Initialize and trimmed
        /// when a queued screen is removed first.
        /// </summary>
        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GameStateComponent"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <para><paramref name="game"/> is <see langword="null"/>.</para>
        /// </exception>
        public GameStateComponent(Game game)
            : base(game)
        {
            if (null == game)
            {
                throw new ArgumentNullException("game");
            }

            // The collection events drive initialization, so a screen added at any time is
            // initialized exactly once.
            this.screens = new GameScreenCollection();
            this.screens.ComponentAdded += this.OnGameScreenAdded;
            this.screens.ComponentRemoved += this.OnGameScreenRemoved;
        }

        /// <summary>
        /// <para>Gets the current screen.</para>
        /// </summary>
        public GameScreen CurrentScreen
        {
            get
            {
                return this.currentScreen;
            }
        }

        /// <summary>
        /// <para>Gets the previous screen.</para>
        /// </summary>
        public GameScreen PreviousScreen
        {
            get
            {
                return this.previousScreen;
            }
        }

        /// <summary>
        /// Gets the screens.
        /// </summary>
        /// <value>The screens.</value>
        public GameScreenCollection Screens
        {
            get
            {
                return this.screens;
            }
        }

        /// <summary>
        /// Gets the active screen.
        /// </summary>
        /// <value>The active screen.</value>
        GameScreen IInternalGameStateService.ActiveScreen
        {
            get
            {
                return this.activeScreen;
            }
        }

        /// <summary>
        /// Releases unmanaged resources owned by <see cref="GameStateComponent"/> and optionally releases managed ones.
        /// </summary>
        /// <param name="disposing">
        /// <para>
        /// <see langword="true"/> to release both unmanaged and managed resources; 
        /// <see langword="false"/> to release unmanaged resources only.
        /// </para>
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Screens are disposed only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                lock (this)
                {
                    // Unregisters only if this instance is the registered one, so another
                    // registered state component is left in place.
                    if (this.Game.Services.GetService(typeof(IGameStateService)) == this)
                    {
                        this.Game.Services.RemoveService(typeof(IGameStateService));
                        this.Game.Services.RemoveService(typeof(IInternalGameStateService));
                    }

                    // Copies to an array first so the loop can walk the screens even if disposing
                    // one changes the collection.
                    GameScreen[] array = new GameScreen[this.screens.Count];
                    this.screens.CopyTo(array, 0);

                    for (int i = 0; i < array.Length; i++)
                    {
                        IDisposable item = array[i] as IDisposable;

                        if (null != item)
                        {
                            // Each screen is made active while it disposes, so service and content
                            // lookups made during its dispose resolve to its own collections.
                            this.activeScreen = array[i];
                            item.Dispose();
                        }
                    }
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Allows the component to perform any initialization it needs to before 
        /// starting to run. This is where it can query for any required services 
        /// and load any non-graphic related content.
        /// </summary>
        public override void Initialize()
        {
            // Registered game-wide (promoted) before any screen initializes, so screens can find
            // this service and the active-screen lookup works for them.
            this.Game.AddService<IGameStateService>(this, true);
            this.Game.AddService<IInternalGameStateService>(this, true);

            // Drains from the front so screens initialize in the order they were added; a screen
            // added during this loop is appended and still handled.
            while (this.notYetInitialized.Count != 0)
            {
                // Set before Initialize so services the screen adds go to that screen rather than
                // to the game.
                this.activeScreen = this.notYetInitialized[0] as GameScreen;
                this.notYetInitialized[0].Initialize();
                this.notYetInitialized.RemoveAt(0);
            }

            // The first screen in the collection becomes the starting screen; with no screens,
            // nothing is current until a transition supplies one.
            if (this.screens.Count > 0)
            {
                this.currentScreen = this.screens[0];
                GameScreen screen = null;
                this.activeScreen = this.currentScreen;
                // Entered with a zero game time and a null previous screen, since no frame has run
                // yet.
                this.currentScreen.Enter(new GameTime(TimeSpan.Zero, TimeSpan.Zero), ref screen);
            }

            // Set before base.Initialize, which calls LoadContent, so screens added from here on
            // are initialized straight away instead of queued.
            this.initialized = true;
            base.Initialize();
        }

        /// <summary>
        /// Updates the game state.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call to Update.</param>
        public override void Update(GameTime gameTime)
        {
            // Filled only by the transition query; a null result means stay on the current screen.
            GameScreen nextScreen = null;

            // The outgoing screen keeps getting updates while its transition reports it should, so
            // it can finish an exit effect.
            if (null != this.previousScreen)
            {
                this.activeScreen = this.previousScreen;
                // Any next screen it reports is discarded; only the current screen's transition
                // can switch screens.
                bool enabled = this.previousScreen.GetTransition(gameTime, ref nextScreen);

                if (enabled && this.previousScreen.Enabled)
                {
                    this.previousScreen.Update(gameTime);
                }
            }

            if (null != this.currentScreen)
            {
                // Reset so the previous screen's output cannot leak into the current screen's
                // transition.
                nextScreen = null;
                this.activeScreen = this.currentScreen;
                
                // A false result skips both the switch and the update of the current screen this
                // frame.
                if (this.currentScreen.GetTransition(gameTime, ref nextScreen))
                {
                    if (null != nextScreen)
                    {
                        if (null != this.currentScreen)
                        {
                            this.currentScreen.Exit(gameTime);
                        }

                        // The old current screen becomes the previous one, still updated and drawn
                        // while its transition lasts.
                        this.previousScreen = this.currentScreen;
                        this.currentScreen = nextScreen;
                        // Made active before Enter so services the new screen adds are scoped to
                        // it.
                        this.activeScreen = nextScreen;
                        // Passed by ref, so Enter can replace or clear the previous screen, for
                        // example to drop it at once.
                        nextScreen.Enter(gameTime, ref this.previousScreen);
                    }

                    if (this.currentScreen.Enabled)
                    {
                        this.activeScreen = this.currentScreen;
                        this.currentScreen.Update(gameTime);
                    }
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the screens.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call to Update.</param>
        public override void Draw(GameTime gameTime)
        {
            // The previous screen draws first so the current screen draws on top of it.
            if (null != this.previousScreen && this.previousScreen.Visible)
            {
                this.activeScreen = this.previousScreen;
                this.previousScreen.Draw(gameTime);
            }

            if (null != this.currentScreen && this.currentScreen.Visible)
            {
                this.activeScreen = this.currentScreen;
                this.currentScreen.Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        private void OnGameScreenAdded(object sender, GameComponentCollectionEventArgs<GameScreen> e)
        {
            if (this.initialized)
            {
                // Made active so services the screen adds while initializing are scoped to it.
                this.activeScreen = e.Item;
                e.Item.Initialize();
            }
            else
            {
                this.notYetInitialized.Add(e.Item);
            }
        }

        private void OnGameScreenRemoved(object sender, GameComponentCollectionEventArgs<GameScreen> e)
        {
            // After Initialize nothing is done on removal; the removed screen is neither exited
            // nor disposed here.
            if (!this.initialized)
            {
                this.notYetInitialized.Remove(e.Item);
            }
        }
    }
}
