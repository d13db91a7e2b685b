/*
 * Updates and draws a set of game screens, and registers itself as the IGameStateService2 and
 * IInternalGameStateService2 services during Initialize. Screens holds every screen; ActiveScreens
 * is the subset that runs each frame, and it accepts only screens already in Screens. Screens
 * added before Initialize are queued and initialized there; later ones are initialized at once.
 * Before each call into a screen, activeScreen is set to that screen, so the internal service's
 * ActiveScreen tells code running inside the call which screen it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.GameState {
    public class GameStateComponent2 : DrawableGameComponent, IGameStateService2, IInternalGameStateService2 {
        /// <summary>
        /// Screen most recently called into; read through IInternalGameStateService2.ActiveScreen.
        /// </summary>
        GameScreen2 activeScreen;
        GameScreenCollection2 screens;
        ActiveGameScreenCollection activeScreens;
        bool initialized;
        /// <summary>
        /// Screens added to Screens before Initialize, kept in the order they were added; a screen
        /// removed from Screens before then is dropped from this list.
        /// </summary>
        List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        /// <summary>
        /// Per-frame work list for Update. Removing a screen from ActiveScreens also removes it
        /// from here, so that screen is not processed later in the same frame.
        /// </summary>
        List<GameScreen2> updateableScreens = new List<GameScreen2>();
        List<GameScreen2> drawableScreens = new List<GameScreen2>();

        public GameStateComponent2(Game game) : base(game) {
            if (game == null) {
                throw new ArgumentNullException("game");
            }
            activeScreens = new ActiveGameScreenCollection(this);
            screens = new GameScreenCollection2();
            screens.ComponentAdded += OnGameScreenAdded;
            screens.ComponentRemoved += OnGameScreenRemoved;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                lock (this) {
                    // Removes the services only when this instance is the one registered.
                    if (Game.Services.GetService(typeof(IGameStateService2)) == this) {
                        Game.Services.RemoveService(typeof(IGameStateService2));
                        Game.Services.RemoveService(typeof(IInternalGameStateService2));
                    }
                    // Iterates a snapshot, so changes made to Screens during a screen's Dispose do
                    // not disturb the loop.
                    GameScreen2[] items = new GameScreen2[screens.Count];
                    screens.CopyTo(items, 0);
                    for (int i = 0; i < items.Length; i++) {
                        IDisposable d = items[i];
                        if (d != null) {
                            activeScreen = items[i];
                            d.Dispose();
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }

        public override void Initialize() {
            GameExtension.AddService<IGameStateService2>(Game, this, true);
            GameExtension.AddService<IInternalGameStateService2>(Game, this, true);
            // Processed front to back. A screen that adds another screen during its own Initialize
            // appends to this queue, because initialized is still false, and the new screen is
            // initialized in the same loop.
            while (notYetInitialized.Count != 0) {
                activeScreen = notYetInitialized[0] as GameScreen2;
                notYetInitialized[0].Initialize();
                notYetInitialized.RemoveAt(0);
            }
            base.Initialize();
            // Set last, so screens added during the loop above are queued rather than initialized
            // directly.
            initialized = true;
        }

        public override void Update(GameTime gameTime) {
            updateableScreens.Clear();
            for (int i = 0; i < activeScreens.Count; i++) {
                updateableScreens.Add(activeScreens[i]);
            }
            // Walks the snapshot from the end, so the last active screen is handled first.
            while (updateableScreens.Count > 0) {
                GameScreen2 gameScreen = updateableScreens[updateableScreens.Count - 1];
                updateableScreens.RemoveAt(updateableScreens.Count - 1);
                activeScreen = gameScreen;
                // First frame after insertion into ActiveScreens: the screen loads its content and
                // gets Enter with true. A later Enter transition passes false.
                if (gameScreen.IsNew) {
                    gameScreen.LoadDynamicContent();
                    gameScreen.Enter(gameTime, true);
                    gameScreen.IsNew = false;
                }
                // Exit leaves the screen in Screens, so it can be inserted into ActiveScreens
                // again. Terminate also removes it from Screens and disposes it.
                switch (gameScreen.GetTransition(gameTime)) {
                    case GameScreenState.Active:
                        if (gameScreen.Enabled) {
                            gameScreen.Update(gameTime);
                        }
                        break;
                    case GameScreenState.Enter:
                        gameScreen.Enter(gameTime, false);
                        gameScreen.IsNew = false;
                        break;
                    case GameScreenState.Exit:
                        activeScreens.Remove(gameScreen);
                        gameScreen.Exit(gameTime);
                        gameScreen.UnloadDynamicContent();
                        break;
                    case GameScreenState.Terminate:
                        activeScreens.Remove(gameScreen);
                        screens.Remove(gameScreen);
                        gameScreen.Exit(gameTime);
                        gameScreen.UnloadDynamicContent();
                        gameScreen.Dispose();
                        break;
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            // Only visible screens are drawn, in ActiveScreens order, so the last one is drawn
            // last. Every BeforeDraw call finishes before the first Draw.
            drawableScreens.Clear();
            for (int i = 0; i < activeScreens.Count; i++) {
                if (activeScreens[i].Visible) {
                    drawableScreens.Add(activeScreens[i]);
                }
            }
            GameScreen2 gameScreen;
            for (int i = 0; i < drawableScreens.Count; i++) {
                gameScreen = drawableScreens[i];
                activeScreen = gameScreen;
                gameScreen.BeforeDraw(gameTime);
            }
            for (int i = 0; i < drawableScreens.Count; i++) {
                gameScreen = drawableScreens[i];
                activeScreen = gameScreen;
                gameScreen.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        public GameScreenCollection2 Screens {
            get { return screens; }
        }

        public IList<GameScreen2> ActiveScreens {
            get { return activeScreens; }
        }

        GameScreen2 IInternalGameStateService2.ActiveScreen {
            get { return activeScreen; }
        }

        void OnGameScreenAdded(object sender, GameComponentCollectionEventArgs<GameScreen2> e) {
            if (initialized) {
                activeScreen = e.Item;
                e.Item.Initialize();
            }
            else {
                notYetInitialized.Add(e.Item);
            }
        }

        /// <summary>
        /// After initialization, a removed screen needs no bookkeeping here.
        /// </summary>
        void OnGameScreenRemoved(object sender, GameComponentCollectionEventArgs<GameScreen2> e) {
            if (!initialized) {
                notYetInitialized.Remove(e.Item);
            }
        }
        /// <summary>
        /// Guarded list of running screens. Clear and index assignment throw. Insertion requires
        /// the screen to be in Screens and marks it new for the next Update.
        /// </summary>
        public class ActiveGameScreenCollection : Collection<GameScreen2> {
            GameStateComponent2 component;

            internal ActiveGameScreenCollection(GameStateComponent2 component) {
                if (component == null) {
                    throw new ArgumentNullException("component");
                }
                this.component = component;
            }

            protected override void ClearItems() {
                throw new InvalidOperationException();
            }

            protected override void InsertItem(int index, GameScreen2 item) {
                if (!component.Screens.Contains(item)) {
                    throw new InvalidOperationException();
                }
                item.IsNew = true;
                base.InsertItem(index, item);
            }

            /// <summary>
            /// Keeps Update's work list in step when a screen is removed mid-frame, for example
            /// when one screen's Update deactivates another.
            /// </summary>
            protected override void RemoveItem(int index) {
                if (component.initialized) {
                    GameScreen2 item = this.Items[index];
                    component.updateableScreens.Remove(item);
                }
                base.RemoveItem(index);
            }

            protected override void SetItem(int index, GameScreen2 item) {
                throw new InvalidOperationException();
            }
        }
    }
}
