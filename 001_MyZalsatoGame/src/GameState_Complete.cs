/*
 * Runs the end-of-course screen: it draws the course with split-shadow rendering, puts the
 * completion overlay and scores on top, and saves high scores once a player confirms. customUpdate
 * keeps its phase in saveTimer. A negative value means it is waiting for A, B or Start on any pad.
 * A positive value counts milliseconds down to a SaveGame.Save call, and after each call the timer
 * restarts at SAVE_TIME. When SaveGame.doSave sets SavingCompleted, the next update moves to the
 * high-score state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    /// <summary>
    /// Game state shown when the course has been completed
    /// </summary>
    public class GameState_Complete : GameState
    {
        // Defining this as a singleton, prevents execution of
        // the constructor more than once, preventing multiple game states from being
        // created.
        private static GameState_Complete instance;

        // This method is what is used to create the Game state, it figures out
        // if it is already created
        public static GameState_Complete GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Complete(game);

            return instance;
        }

        private Texture2D complete;

        /// <summary>
        /// Written by SaveGame.doSave. It is set true after a successful write or after the fifth
        /// failed attempt, and false after an earlier failure. customUpdate checks it every frame.
        /// </summary>
        public bool SavingCompleted = false;

        const int SAVE_TIME = 500;
        /// <summary>
        /// -100 marks the waiting-for-input phase. The value is only compared with zero, so its
        /// size does not matter.
        /// </summary>
        private float saveTimer = -100;

        /// <summary>
        /// Game state for complting a menu
        /// </summary>
        /// <param name="z_game">Game that owns this game state</param>
        private GameState_Complete(Game1 game)
            : base(game)
        {
        }



        public override void customLoadContent()
        {
            complete = game.Content.Load<Texture2D>("Menus/gameComplete");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // This is set again every frame, so the look-at camera stays enabled while this state
            // runs.
            Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;

            if (SavingCompleted)
            {
                game.ChangeGameState(GameState_HiScores.GetInstance(game));
                this.game.setMusic("m_music");
                // The flag and timer are reset because the instance is a singleton. Without the
                // reset, a later visit to this screen would jump straight to the high scores.
                SavingCompleted = false;
                saveTimer = -100;
            }
            else
            {
                // Saving timer
                if (saveTimer > 0)
                {
                    // ElapsedGameTime.Milliseconds is the whole-millisecond part of the frame
                    // time. At about 16 ms per frame, the 100 ms delay set after a press lasts
                    // roughly seven frames before the first save.
                    saveTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (saveTimer <= 0)
                    {
                        this.game.SaveGame.Save();
                        // Save may finish later through the storage selector callback, or it may
                        // fail. Restarting at 500 ms makes Save run again on that interval until
                        // SavingCompleted turns true.
                        saveTimer = SAVE_TIME;
                    }
                }
                else if (saveTimer < 0)
                {
                    // All four pads are checked. If several pads press in the same frame the block
                    // runs once per pad, but the timer still ends at 100.
                    for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
                    {
                        if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed ||
                            GamePad.GetState(index).Buttons.B == ButtonState.Pressed ||
                            GamePad.GetState(index).Buttons.Start == ButtonState.Pressed)
                        {
                            this.game.playSound("menu_BACK");
                            foreach (Player player in this.game.PlayerList)
                            {
                                // Scores are refreshed before the save starts, because
                                // SaveGame.Save copies game.HighScores at the moment it is called.
                                this.game.RefreshHighScores(player);
                            }
                            GameState_Menu.GetInstance(game).itemSelected = 1;
                            GameState_HiScores.GetInstance(game).pgps[(int)index] = GamePad.GetState(index);
                            // A positive timer leaves the input phase, so later frames only count
                            // down and no more presses are read.
                            saveTimer = 100;
                        }
                    }
                }
            }

        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Create a pssm shadowed scene
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            // With one split the shadow loop below runs exactly once. A 400-unit cube centred on
            // the origin is passed to BeginPssm.
            Game1.INSTANCE.PssmEffect.SplitCount = 1;
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200, -200, -200), new Vector3(200, 200, 200)));

            // Create shadows
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; ++i)
            {
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndCreateShadow(i);
            }

            // Draw the scene with shadows
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            // The scene is drawn twice with the same effect and parameters: first into the shadow
            // pass, then after this clear with shadows applied.
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Game1.INSTANCE.BgColour, 1.0f, 0);
            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            Game1.INSTANCE.PssmEffect.EndPssm();

            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, 
                Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);

            // Draws the light's model at the position of directional light 0, scaled by 5.
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5, Vector3.Zero);

            // Game1.Draw restores the 3D device state afterwards, so the next frame's 3D drawing is
            // unaffected by the sprite pass.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // Draw the overlay
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);
            spriteBatch.Draw(complete, Vector2.Zero, Color.White);

            game.DrawScores();
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the scene objects for both shadow passes. From the physics list it draws only
        /// living ground, golf balls, courses and the current course's boundary and out-of-play
        /// pieces. From the plain entity list it draws every living entity except players.
        /// </summary>
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            foreach (EntityPhysics entity in Game1.INSTANCE.EntityPhysicsList)
            {
                // Most kinds are matched by type, but the boundary and out-of-play pieces are
                // matched by reference to Game1.INSTANCE.GolfCourse.
                if (entity.Alive && (entity is Ground ||
                    entity is GolfBall ||
                    entity is GolfCourse ||
                    entity == Game1.INSTANCE.GolfCourse.GolfCourseBoundary ||
                    entity == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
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
