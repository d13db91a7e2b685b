/*
 * Moves and draws a sprite cursor over the viewport from gamepad or keyboard input. Initialize
 * fetches the input and viewpoint services and centers the cursor in the viewport. Each Update
 * turns the left thumbstick, D-pad and WASD keys into a direction, moves the position by Speed
 * units per second and clamps it to the viewport. Draw renders the texture chosen through
 * TextureName centered on that position, so TextureName must be set and LoadContent must have
 * created the sprite batch before Draw runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Zalsato.Xna.Framework.Input
{
    public class CursorComponent : DrawableGameComponent
    {
        #region Fields
        private IInputService inputService;
        private Viewpoint.IViewpointService viewpointService;
        private int controllerIndex;

        private Vector2 position;
        #endregion

        #region Constructor

        public CursorComponent(Microsoft.Xna.Framework.Game game) : base(game) 
        {
            if (object.ReferenceEquals(game, null))
            {
                throw new ArgumentNullException("game");
            }
        }
        #endregion

        #region Properties

        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Units per second; a diagonal move covers the same distance as a straight one because the
        /// direction is normalized first.
        /// </summary>
        private float speed = 200.0f;
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        private string textureName;
        public string TextureName
        {
            get { return textureName; }
            set
            {
                if (textureName != value)
                {
                    textureName = value;
                    // Loads on assignment and only when the name changes, so setting the same name
                    // twice does not reload it.
                    texture = base.Game.GetContent().Load<Texture2D>(textureName);
                    // Half the texture size, so a 32x32 texture gives (16,16) and the sprite is
                    // drawn centered on Position.
                    origin = new Vector2(texture.Width >> 1, texture.Height >> 1);
                }
            }
        }

        #endregion

        #region methods
        public override void Initialize()
        {
            inputService = Game.GetService<IInputService>();
            viewpointService = Game.GetService<Viewpoint.IViewpointService>();
            base.Initialize();

            Viewport viewport = GraphicsDevice.Viewport;

            // Centers the cursor: a viewport at X = 0 with Width = 800 gives X = 400.
            position.X = viewport.X + (viewport.Width >> 1);
            position.Y = viewport.Y + (viewport.Height >> 1);
        }

        /// <summary>
        /// Update method.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call to Update.</param>
        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 movement = inputService.GetGamePadLeftThumbStick(controllerIndex);

            // Stick Y grows upward while screen Y grows downward, so the stick's Y is inverted.
            movement.Y *= -1.0f;

            // A pressed D-pad direction or WASD key replaces the stick value on that axis; when
            // opposite directions are both held, the later check (down, right) wins.
            if (inputService.IsGamePadButtonDown(controllerIndex, Buttons.DPadUp) ||
                inputService.IsKeyDown(Keys.W))
            {
                movement.Y = -1.0f;
            }

            if (inputService.IsGamePadButtonDown(controllerIndex, Buttons.DPadDown) ||
                inputService.IsKeyDown(Keys.S))
            {
                movement.Y = 1.0f;
            }

            if (inputService.IsGamePadButtonDown(controllerIndex, Buttons.DPadLeft) ||
                inputService.IsKeyDown(Keys.A))
            {
                movement.X = -1.0f;
            }

            if (inputService.IsGamePadButtonDown(controllerIndex, Buttons.DPadRight) ||
                inputService.IsKeyDown(Keys.D))
            {
                movement.X = 1.0f;
            }

            // Only a nonzero vector is normalized, avoiding a divide by zero; any nonzero input,
            // even a slight stick tilt, becomes unit length, so W plus D gives about (0.707,
            // 0.707) after Y is set to -1 and X to 1, i.e. (0.707, -0.707).
            if (movement.X != 0.0f || movement.Y != 0.0f)
            {
                movement.Normalize();
            }

            // At Speed 200 and a 1/60 s frame, the cursor moves about 3.3 units.
            position += movement * speed * dt;

            Viewport viewport = GraphicsDevice.Viewport;

            // The bounds include X + Width and Y + Height, so the cursor can reach the far edges
            // exactly.
            position.X = MathHelper.Clamp(position.X, viewport.X, viewport.X + viewport.Width);
            position.Y = MathHelper.Clamp(position.Y, viewport.Y, viewport.Y + viewport.Height);

            base.Update(gameTime);
        }
        #endregion

        #region methods

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            // spriteBatch is null if LoadContent never ran.
            if (!ReferenceEquals(spriteBatch, null))
                spriteBatch.Dispose();
            base.UnloadContent();
        }
        #endregion

        #region Drawing Fields
        SpriteBatch spriteBatch;
        Texture2D texture;
        Vector2 origin;
        #endregion

        #region Drawing Methods
        public override void Draw(GameTime gameTime)
        {
            // The 3D states are put back after End, so drawing the cursor does not disturb other
            // components' rendering.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(texture, position, null, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.End();
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            base.Draw(gameTime);
        }
        #endregion
    }
}
