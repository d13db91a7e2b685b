/*
 * Runs the lobby screen where up to four gamepads join or leave before a round. Each update
 * compares every pad's current state with the one saved last frame, so a button acts only on the
 * frame it goes down. A joins or opens sign-in, B or Back leaves or returns to the menu, and Start
 * launches play once anyone has joined. Joining or signing in arms a millisecond countdown that
 * reloads all four avatars when it runs out. Drawing renders the shadowed course scene without
 * players, then overlays a panel for each slot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyZalsatoGame
{
    public class GameState_PreGame : GameState
    {
        /// <summary>
        /// One shared instance: the game passed on later calls is ignored, so the countdown and the
        /// saved pad states carry over between visits to this screen.
        /// </summary>
        static GameState_PreGame instance = null;
        public static GameState_PreGame GetInstance(Game1 game)
        {
            if (instance == null) instance = new GameState_PreGame(game);
            return instance;
        }

        /// <summary>
        /// gpsN holds this frame's pad state and pgpsN the previous frame's; comparing them turns a
        /// held button into a single press.
        /// </summary>
        public GamePadState gps1;
        public GamePadState pgps1;

        public GamePadState gps2;
        public GamePadState pgps2;

        public GamePadState gps3;
        public GamePadState pgps3;

        public GamePadState gps4;
        public GamePadState pgps4;

        Texture2D ready;
        Texture2D notReady;
        Texture2D aToStart;
        Texture2D preGame;

        /// <summary>
        /// Milliseconds left before the avatars are reloaded; zero means no reload is pending.
        /// </summary>
        float avatarRefreshTimer = 0;

        /// <summary>
        /// Recounted on every update and read by customDraw to decide whether to show the start
        /// prompt.
        /// </summary>
        int playersInGame = 0;

        GameState_PreGame(Game1 game)
            : base(game)
        {
            ready = game.Content.Load<Texture2D>("Menus/ready");
            notReady = game.Content.Load<Texture2D>("Menus/aToJoin");
            aToStart = game.Content.Load<Texture2D>("Menus/readyToGo");
            preGame = game.Content.Load<Texture2D>("Menus/preGame");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // While the system guide is open nothing is read, so the countdown pauses and the
            // previous pad states keep the values they had before the guide opened.
            if (Guide.IsVisible) return;
            if (avatarRefreshTimer > 0)
            {
                // Example: a reload armed at 300, with frames of about 16 ms, reaches zero on the
                // 19th frame, and then all four slots reload their avatars once.
                avatarRefreshTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (avatarRefreshTimer <= 0)
                {
                    avatarRefreshTimer = 0;
                    game.PlayerList[0].RefreshAvatarModel();
                    game.PlayerList[1].RefreshAvatarModel();
                    game.PlayerList[2].RefreshAvatarModel();
                    game.PlayerList[3].RefreshAvatarModel();
                }
            }

            gps1 = GamePad.GetState(PlayerIndex.One);
            gps2 = GamePad.GetState(PlayerIndex.Two);
            gps3 = GamePad.GetState(PlayerIndex.Three);
            gps4 = GamePad.GetState(PlayerIndex.Four);

            // Counted before this frame's joins and leaves, so a Start pressed in the same frame
            // as the first A does not start the game.
            playersInGame = 0;
            foreach (Player p in game.PlayerList)
            {
                if (p != null && p.inGame) playersInGame++;
            }

            // Start on any pad counts, not only on a joined one.
            if (playersInGame > 0)
            {
                if (gps1.Buttons.Start == ButtonState.Pressed && pgps1.Buttons.Start != ButtonState.Pressed ||
                    gps2.Buttons.Start == ButtonState.Pressed && pgps2.Buttons.Start != ButtonState.Pressed ||
                    gps3.Buttons.Start == ButtonState.Pressed && pgps3.Buttons.Start != ButtonState.Pressed ||
                    gps4.Buttons.Start == ButtonState.Pressed && pgps4.Buttons.Start != ButtonState.Pressed
                    )
                {
                    // The rest of this update still runs on this object after the state change,
                    // including the joins, leaves and avatar updates below.
                    startNewGame();
                }
            }

            if (gps1.Buttons.A == ButtonState.Pressed && pgps1.Buttons.A != ButtonState.Pressed)
            {
                AddPlayer(PlayerIndex.One);
            }
            if (gps1.Buttons.B == ButtonState.Pressed && pgps1.Buttons.B != ButtonState.Pressed ||
                gps1.Buttons.Back == ButtonState.Pressed && pgps1.Buttons.Back != ButtonState.Pressed)
            {
                RemovePlayer(PlayerIndex.One);
            }

            if (gps2.Buttons.A == ButtonState.Pressed && pgps2.Buttons.A != ButtonState.Pressed)
            {
                AddPlayer(PlayerIndex.Two);
            }
            if (gps2.Buttons.B == ButtonState.Pressed && pgps2.Buttons.B != ButtonState.Pressed ||
                gps2.Buttons.Back == ButtonState.Pressed && pgps2.Buttons.Back != ButtonState.Pressed)
            {
                RemovePlayer(PlayerIndex.Two);
            }

            if (gps3.Buttons.A == ButtonState.Pressed && pgps3.Buttons.A != ButtonState.Pressed)
            {
                AddPlayer(PlayerIndex.Three);
            }
            if (gps3.Buttons.B == ButtonState.Pressed && pgps3.Buttons.B != ButtonState.Pressed ||
                gps3.Buttons.Back == ButtonState.Pressed && pgps3.Buttons.Back != ButtonState.Pressed)
            {
                RemovePlayer(PlayerIndex.Three);
            }

            if (gps4.Buttons.A == ButtonState.Pressed && pgps4.Buttons.A != ButtonState.Pressed)
            {
                AddPlayer(PlayerIndex.Four);
            }
            if (gps4.Buttons.B == ButtonState.Pressed && pgps4.Buttons.B != ButtonState.Pressed ||
                gps4.Buttons.Back == ButtonState.Pressed && pgps4.Buttons.Back != ButtonState.Pressed)
            {
                RemovePlayer(PlayerIndex.Four);
            }


            // Saved only after every check above. Copying earlier would make each current state
            // equal the previous one, and no press would ever be seen.
            pgps1 = gps1;
            pgps2 = gps2;
            pgps3 = gps3;
            pgps4 = gps4;

            foreach (Player p in game.PlayerList)
            {
                if (p == null) continue;
                if (!p.inGame) continue;
                p.updateAvatarStuff(gameTime);
            }

            base.customUpdate(gameTime);
        }

        /// <summary>
        /// Plays the confirm sound on every A press. A first press marks the slot as joined and
        /// schedules an avatar reload in 300 ms; a press from a slot that has already joined opens
        /// sign-in instead.
        /// </summary>
        private void AddPlayer(PlayerIndex pIndex)
        {
            game.playSound("menu_OK");
            if (pIndex == PlayerIndex.One)
            {
                if (!game.PlayerList[0].inGame)
                {
                    game.PlayerList[0].inGame = true;
                    avatarRefreshTimer = 300;
                }
                else
                {
                    SignIn();
                }
            }
            else if (pIndex == PlayerIndex.Two)
            {
                if (!game.PlayerList[1].inGame)
                {
                    game.PlayerList[1].inGame = true;
                    avatarRefreshTimer = 300;
                }
                else
                {
                    SignIn();
                }
            }
            else if (pIndex == PlayerIndex.Three)
            {
                if (!game.PlayerList[2].inGame)
                {
                    game.PlayerList[2].inGame = true;
                    avatarRefreshTimer = 300;
                }
                else
                {
                    SignIn();
                }
            }
            else if (pIndex == PlayerIndex.Four)
            {
                if (!game.PlayerList[3].inGame)
                {
                    game.PlayerList[3].inGame = true;
                    avatarRefreshTimer = 300;
                }
                else
                {
                    SignIn();
                }
            }
        }
        /// <summary>
        /// Uses the longer 500 ms delay. Because update returns early while the guide is shown, the
        /// countdown only starts once the sign-in panes close, so the avatars reload after any new
        /// sign-in. It shows four panes and does not limit them to online profiles.
        /// </summary>
        private void SignIn()
        {
            avatarRefreshTimer = 500;
            Guide.ShowSignIn(4, false);
        }
        /// <summary>
        /// Plays the back sound on every press. A joined slot leaves; a slot that had not joined
        /// sends the whole screen back to the menu, even if other players are still joined.
        /// </summary>
        private void RemovePlayer(PlayerIndex pIndex)
        {
            game.playSound("menu_BACK");
            if (pIndex == PlayerIndex.One)
            {
                if (game.PlayerList[0].inGame) game.PlayerList[0].inGame = false;
                else
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }
            }
            else if (pIndex == PlayerIndex.Two)
            {
                if (game.PlayerList[1].inGame) game.PlayerList[1].inGame = false;
                else
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }
            }
            else if (pIndex == PlayerIndex.Three)
            {
                if (game.PlayerList[2].inGame) game.PlayerList[2].inGame = false;
                else
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }
            }
            else if (pIndex == PlayerIndex.Four)
            {

                if (game.PlayerList[3].inGame) game.PlayerList[3].inGame = false;
                else
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }
            }
        }
        /// <summary>
        /// Every slot in the list, joined or not, gets its avatar reloaded and its history started
        /// over. The playing state is reset before the switch because GetInstance returns the same
        /// object each round.
        /// </summary>
        private void startNewGame()
        {
            foreach (Player p in game.PlayerList)
            {
                p.RefreshAvatarModel();
                p.initHistory();
            }

            GameState_Playing.GetInstance(game).Reset();
            game.ChangeGameState(GameState_Playing.GetInstance(game));
            game.setMusic("m_birds");
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // One split covers a cube from -200 to 200 on each axis, so the loop below renders the
            // shadow map once.
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            Game1.INSTANCE.PssmEffect.SplitCount = 1;
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200), new Vector3(200)));
            for (int i = 0; i < Game1.INSTANCE.PssmEffect.SplitCount; i++)
            {
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(i);
                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
                Game1.INSTANCE.PssmEffect.EndCreateShadow(i);
            }

            // The lit pass draws the same entity set over a cleared target and depth buffer with
            // the shadow map applied, so every drawn caster matches a shadow.
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Game1.INSTANCE.BgColour, 1.0f, 0);
            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            Game1.INSTANCE.PssmEffect.EndPssm();

            // Runs after the shadow effect has ended, so the environment and the model at the
            // directional light's position are drawn over the shadowed scene.
            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);
            Game1.INSTANCE.DrawModel(
                Game1.INSTANCE.LightModel,
                Game1.INSTANCE.LightTexture,
                                                            Game1.INSTANCE.PssmEffect.DirectionalLight0.Position,
                                                            Vector3.One * 5,
                                                            Vector3.Zero
            );

            // Game1.Draw puts the 3D render states back before the next frame's scene pass. Every
            // sprite has the same depth, so they are drawn in the order given.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Drawn three times at the origin. With alpha blending the draws stack, so a texel
            // with alpha 0.5 ends up 0.875 opaque (1 − 0.5³), while fully opaque texels look the
            // same as after one draw.
            spriteBatch.Draw(preGame, Vector2.Zero, Color.White);

            spriteBatch.Draw(preGame, Vector2.Zero, Color.White);
            spriteBatch.Draw(preGame, Vector2.Zero, Color.White);

            // Slots form a 2×2 grid: pads one and two sit on the top row, and pads three and four
            // on a row 250 pixels lower. A joined slot shows the ready panel and its avatar
            // picture, and an empty one shows the join prompt.
            if (game.PlayerList[0].inGame)
            {
                spriteBatch.Draw(ready, new Vector2(233, 174), Color.White);
                spriteBatch.Draw(game.PlayerList[0].AvatarPic, new Vector2(369, 226), Color.White);
            }
            else spriteBatch.Draw(notReady, new Vector2(283, 232), Color.White);

            if (game.PlayerList[1].inGame)
            {
                spriteBatch.Draw(ready, new Vector2(708, 174), Color.White);
                spriteBatch.Draw(game.PlayerList[1].AvatarPic, new Vector2(854, 226), Color.White);
            }
            else spriteBatch.Draw(notReady, new Vector2(758, 232), Color.White);

            if (game.PlayerList[2].inGame)
            {
                spriteBatch.Draw(ready, new Vector2(233, 424), Color.White);
                spriteBatch.Draw(game.PlayerList[2].AvatarPic, new Vector2(369, 476), Color.White);
            }
            else spriteBatch.Draw(notReady, new Vector2(283, 482), Color.White);

            if (game.PlayerList[3].inGame)
            {
                spriteBatch.Draw(ready, new Vector2(708, 424), Color.White);
                spriteBatch.Draw(game.PlayerList[3].AvatarPic, new Vector2(854, 476), Color.White);
            }
            else spriteBatch.Draw(notReady, new Vector2(758, 482), Color.White);

            // Uses the count from the latest update, the same condition that lets Start begin a
            // game.
            if (playersInGame > 0) spriteBatch.Draw(aToStart, new Vector2(128, 363), Color.White);

            spriteBatch.End();
        }


        /// <summary>
        /// Shared by the shadow-map pass and the lit pass. Players are skipped in both loops, so no
        /// avatars or their shadows appear behind the lobby panels.
        /// </summary>
        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture)
        {
            //Draw physics separately!
            foreach (EntityPhysics ep in Game1.INSTANCE.EntityPhysicsList)
            {
                // From the physics list, only living ground, ball and course entities and the
                // course's boundary and out-of-play objects are drawn.
                if (ep.Alive && ((ep is Ground) || (ep is GolfBall) || (ep is GolfCourse) || ep == Game1.INSTANCE.GolfCourse.GolfCourseBoundary || ep == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
                {
                    ep.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }

            //Draw all other entities!
            foreach (Entity e in Game1.INSTANCE.EntityList)
            {
                if (!e.Alive) continue;
                if (e is Player) continue;
                e.customDraw(z_effect, z_effectWorld, z_effectTexture);
            }
        }
    }
}
