using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyZalsatoGame
{
    /// <summary>
    /// Game state for displaying a standard menu
    /// </summary>
    public class OLDGameState_Menu : GameState
    {
        // Defining class to follow singleton paradigm
        private static OLDGameState_Menu instance;

        private Texture2D menuOverlay;

        // Creating singleton accessor method for class
        public static OLDGameState_Menu GetInstance(Game1 game)
        {
            // Lazily created singleton. The game argument is used only on the first call.
            if (instance == null)
                instance = new OLDGameState_Menu(game);

            return instance;
        }

        /// <summary>
        /// Identity until customLoadContent and the first update set real matrices.
        /// </summary>
        private Matrix menuView = Matrix.Identity;
        private Matrix menuProj = Matrix.Identity;



        private float rotation = 1;



        /// <summary>
        /// Game state for completing a menu
        /// </summary>
        /// <param name="z_game">Game that owns this game state</param>
        private OLDGameState_Menu(Game1 z_game)
            : base(z_game)
        {
        }


        /// <summary>
        /// Anything to load goes here
        /// </summary>
        public override void customLoadContent()
        {
            // creating menu's projection view
            menuProj = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16 / 9f, 1.0f, 10000.0f);

            // Loading any game state content here
            menuOverlay = game.Content.Load<Texture2D>("Menus/pressStart"); //Loading menu overlay
        }


        /// <summary>
        /// Logic for the menu game state goes in here
        /// </summary>
        /// <param name="gameTime">Time passed since last game update</param>
        public override void customUpdate(GameTime gameTime)
        {
            // The step is per update, not per elapsed time. At 60 updates a second, a full turn
            // (2π ≈ 6.283) takes about 6283 updates, roughly 105 s.
            rotation -= 0.001f;
            Matrix rotate = Matrix.CreateRotationY(rotation);
            // Camera and target both sit at height 50, 100 units apart, and turn together. The
            // camera circles the Y axis at radius 50, always looking across it.
            Vector3 cameraPos = Vector3.Transform(new Vector3(0, 50, -50), rotate);
            Vector3 targetPos = Vector3.Transform(new Vector3(0, 50, 50), rotate);
            menuView = Matrix.CreateLookAt(cameraPos, targetPos, Vector3.Up);

            // Check to see if the menu state has been exited
            if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed ||
               Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                // Return to the previous game state
                Game1.INSTANCE.ChangeGameState(GameState_Playing.GetInstance(Game1.INSTANCE));
            }
        }

        /// <summary>
        /// Anything to draw goes here
        /// </summary>
        /// <param name="spriteBatch">Manager for sprite drawing</param>
        /// <param name="gameTime">Time passed since last game update</param>
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Create a pssm shadowed scene
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            // One split means one shadow-map pass per frame.
            Game1.INSTANCE.PssmEffect.SplitCount = 1;
            // Shadows are computed for a fixed cube 400 units wide, centred on the origin.
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200, -200, -200), new Vector3(200, 200, 200)));

            // Create shadows
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; ++i)
            {
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);
                // The scene is drawn twice through the same DrawScene, once into the shadow map
                // and once lit, so the shadows match the visible geometry.
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndCreateShadow(i);
            }

            // Draw the scene with shadows
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            // Target and depth are cleared after the shadow maps are built and before the lit
            // pass.
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Game1.INSTANCE.BgColour, 1.0f, 0);
            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            Game1.INSTANCE.PssmEffect.EndPssm();

            // The environment is drawn after EndPssm, outside the shadow passes, with the menu's
            // own view and projection.
            Game1.INSTANCE.DrawMenuEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"], menuView, menuProj);
            Game1.INSTANCE.DrawEnvironment(menuView, menuProj);
        }


        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            // Both course models are drawn 10 units below the origin with unit scale and no
            // rotation.
            game.DrawMenuModel(Game1.INSTANCE.course_in, Game1.INSTANCE.course, z_effect, z_effectWorld, z_effectTexture, new Vector3(0, -10, 0),
                Vector3.One, Matrix.Identity, menuView, menuProj);
            game.DrawMenuModel(Game1.INSTANCE.course_out, Game1.INSTANCE.course, z_effect, z_effectWorld, z_effectTexture, new Vector3(0, -10, 0),
                Vector3.One, Matrix.Identity, menuView, menuProj);
        }
    }
}
