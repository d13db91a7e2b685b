/*
 * Runs the title screen in two phases. While the game reports that loading is unfinished, update
 * feeds the game's loaded amount into a progress bar, and draw shows the splash image with that
 * bar. Once loading finishes, the splash fades out over a shadowed view of the scene with the logo
 * and press-start images. After that, the first pad to hold Start is recorded as the menu player
 * and the save data is loaded on a timer. When LoadingCompleted is set from outside this class,
 * the state switches to the menu and starts the menu music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyZalsatoGame
{
    public class GameState_PressStart : GameState
    {
        /// <summary>
        /// Milliseconds between repeated SaveGame.Load calls while LoadingCompleted is still false.
        /// </summary>
        private const int LOAD_TIME = 1500;

        private static GameState_PressStart instance;
        
        /// <summary>
        /// Fade countdown in milliseconds. Drawing caps the alpha at 255, so the splash stays fully
        /// opaque for about the first 745 ms and fades over the last 255; for example, a value of
        /// 128 draws it about half transparent.
        /// </summary>
        private float splashAlpha = 1000.0f;
        private Texture2D logo;
        private Texture2D pressStart;
        private Texture2D splash;

        /// <summary>
        /// Set outside this class; update only reads it, and clears it when switching to the menu.
        /// </summary>
        public bool LoadingCompleted = false;
        /// <summary>
        /// A negative value means the screen is waiting for Start; a positive value is the
        /// milliseconds left before the next save load. Start sets it to 100, so the first load
        /// runs about 100 ms after the press.
        /// </summary>
        private float loadTimer = -100.0f;

        private UI.ProgressBar progressBar;
        /// <summary>
        /// Makes the one-time work after loading, which drops game.thread and turns on fixed time
        /// steps, run only on the first update that sees loading finished.
        /// </summary>
        private bool clearedThread = false;

        public static GameState_PressStart GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_PressStart(game);
            return instance;
        }

        private GameState_PressStart(Game1 game)
            : base(game)
        {
        }

        public override void  customLoadContent()
        {
            // The bar shows only its value, as a percent centred in it, with a white fill on black
            // inside a white outer border.
            progressBar = new UI.ProgressBar(game, new Rectangle(406, 575, 457, 50));
            progressBar.ShowValue = true;
            progressBar.ShowValueAsPercent = true;
            progressBar.ShowMaximum = false;
            progressBar.ShowMinimum = false;
            progressBar.ValueLocation = UI.ProgressBar.Location.CENTER;
            progressBar.backgroundColor = Color.Black;
            progressBar.borderColorInner = Color.Black;
            progressBar.borderColorOuter = Color.White;
            progressBar.fillColor = Color.White;
            progressBar.TextColor = new Color(128, 128, 128);
            progressBar.borderThicknessInner = 4;
            progressBar.borderThicknessOuter = 4;
            progressBar.SpriteFont = game.scoreFont;

            logo = game.Content.Load<Texture2D>("Menus/logo");
            pressStart = game.Content.Load<Texture2D>("Menus/pressStart");
            splash = game.Content.Load<Texture2D>("Menus/splash");
        }

        public override void  customUpdate(GameTime gameTime)
        {
            if (!game.EverythingIsLoaded)
            {
                this.progressBar.value = game.AmountLoaded;
                this.progressBar.Update(gameTime);
            }
            else
            {
                if (!clearedThread)
                {
                    game.thread = null;
                    clearedThread = true;

                    game.IsFixedTimeStep = true;
                }

                // The look-at camera is enabled again on every update after loading.
                Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;
                if (splashAlpha > 0.0f)
                {
                    // Counts down by elapsed milliseconds; at 60 fps about 16 per frame, so 1000
                    // takes roughly one second. It stops at zero, so the byte cast when drawing
                    // never sees a negative value.
                    splashAlpha = System.Math.Max(splashAlpha - gameTime.ElapsedGameTime.Milliseconds, 0.0f);
                }
                else
                {
                    // The countdown above already stops at zero.
                    if (splashAlpha < 0.0f)
                        splashAlpha = 0.0f;

                    // This branch is reached only once the splash has fully faded, so Start is
                    // ignored and the menu is not entered during the fade.
                    if (LoadingCompleted)
                    {
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        // Resetting both fields means a later return to this state waits for Start
                        // again. splashAlpha stays at zero, so the splash does not fade again.
                        LoadingCompleted = false;
                        loadTimer = -100.0f;

                        game.setMusic("m_music");
                    }
                    else
                    {
                        // Trace: Start sets the timer to 100. After about 100 ms it reaches zero
                        // or below, SaveGame.Load runs and the timer restarts at 1500, so Load
                        // repeats every 1500 ms until LoadingCompleted is set.
                        if (loadTimer > 0.0f)
                        {
                            loadTimer -= gameTime.ElapsedGameTime.Milliseconds;
                            if (loadTimer <= 0.0f)
                            {
                                game.SaveGame.Load();
                                loadTimer = LOAD_TIME;
                            }
                        }
                        else
                        {
                            // Checks pads One to Four in order and stops at the first with Start
                            // held, so the lowest pad index wins a tie. A button that is held down
                            // counts, not only a new press.
                            for (PlayerIndex i = PlayerIndex.One; !(i > PlayerIndex.Four); i++)
                            {
                                if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed)
                                {
                                    game.MenuPlayer = i;
                                    loadTimer = 100.0f;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws only the loading screen, the same as the first branch of the override below, and
        /// draws nothing once loading is done.
        /// </summary>
        public void customDraw(SpriteBatch spriteBatch)
        {
            if (!game.EverythingIsLoaded)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                spriteBatch.Draw(splash, Vector2.Zero, Color.White);
                progressBar.Draw(spriteBatch);
                spriteBatch.End();
            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (!game.EverythingIsLoaded)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                spriteBatch.Draw(splash, Vector2.Zero, Color.White);
                progressBar.Draw(spriteBatch);
                spriteBatch.End();
            }
            else
            {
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
                // This clear falls between the shadow-map pass and the shadowed pass, so the
                // second DrawScene starts on an empty target and depth buffer.
                Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                                    Game1.INSTANCE.BgColour, 1.0f, 0);
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndApplyShadow();
                Game1.INSTANCE.PssmEffect.EndPssm();

                Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect,
                            Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);
                // Draws the light's model at the directional light's position, scaled by 5 on each
                // axis, so the light source shows in the scene.
                Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5.0f, Vector3.Zero);

                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
                spriteBatch.Draw(logo, Vector2.Zero, Color.White);
                spriteBatch.Draw(pressStart, new Vector2(0, 0), Color.White);

                // The splash is drawn last, so it covers the logo and press-start images until its
                // alpha reaches zero. The cap keeps the byte cast in range while the countdown is
                // still above 255.
                if (splashAlpha > 255)
                    spriteBatch.Draw(splash, Vector2.Zero, new Color(Color.White, 255));
                else
                    spriteBatch.Draw(splash, Vector2.Zero, new Color(Color.White, (byte)splashAlpha));

                spriteBatch.End();
            }
        }

        /// Render the scene from all around
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            // Send data and draw each of the independent model entities
            foreach (EntityPhysics entity in Game1.INSTANCE.EntityPhysicsList)
            {
                // Both passes use this same filter, so the objects that cast shadows are the ones
                // drawn with them. From the physics list, only alive grounds, balls, courses and
                // the course's boundary and out-of-play entities are drawn.
                if (entity.Alive && (entity is Ground || entity is GolfBall || entity is GolfCourse || entity == Game1.INSTANCE.GolfCourse.GolfCourseBoundary || entity == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
                {
                    entity.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }

            foreach (Entity entity in Game1.INSTANCE.EntityList)
            {
                // From the plain entity list, every alive entity except players is drawn.
                if(entity.Alive && !(entity is Player))
                {
                    entity.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }
        }
    }
}
