/*
 * Hosts the top-level UI controls as a drawable game component. It registers itself as the game's
 * UI services, owns the sprite batch, updates enabled controls and draws visible ones. Controls
 * added before Initialize are queued and initialized in order there; after that, OnControlAdded
 * initializes each one as it arrives. Initialize must run before Draw, because the batch is only
 * created in LoadContent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.UI {
    public class UIComponent : DrawableGameComponent, IInternalUIService, IUIService {
        private SpriteBatch spriteBatch;
        private Control activeControl;
        private bool initialized;
        private ControlCollection controls;

        #region Constructors
        public UIComponent(Game game)
            : base(game) {

            if (game == null) {
                throw new ArgumentNullException("game");
            }

            // Both handlers are attached before any control can be added, so every control either
            // joins the queue or is initialized at once.
            controls = new ControlCollection(null);
            controls.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs<Control>>(OnControlAdded);
            controls.ComponentRemoved += new EventHandler<GameComponentCollectionEventArgs<Control>>(OnControlRemoved);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                lock (this) {
                    // Unregisters each service only if this instance is the one registered,
                    // leaving another component's registration in place.
                    if (Game.GetService<IUIService>(false) == this) {
                        Game.RemoveService<IUIService>();
                    }
                    if (Game.GetService<IInternalUIService>(false) == this) {
                        Game.RemoveService<IInternalUIService>();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Content Management
        protected override void LoadContent() {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        protected override void UnloadContent() {
            if (spriteBatch != null) {
                spriteBatch.Dispose();
            }
            base.UnloadContent();
        }
        #endregion

        #region IInternalUIService Implementation
        /// <summary>
        /// Exposes the batch that Draw opens around the visible controls' Draw calls.
        /// </summary>
        SpriteBatch IInternalUIService.SpriteBatch {
            get { return spriteBatch; }
        }
        #endregion

        #region IUIService Implementation
        public Control ActiveControl {
            get { return activeControl; }
            set { activeControl = value; }
        }

        public ControlCollection Controls {
            get { return controls; }
        }

        /// <summary>
        /// The services are registered first, so they are already present when each queued
        /// control's Initialize runs.
        /// </summary>
        public override void Initialize() {
            Game.AddService<IUIService>(this);
            Game.AddService<IInternalUIService>(this);

            while (notYetInitialized.Count != 0) {
                notYetInitialized[0].Initialize();
                notYetInitialized.RemoveAt(0);
            }

            // Set only after the queue drains, and before base.Initialize, which calls
            // LoadContent. Controls added while it drains join the queue and are picked up by the
            // while loop.
            initialized = true;
            base.Initialize();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Controls are updated in collection order, and a disabled control is skipped entirely.
        /// </summary>
        public override void Update(GameTime gameTime) {
            for (int i = 0; i < controls.Count; i++) {
                if (controls[i].Enabled) {
                    controls[i].Update(gameTime);
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            // Every control is prepared, visible or not, before the batch opens, so work done in
            // Prepare happens outside Begin and End.
            int i = 0;
            for (; i < controls.Count; i++) {
                controls[i].Prepare(gameTime);
            }
            // One Begin and End pair surrounds all visible controls; Deferred sorting draws
            // sprites in submission order when End runs, and SaveState restores the device state
            // the batch changed.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            i = 0;
            for (; i < controls.Count; i++) {
                if (controls[i].Visible) {
                    controls[i].Draw(gameTime);
                }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion

        /// <summary>
        /// Controls waiting for their Initialize call; added to only while initialized is false.
        /// </summary>
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();

        private void OnControlAdded(object sender, GameComponentCollectionEventArgs<Control> e) {
            if (initialized) {
                e.Item.Initialize();
            }
            else {
                notYetInitialized.Add(e.Item);
            }
        }

        private void OnControlRemoved(object sender, GameComponentCollectionEventArgs<Control> e) {
            // Before initialization a removed control must leave the queue so it is not
            // initialized later; afterwards nothing is tracked here, so removal needs no work.
            if (!initialized) {
                notYetInitialized.Remove(e.Item);
            }
        }
    }
}
