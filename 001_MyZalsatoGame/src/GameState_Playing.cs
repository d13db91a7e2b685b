/*
 * Runs the in-play golf state, one update and one draw per frame. Each update saves the active
 * player's ball position, handles keyboard debug toggles, and then checks for a finished game, a
 * finished hole or a stopped ball that passes the turn. It then steps a chosen subset of physics
 * entities, then the non-player entities, then only the active player. Drawing renders the scene
 * twice through the shadow-map effect, once to build the shadow and once to apply it, then draws
 * the environment, the light marker, the optional grid, the avatar and a HUD while the ball is
 * READY. customLoadContent must run before customUpdate, because it sets the player that the
 * update dereferences.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Physics;
using Zalsato.Xna.Framework.Viewpoint;

namespace MyZalsatoGame
{
    public class GameState_Playing : GameState
    {
        /// <summary>
        /// Shared instance created on the first GetInstance call. The game passed on later calls is
        /// ignored.
        /// </summary>
        static GameState_Playing instance;
        public static GameState_Playing GetInstance(Game1 game)
        {
            // Constructed only once, so the HUD textures in the constructor are loaded a single
            // time.
            if (instance == null)
                instance = new GameState_Playing(game);
            return instance;
        }


        /// <summary>
        /// Both textures are drawn only while the active ball is READY. The indicator's height
        /// follows the player's shot force.
        /// </summary>
        Texture2D HUD;
        Texture2D indicator;

        /// <summary>
        /// Flipped by LeftShift+G. The grid built in customLoadContent is drawn only while this is
        /// true.
        /// </summary>
        bool wantGrid = false;
        Grid grid;

        /// <summary>
        /// The player whose turn it is, and the only player updated and drawn each frame. Several
        /// loops declare a local also named player that hides this field inside them.
        /// </summary>
        Player player;
        private static Color TEXT_COLOR = Color.Black;


        /// <summary>
        /// Zero-based index into GolfHoleList and into each player's GolfHistoryList. It is set to
        /// 0 by customLoadContent and Reset, and only PlayNextHole increases it.
        /// </summary>
        int currentHoleNumber = 0;
        public Player ActivePlayer { get { return player; } }

        bool wantEnclosure = false;
        public int CurrentHoleNumber
        {
            get { return currentHoleNumber; }
        }

        /// <summary>
        /// Loads only textures. Anything that depends on the player list waits for
        /// customLoadContent.
        /// </summary>
        private GameState_Playing(Game1 game)
            : base(game)
        {

            HUD = game.Content.Load<Texture2D>("Menus/HUD");
            indicator = game.Content.Load<Texture2D>("Menus/indicator");


        }

        /// <summary>
        /// Any custom loading.
        /// </summary>        
        public override void customLoadContent()
        {
            // The grid spans the preferred back-buffer width and height and is centred on the
            // origin argument.
            grid = new Grid(Vector3.Zero, Game1.INSTANCE.Graphics.PreferredBackBufferWidth,
                Game1.INSTANCE.Graphics.PreferredBackBufferHeight, 10, Game1.INSTANCE);
            currentHoleNumber = 0;
            // The first listed player always takes the first turn after loading.
            player = Game1.INSTANCE.PlayerList[0];
        }
        /// <summary>
        /// Milliseconds left, counted down in customUpdate. Reset sets it to 500. At 16 ms frames
        /// it reaches 4 after 31 frames, then -12 on the next frame, after which it stops changing
        /// because the countdown only runs while it is positive.
        /// </summary>
        public float chaseCameraDelay = 0f;

        /// <summary>
        /// Snapshot of the ball and shot angle, taken at the start of each update, before this
        /// frame's physics runs.
        /// </summary>
        public Vector3 lastGoodGolfBallPos = Vector3.Zero;
        public float lastGoodShotAngle_Deg = 0;

        /// <summary>
        /// Any custom update constructs.
        /// </summary>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>        
        public override void customUpdate(GameTime gameTime)
        {
            // Sets the chase camera's Enabled flag on every update. HandleUIConfig, called just
            // after, may enable another camera when Tab is pressed.
            Game1.INSTANCE.Viewpoint.Cameras[Game1.CHASE_CAMERA_NAME].Enabled = true;

            //
            // Save where the golfball is (for restoring game state)
            //
            if (this.ActivePlayer != null && this.ActivePlayer.GolfBall != null)
            {
                // Copied only when both the active player and its ball exist. Otherwise the
                // previous snapshot is kept.
                this.lastGoodGolfBallPos = this.ActivePlayer.GolfBall.Position;
                this.lastGoodShotAngle_Deg = this.ActivePlayer.ShotAngle_Degrees;
            }
            // Subtracts only the millisecond component of the frame time, not the total elapsed
            // time.
            if (chaseCameraDelay > 0)
                chaseCameraDelay -= gameTime.ElapsedGameTime.Milliseconds;


            // Input runs before the completion checks. A LeftShift+R reset therefore puts everyone
            // back on hole 0 before this frame decides whether the game or hole is over.
            HandleUIConfig();

            // check to see if any players have finished the hole
            
            if (isGolfGameCompleted())
            {
                // Stops every listed ball, including those of players not in the game, by zeroing
                // rotation and velocity and clearing the rigid body's forces. This happens before
                // switching to the completed state.
                foreach (Player player in Game1.INSTANCE.PlayerList)
                {
                    GolfBall ball = player.GolfBall;
                    ball.Rotation = Vector3.Zero;
                    ball.Velocity = Vector3.Zero;
                    ball.RigidBody.ClearForces();
                }
                // Once the state changes, this frame does no physics, entity or player update.
                game.ChangeGameState(GameState_Complete.GetInstance(game));
            }
            else
            {
                // A hole is complete once every in-game player reports COMPLETED on it. The last
                // hole is already handled above, so this branch only fires for earlier holes.
                if (isGolfHoleCompleted(currentHoleNumber))
                {
                    PlayNextHole();
                }
                else
                {
                    // The turn passes only when the active ball has come to rest. GetNextPlayer
                    // may return the same player again.
                    if (player.GolfBall.getGolfBallState() == GolfBallState.STOPPED)
                    {
                        player = GetNextPlayer(currentHoleNumber);
                    }

                }

                // This lookup runs after PlayNextHole may have increased the index, and it stays
                // in range. For example, with 3 holes, finishing hole 1 moves the index to 2.
                // Finishing hole 2 is caught by isGolfGameCompleted before PlayNextHole is
                // reached.
                GolfHole hole = Game1.INSTANCE.GolfHoleList[currentHoleNumber];


                // First physics
                foreach (EntityPhysics entityPhysics in Game1.INSTANCE.EntityPhysicsList)
                {
                    // Dead entities are skipped. Only ground, balls, the current hole and its cup,
                    // and the course boundary and out-of-play volumes are stepped. Other holes and
                    // all other physics entities stay frozen this frame.
                    if (!entityPhysics.Alive)
                        continue;

                    // Update only what we want from the physics list.
                    if (entityPhysics is Ground ||
                        entityPhysics is GolfBall ||
                        entityPhysics == hole ||
                        entityPhysics == hole.GolfCup ||
                        entityPhysics == Game1.INSTANCE.GolfCourse.GolfCourseBoundary ||
                        entityPhysics == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay)
                    {
                        // Update the physics entity
                        entityPhysics.customUpdate(gameTime);
                    }
                }


                // Next entities
                foreach (Entity entity in Game1.INSTANCE.EntityList)
                {
                    // Players are skipped here so that only the active player is updated, last,
                    // below. Waiting players receive no update call.
                    if (!entity.Alive || entity is Player)
                    {
                        continue;
                    }
                    entity.customUpdate(gameTime);
                }

                // The null check only guards this call. The ball check above already dereferences
                // player.
                if (player != null)
                {
                    player.customUpdate(gameTime);
                }
            }
        }

        /// <summary>
        /// Reads the keyboard once per update and applies camera, lighting, reset and render-mode
        /// debug changes. It also resets the background colour on every call.
        /// </summary>
        void HandleUIConfig()
        {
            //
            // Background colour.
            //
            Game1.INSTANCE.BgColour = Color.CornflowerBlue;

            //
            // Change Cameras
            //
            if (Game1.INSTANCE.Input.IsKeyPressed(Keys.Tab))
            {
                // Tab cycles cameras. For example, with 3 cameras and the active one at index 2,
                // the next index is (2+1)%3 = 0.
                Zalsato.Xna.Framework.Viewpoint.CameraCollection cameras = Game1.INSTANCE.Viewpoint.Cameras;
                int cameraIndex = cameras.IndexOf(Game1.INSTANCE.Viewpoint.ActiveCamera);

                cameraIndex = (cameraIndex + 1) % cameras.Count;

                cameras[cameraIndex].Enabled = true;
            }

            //
            // Change light values
            //
            if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift) && Game1.INSTANCE.Input.IsKeyDown(Keys.C))
            {
                // LeftShift+C nudges the shadow camera by 1 unit per frame for each held key. Its
                // arrow signs are mirrored from the light block below: Left adds to X and Up
                // lowers Y here.
                Vector3 lightPosition = Game1.INSTANCE.PssmEffect.Camera.Position;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Left))
                    lightPosition.X += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Right))
                    lightPosition.X -= 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Up))
                    lightPosition.Y -= 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Down))
                    lightPosition.Y += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.RightShift))
                    lightPosition.Z += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.RightControl))
                    lightPosition.Z -= 1.0f;

                Game1.INSTANCE.PssmEffect.Camera.Position = lightPosition;

            }

            if (Game1.INSTANCE.Input.IsKeyDown(Keys.RightShift) && Game1.INSTANCE.Input.IsKeyDown(Keys.L))
            {


                // RightShift+L moves the directional light by 1 unit per frame. Left lowers X and
                // Up raises Y. LeftShift and LeftControl change Z, because RightShift is already
                // held for this mode.
                Vector3 lightPosition = Game1.INSTANCE.PssmEffect.DirectionalLight0.Position;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Left))
                    lightPosition.X -= 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Right))
                    lightPosition.X += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Up))
                    lightPosition.Y += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.Down))
                    lightPosition.Y -= 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift))
                    lightPosition.Z += 1.0f;

                if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftControl))
                    lightPosition.Z -= 1.0f;

                Game1.INSTANCE.PssmEffect.DirectionalLight0.Position = lightPosition;
            }

            // Reset ball.
            if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift) && Game1.INSTANCE.Input.IsKeyPressed(Keys.R))
            {
                // Only LeftShift+R resets. The key must be newly pressed, so holding R does not
                // reset every frame.
                this.Reset();
            }

            // Toggle grid.
            if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift) && Game1.INSTANCE.Input.IsKeyPressed(Keys.G))
            {
                wantGrid = !wantGrid;
            }

            if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift) && Game1.INSTANCE.Input.IsKeyPressed(Keys.E))
            {
                wantEnclosure = !wantEnclosure;
            }

            if (Game1.INSTANCE.Input.IsKeyDown(Keys.LeftShift) && Game1.INSTANCE.Input.IsKeyPressed(Keys.B))
            {
                // Flips the physics engine's bounding-box drawing flag.
                Game1.INSTANCE.Physics.DrawAABBs = !Game1.INSTANCE.Physics.DrawAABBs;
            }

            if (Game1.INSTANCE.Input.IsKeyPressed(Keys.F12))
            {
                // F12 switches between wireframe and solid fill. A new RasterizerState with
                // multisample antialiasing is created on each switch.
                if (Game1.INSTANCE.RasterizerState.FillMode == FillMode.WireFrame)
                    Game1.INSTANCE.RasterizerState = new RasterizerState { FillMode = FillMode.Solid, MultiSampleAntiAlias = true };
                else
                    Game1.INSTANCE.RasterizerState = new RasterizerState { FillMode = FillMode.WireFrame, MultiSampleAntiAlias = true };
            }

        }



        //
        // Note: z_holeNumber used for the current holeNumber
        //
        private Player GetNextPlayer(int z_holeNumber)
        {
            // Chooses who plays next on the current hole. The first pass finds the highest stroke
            // count among in-game players, including ones already COMPLETED. The second pass
            // returns the first unfinished player below that count, and the third returns the
            // first one equal to it. For example, if A completed in 5 and B and C have 3 and 4,
            // the maximum is 5 and B is chosen.
            int maxStrokeCount = 0;
            Player nextPlayer = null;

            // find max Player.StrokeCount (max stroke)
            foreach (Player player in Game1.INSTANCE.PlayerList)
            {
                if (!player.inGame)
                    continue;

                if (player.GolfHistoryList[currentHoleNumber].StrokeCount > maxStrokeCount)
                    maxStrokeCount = player.GolfHistoryList[currentHoleNumber].StrokeCount;
            }

            // get any player that has less.
            foreach (Player player in Game1.INSTANCE.PlayerList)
            {
                if (!player.inGame)
                    continue;

                if (player.PlayerState() == Player.State.COMPLETED)
                    continue;

                if (player.GolfHistoryList[currentHoleNumber].StrokeCount < maxStrokeCount)
                {
                    nextPlayer = player;
                    break;
                }
            }

            // get any player that has the same... to finish score.
            if (nextPlayer == null)
            {
                // Runs only when nobody trails the maximum, so when everyone unfinished is tied,
                // list order decides.
                foreach (Player player in Game1.INSTANCE.PlayerList)
                {
                    if (!player.inGame)
                        continue;

                    if (player.PlayerState() == Player.State.COMPLETED)
                        continue;

                    if (player.GolfHistoryList[currentHoleNumber].StrokeCount == maxStrokeCount)
                    {
                        nextPlayer = player;
                        break;
                    }
                }
            }


            // found one!
            if (nextPlayer != null)
                nextPlayer.GolfBall.DesiredGolfBallState = GolfBallState.READY;
            else
                nextPlayer = game.PlayerList[0];

            // Only a player found by the scans has its ball set to READY. The PlayerList[0]
            // fallback is returned with its ball state unchanged.
            return nextPlayer;
        }


        /// <summary>
        /// Advances the hole index. It then switches to the completed state, the trial-over screen
        /// or the between-holes screen. Players' GolfHole is not changed here.
        /// </summary>
        private void PlayNextHole()
        {
            currentHoleNumber++;
            if (currentHoleNumber >= Game1.INSTANCE.GolfHoleList.Count)
            {
                game.ChangeGameState(GameState_Complete.GetInstance(game));
            }
            else
            {
                // In trial mode, with TRIAL_ENDS_AT_HOLE of 3, finishing zero-based hole 2 makes
                // the index 3, so the trial-over screen is shown instead of the next hole.
                if (Guide.IsTrialMode && currentHoleNumber >= game.TRIAL_ENDS_AT_HOLE)
                {
                    game.ChangeGameState(GameState_TrialOver.GetInstance(game));
                    // Resets the trial-over menu selection after the switch, so it opens on its
                    // first item.
                    GameState_TrialOver.GetInstance(game).selectedItem = 0;
                }
                else
                {
                    game.ChangeGameState(GameState_BetweenHoles.GetInstance(game));
                }
                // On both the trial and between-holes paths, every ball is stopped and each avatar
                // model is refreshed. The completed path skips this.
                foreach (Player player in Game1.INSTANCE.PlayerList)
                {
                    GolfBall ball = player.GolfBall;
                    ball.Rotation = Vector3.Zero;
                    ball.Velocity = Vector3.Zero;
                    ball.RigidBody.ClearForces();

                    player.RefreshAvatarModel();
                }
            }

        }

        /// <summary>
        /// Puts every player, including those not in the game, on GolfHoleList[currentHoleNumber].
        /// PlayNextHole only advances the index, so players stay on the previous hole until this
        /// runs.
        /// </summary>
        public void ReallyPlayNextHole()
        {
            foreach (Player player in Game1.INSTANCE.PlayerList)
            {
                // "Reset" the player/glofball to start of hole.
                player.GolfHole = Game1.INSTANCE.GolfHoleList[currentHoleNumber];
            }
        }

        /// <summary>
        /// Returns true when no listed player is in the game, because the loop then never returns
        /// false.
        /// </summary>
        private bool isGolfHoleCompleted(int z_holeNumber)
        {

            foreach (Player player in Game1.INSTANCE.PlayerList)
            {
                if (!player.inGame)
                    continue;

                if (player.PlayerState(z_holeNumber) != Player.State.COMPLETED)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// The game counts as finished once the last hole is complete, whatever the state recorded
        /// for earlier holes.
        /// </summary>
        private bool isGolfGameCompleted()
        {
            int lastHoleNumber = Game1.INSTANCE.GolfHoleList.Count - 1;
            if (!isGolfHoleCompleted(lastHoleNumber))
                return false;

            return true;
        }

        /// <summary>
        /// Restarts from the first hole. Every ball is stopped and every player is put back on hole
        /// 0 with its sound flag cleared. The chase-camera delay restarts at 500 ms and the first
        /// player gets the turn. The game state itself is not changed.
        /// </summary>
        public void Reset()
        {
            currentHoleNumber = 0;

            foreach (Player player in Game1.INSTANCE.PlayerList)
            {
                GolfBall ball = player.GolfBall;
                ball.Rotation = Vector3.Zero;
                ball.Velocity = Vector3.Zero;
                ball.RigidBody.ClearForces();

                // "Reset" the player/glofball to start of hole.
                player.GolfHole = Game1.INSTANCE.GolfHoleList[0];
                player.soundPlayed = false;
            }
            chaseCameraDelay = 500;
            player = Game1.INSTANCE.PlayerList[0];

        }





        /// <summary>
        /// Any custom draw routines.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch object associated with the game.</param>
        /// <param name="gameTime">Snapshot of the game's timing values.</param>        
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            //
            // Render Shadow Map.
            //
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            // The split count is forced to 1 on every draw, so the shadow loop below runs exactly
            // once.
            Game1.INSTANCE.PssmEffect.SplitCount = 1;
            // The shadow pass covers a box from -200 to 200 on each axis.
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200.0f), new Vector3(200.0f)));
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; i++)
            {
                // Draws the same scene into shadow split i. It uses the effect's World and
                // DiffuseTexture parameters, just like the lit pass below.
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"],
                    Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndCreateShadow(i);
            }


            //
            // Render scene.
            //
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            // Clears colour to BgColour, depth to 1 and stencil to 0 before the lit scene is
            // drawn.
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
                Game1.INSTANCE.BgColour, 1.0f, 0);

            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"],
                Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            // The environment and light marker are drawn after the shadow effect has ended.
            Game1.INSTANCE.PssmEffect.EndPssm();

            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect,
                Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);


            //
            // Draw the directional light position
            //
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, 
                Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One*5, Vector3.Zero);

            //
            // Draw the reference grid.
            //
            if (wantGrid)
                grid.Draw();

            //
            // Render our custom... lol
            //
            if (player != null)
                player.customDrawAvatar();

            // The HUD appears only while the active ball is READY, that is, while waiting for a
            // shot.
            if (player != null && player.GolfBall != null && player.GolfBall.getGolfBallState() == GolfBallState.READY)
            {

                // Non-premultiplied blending is used here and for the semi-transparent white text.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                //draw HUD on the bottom screen
                spriteBatch.Draw(HUD, new Vector2(0, 360), Color.White);
                // The indicator's y position is 630 minus five times the force. A force of 10 puts
                // it at 580, so more force moves it up the screen.
                spriteBatch.Draw(indicator, new Vector2(914, (630) - player.Force * 5), Color.White);
                if (player != null)
                {
                    spriteBatch.Draw(player.AvatarPic, new Vector2(136, 80), Color.White);
                    // The hole number is stored zero-based, so 1 is added for display. The stroke
                    // line also adds 1 to show the stroke about to be played.
                    game.DrawString_WithOutline(game.scoreFont, "HOLE: " + (player.GolfHole.Number + 1).ToString(), new Vector2(207, 85), new Color(Color.White, (byte)210), 3);
                    game.DrawString_WithOutline(game.scoreFont, "PAR: " + player.GolfHole.ParCount.ToString(), new Vector2(207, 114), new Color(Color.White, (byte)210), 3);
                    game.DrawString_WithOutline(game.scoreFont, "STROKE: " + (player.StrokeCount() + 1).ToString(), new Vector2(207, 143), new Color(Color.White, (byte)210), 3);
                }
                spriteBatch.End();
            }
        }




        /// <summary>
        /// Debug Drawing
        /// </summary>        
        private void DrawDebug()
        {
            // Prints ball, shot and player values at the top-left of the title-safe area, then a
            // hole-by-player table and the active camera.
            SpriteBatch spriteBatch = Game1.INSTANCE.SpriteBatch;
            SpriteFont gameFont = Game1.INSTANCE.GameFont;
            Point point = Game1.INSTANCE.GraphicsDevice.Viewport.TitleSafeArea.Location;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            if (player != null)
            {
                spriteBatch.DrawString(gameFont, "GolfBall     POSITION: " + player.GolfBall.Position.ToString(), new Vector2(point.X + 5, point.Y + 45), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "GolfBall     VELOCITY: " + player.GolfBall.Velocity.ToString(), new Vector2(point.X + 5, point.Y + 65), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "GolfBall ACCELERATION: " + player.GolfBall.Acceleration.ToString(), new Vector2(point.X + 5, point.Y + 85), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "GolfBall     ROTATION: " + player.GolfBall.Rotation.ToString(), new Vector2(point.X + 5, point.Y + 105), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "GolfBall        STATE: " + player.GolfBall.getGolfBallState().ToString(), new Vector2(point.X + 5, point.Y + 125), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "GolfBall    STATE_DUR: " + player.GolfBall.GolfBallStateDuration().ToString(), new Vector2(point.X + 5, point.Y + 145), TEXT_COLOR);

                spriteBatch.DrawString(gameFont, "Apply           FORCE: " + player.Force.ToString(), new Vector2(point.X + 5, point.Y + 165), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "Apply       DIRECTION: " + player.Direction.ToString(), new Vector2(point.X + 5, point.Y + 185), TEXT_COLOR);

                
                spriteBatch.DrawString(gameFont, "PLAYER  Hole    STATE: " + player.PlayerState().ToString(), new Vector2(point.X + 5, point.Y + 205), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "PLAYER  Total  STROKE: " + player.GetTotalStrokeCount().ToString(), new Vector2(point.X + 5, point.Y + 225), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "PLAYER          SCORE: " + player.GetScore().ToString(), new Vector2(point.X + 5, point.Y + 245), TEXT_COLOR);
                spriteBatch.DrawString(gameFont, "PLAYER           HOLE: " + player.GolfHole.Number.ToString(), new Vector2(point.X + 5, point.Y + 265), TEXT_COLOR);

            }

            spriteBatch.DrawString(gameFont, "GAME             OVER: " + isGolfGameCompleted().ToString(), new Vector2(point.X + 5, point.Y + 305), TEXT_COLOR);


            spriteBatch.DrawString(gameFont, "H# P# State Par Strokes", new Vector2(point.X + 5, point.Y + 325), TEXT_COLOR);

            // The table starts at 345 and grows 20 per player per hole. With 2 holes and 2
            // players, rows fall at 345, 365, 385 and 405, and the camera lines at 425 and 445.
            int y = 345;
            for (int i = 0; i < Game1.INSTANCE.GolfHoleList.Count; i++)
            {
                int j = 0;
                foreach (Player player in Game1.INSTANCE.PlayerList)
                {
                    // Reads every player's history for every hole index, so each history list is
                    // indexed up to GolfHoleList.Count - 1.
                    GolfHistory history = player.GolfHistoryList[i];


                    String line = "" +
                        history.Number.ToString() + " " +
                        j.ToString() + " " +
                        history.PlayerState.ToString() + " " +
                        history.ParCount.ToString() + " " +
                        history.StrokeCount.ToString();
                    spriteBatch.DrawString(gameFont, line, new Vector2(point.X + 5, point.Y + y), TEXT_COLOR);

                    y += 20;
                    j++;
                }

            }



            spriteBatch.DrawString(gameFont, "CAMERA     NAME: " + Game1.INSTANCE.Viewpoint.ActiveCamera.Name.ToString(), new Vector2(point.X + 5, point.Y + y), TEXT_COLOR);
            y += 20;
            spriteBatch.DrawString(gameFont, "CAMERA POSITION: " + Game1.INSTANCE.Viewpoint.ActiveCamera.Position.ToString(), new Vector2(point.X + 5, point.Y + y), TEXT_COLOR);
            y += 20;

            spriteBatch.End();
        }



        /// <summary>
        /// This is a helper routine so that we can call the same method for multiple effects.
        /// </summary>
        /// <param name="z_effect">an effect technique (hopefully with a few passes) to use for rendering</param>
        /// <param name="z_effectWorld">the effect parameter to set the world matrix on</param>
        /// <param name="z_effectTexture">the effect parameter to set the texture on</param>        
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld,
            EffectParameter z_effectTexture)
        {

            // Draws with whichever effect and parameters customDraw passes in. It is called once
            // for the shadow pass and once for the lit pass.
            GolfHole hole = Game1.INSTANCE.GolfHoleList[currentHoleNumber];

            // BEGIN SPECIAL DRAWING! -------------------------------

            // First physics
            foreach (EntityPhysics entityPhysics in Game1.INSTANCE.EntityPhysicsList)
            {
                // Drawing selects any GolfCourse instead of the current hole and cup. It draws
                // ground, balls, course, boundary and out-of-play volumes, skipping dead entities.
                if (!entityPhysics.Alive)
                    continue;

                // Draw only what we want from the physics list.
                if (entityPhysics is Ground ||
                    entityPhysics is GolfBall ||
                    entityPhysics is GolfCourse ||
                    entityPhysics == Game1.INSTANCE.GolfCourse.GolfCourseBoundary ||
                    entityPhysics == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay
                    )
                {
                    // Draw the physics entity
                    entityPhysics.customDraw( z_effect,  z_effectWorld, z_effectTexture);
                }
            }


            // Next entities
            foreach (Entity entity in Game1.INSTANCE.EntityList)
            {
                // Players are excluded here, so only the active player is drawn, last. Other
                // players' models do not appear.
                if (!entity.Alive || entity is Player)
                {
                    continue;
                }
                entity.customDraw( z_effect,  z_effectWorld, z_effectTexture);
            }


            // END SPECIAL
            if (player != null)
                player.customDraw(z_effect, z_effectWorld, z_effectTexture);


           


        }
    }
}
