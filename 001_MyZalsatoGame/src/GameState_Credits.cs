using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyZalsatoGame
{
    /// <summary>
    /// Singleton credits screen drawn over the same shadowed course as the start screen.
    /// </summary>
    public class GameState_Credits : GameState
    {
        private static GameState_Credits instance;
        private Texture2D credits;
        /// <summary>
        /// Each pad's state from the last frame, so a button acts only when it is first pressed.
        /// The menu stores here the pad state of the press that opened this screen.
        /// </summary>
        public GamePadState[] pgps = new GamePadState[4];

        public static GameState_Credits GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Credits(game);
            return instance;
        }

        private GameState_Credits(Game1 game)
            : base(game)
        {
        }

        public override void  customLoadContent()
        {
            credits = game.Content.Load<Texture2D>("Menus/credits");
        }

        public override void  customUpdate(GameTime gameTime)
        {
            Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;
            // Pads One to Four are all checked; A, B or Start on any of them goes back.
            for (PlayerIndex i = PlayerIndex.One; !(i > PlayerIndex.Four); ++i)
            {
                if (GamePad.GetState(i).Buttons.A == ButtonState.Pressed && pgps[(int)i].Buttons.A != ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.B == ButtonState.Pressed && pgps[(int)i].Buttons.B != ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.Start == ButtonState.Pressed && pgps[(int)i].Buttons.Start != ButtonState.Pressed)
                {
                    // The loop does not stop after a match, so pads pressed in the same frame
                    // change state again and replay the sound.
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                    // Set after the change so the menu opens with item 1 selected.
                    GameState_Menu.GetInstance(game).itemSelected = 1;
                    game.playSound("menu_BACK");
                }
                pgps[(int)i] = GamePad.GetState(i);
            }
            
        }
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime) {
            // Set the Pssm Camera to the game's active camera.
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;

            // Set SplitCount to take a maximum of 1 splits
            Game1.INSTANCE.PssmEffect.SplitCount = 1;

            // Begin the shadow mapping since the calling of drawScene an killing the original FrustumCorners computing the split frustums will be wrong.
            // So, we need to store it before any killing command.
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200, -200, -200), new Vector3(200, 200, 200)));

            // Loop for every Splits
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; i++)
            {
                // create shadow maps from the scene
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);
                // drawScene creates shaodw maps
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndCreateShadow(i); //end the ssm
            }

            // draw the scene with the PSSM Effect (Draw Shadow!)
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            // Clearing after the shadow maps are made keeps the shadow pass out of the final
            // frame.
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                                Game1.INSTANCE.BgColour, 1.0f, 0);
            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            Game1.INSTANCE.PssmEffect.EndPssm();

            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect,
                        Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5.0f, Vector3.Zero);

            // Game1.Draw puts the render states back after the sprites, so 3D drawing in the next
            // frame is not affected by sprite blending.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            spriteBatch.Draw(credits, Vector2.Zero, Color.White);

            spriteBatch.End();
        }

        /// Render the scene from all around
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            // Send data and draw each of the independent model entities
            foreach (EntityPhysics entity in Game1.INSTANCE.EntityPhysicsList)
            {
                // Same entity filter as the start screen, so both screens show the same backdrop.
                if (entity.Alive && (entity is Ground || entity is GolfBall || entity is GolfCourse || entity == Game1.INSTANCE.GolfCourse.GolfCourseBoundary || entity == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
                {
                    entity.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }

            foreach (Entity entity in Game1.INSTANCE.EntityList)
            {
                if (entity.Alive && !(entity is Player))
                {
                    entity.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }
        }
    }
}
