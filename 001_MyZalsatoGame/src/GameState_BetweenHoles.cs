/*
 * Screen shown between golf holes. It keeps the 3D scene visible with shadows, overlays a banner
 * with the next hole number and the scores, and waits for any of four gamepads to press A. That
 * press switches to the playing state, gives it the pressing pad's state and a chase camera delay,
 * and then starts the next hole. The avatars of players in the game keep updating while the screen
 * waits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    public class GameState_BetweenHoles : GameState
    {
        /// <summary>
        /// Created on the first GetInstance call; later calls ignore their argument and return the
        /// same object.
        /// </summary>
        private static GameState_BetweenHoles instance = null;
        public static GameState_BetweenHoles GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_BetweenHoles(game);

            return instance;
        }

        private Texture2D nextHole;

        private GameState_BetweenHoles(Game1 game) : base(game) {
            // The banner texture is loaded here in the constructor, not in customLoadContent.
            nextHole = game.Content.Load<Texture2D>("Menus/nextHole");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // Set every frame, so the look-at camera is on while this screen shows.
            Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;
            
            // A is checked as held, not as newly pressed; if several pads hold A in the same
            // frame, the whole switch sequence runs once per pad.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.A == ButtonState.Pressed)
                {
                    // The state switch comes first; the calls that follow set up the same playing
                    // singleton, giving its active player the pressing pad's current state and
                    // setting a chase camera delay of 250.
                    game.ChangeGameState(GameState_Playing.GetInstance(game));
                    GameState_Playing.GetInstance(game).ActivePlayer.pgps = GamePad.GetState(i);
                    GameState_Playing.GetInstance(game).chaseCameraDelay = 250.0f;
                    GameState_Playing.GetInstance(game).ReallyPlayNextHole();
                    // Clears every player's soundPlayed flag, including players not in the game.
                    foreach (Player p in game.PlayerList)
                        p.soundPlayed = false;


                    game.playSound("menu_OK");
                    
                }
            }

            foreach (Player p in game.PlayerList)
            {
                // Only players in the game have their avatars updated.
                if (!p.inGame) continue;

                p.updateAvatarStuff(gameTime);
            }
            
            base.customUpdate(gameTime);
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            Game1.INSTANCE.PssmEffect.SplitCount = 1;

            // One shadow split covers a cube from -200 to 200 on each axis. The scene is drawn
            // twice: first into the shadow split, then with shadows applied after colour and depth
            // are cleared to the background colour.
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200.0f), new Vector3(200.0f)));
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; i++)
            {
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);

                this.DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

                Game1.INSTANCE.PssmEffect.EndCreateShadow(i);
            }

            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Game1.INSTANCE.BgColour, 1, 0);

            this.DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

            Game1.INSTANCE.PssmEffect.EndApplyShadow();

            Game1.INSTANCE.PssmEffect.EndPssm();

            // The environment and light marker are drawn after EndPssm; the light model sits at
            // the first directional light's position, scaled by 5 on each axis.
            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5.0f, Vector3.Zero);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // The overlay image is drawn at the top-left corner at its own size.
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            spriteBatch.Draw(nextHole, Vector2.Zero, Color.White);
            // Hole numbers are zero-based, so a CurrentHoleNumber of 0 shows "HOLE  1". The four
            // black copies, offset 3 pixels diagonally, form an outline, and the white copy drawn
            // last sits on top at the centre point 640, 160.
            Vector2 stringPos = new Vector2(640.0f, 160.0f);
            game.DrawStringCentered(game.ashFont, "HOLE  " + (GameState_Playing.GetInstance(game).CurrentHoleNumber + 1).ToString(), stringPos + new Vector2(3.0f, 3.0f), Color.Black);
            game.DrawStringCentered(game.ashFont, "HOLE  " + (GameState_Playing.GetInstance(game).CurrentHoleNumber + 1).ToString(), stringPos + new Vector2(3.0f, -3.0f), Color.Black);
            game.DrawStringCentered(game.ashFont, "HOLE  " + (GameState_Playing.GetInstance(game).CurrentHoleNumber + 1).ToString(), stringPos + new Vector2(-3.0f, -3.0f), Color.Black);
            game.DrawStringCentered(game.ashFont, "HOLE  " + (GameState_Playing.GetInstance(game).CurrentHoleNumber + 1).ToString(), stringPos + new Vector2(-3.0f, 3.0f), Color.Black);
            game.DrawStringCentered(game.ashFont, "HOLE  " + (GameState_Playing.GetInstance(game).CurrentHoleNumber + 1).ToString(), stringPos, Color.White);
            game.DrawScores();
            spriteBatch.End();
        }
        /// <summary>
        /// Picks the entities drawn in both passes: live ground, balls and courses, the course's
        /// boundary and out-of-play entities, and every live plain entity except players.
        /// </summary>
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            foreach (EntityPhysics entity in Game1.INSTANCE.EntityPhysicsList)
            {
                if (entity.Alive && (entity is Ground ||
                    entity is GolfBall || entity is GolfCourse || entity == Game1.INSTANCE.GolfCourse.GolfCourseBoundary || entity == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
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
