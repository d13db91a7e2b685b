/*
 * Defines a named screen: a composite component that owns child components, its own service
 * container and content manager, and cached references to framework services. The constructor
 * builds the container over the game's services and a content manager on that container.
 * Initialize looks up the game-state, input, audio and screen-space services before calling
 * base.Initialize, so they are already set while base initialization runs. Enter, Exit and
 * GetTransition are overridable hooks with trivial defaults, and UnloadContent lets code in this
 * assembly unload a screen's content.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Zalsato.Xna.Framework.GameState
{
    public class GameScreen : CompositeGameComponent<Microsoft.Xna.Framework.IGameComponent>
    {
        #region Constructor
        public GameScreen(Game game, string name)
            : base(game)
        {
            // An empty name is rejected with ArgumentNullException as well, the same as null.
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (object.ReferenceEquals(game, null)) { throw new ArgumentNullException("game"); }

            this.name = name;
            // Wraps game.Services so that the screen's content manager resolves services through
            // this per-screen container.
            this.services = new GameScreenServiceContainer(game.Services);
            // Uses the game's content root directory but is a separate ContentManager, so assets
            // loaded by the screen are cached apart from the game's.
            this.content = new ContentManager(this.services, base.Game.Content.RootDirectory);
        }
        #endregion

        #region Fields
        private string name;
        private ContentManager content;
        private IGameStateService gameStateService;
        private Input.IInputService inputService;
        private Audio.IAudioService audioService;
        private UI.IScreenSpaceService screenSpaceService;
        private GameScreenServiceContainer services;
        #endregion

        #region Properties
        public string Name
        {
            get { return this.name; }
        }

        public ContentManager Content
        {
            get { return this.content; }
        }

        protected IGameStateService GameStateService
        {
            get { return this.gameStateService; }
        }

        protected Input.IInputService InputService
        {
            get { return this.inputService; }
        }

        protected Audio.IAudioService AudioService
        {
            get { return this.audioService; }
        }

        protected UI.IScreenSpaceService ScreenSpaceService
        {
            get { return this.screenSpaceService; }
        }

        public GameScreenServiceContainer Services
        {
            get { return this.services; }
        }

        #endregion

        #region Methods

        public virtual void Enter(GameTime gameTime, ref GameScreen previousScreen)
        {
        }

        public virtual void Exit(GameTime gameTime)
        {
        }

        /// <summary>
        /// The default returns true and leaves newScreen unchanged; overrides may assign newScreen
        /// through the ref parameter.
        /// </summary>
        public virtual bool GetTransition(GameTime gameTime, ref GameScreen newScreen)
        {
            return true;
        }

        public override void Initialize()
        {
            // Looked up here rather than in the constructor, and before base.Initialize so the
            // fields are set when base initialization runs.
            this.gameStateService = this.Game.GetService<IGameStateService>(false);
            this.inputService = Game.GetService<Input.IInputService>(false);
            this.audioService = Game.GetService<Audio.IAudioService>(false);
            this.screenSpaceService = Game.GetService<UI.IScreenSpaceService>(false);
            base.Initialize();
        }
        #endregion

        /// <summary>
        /// Exposes the protected base UnloadContent to other code in this assembly.
        /// </summary>
        internal void UnloadContent()
        {
            base.UnloadContent();
        }
    }
}
