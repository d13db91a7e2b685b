/*
 * High-score screen: it draws the same shadowed 3D scene as the between-holes screen, under a
 * high-scores overlay and the game's score table. Player pictures are cached by name in a
 * dictionary. The default pictures, saved images of the top four entries and the current players'
 * avatars are all added through one helper that keeps the first picture stored for a name. A newly
 * pressed A, B or Start on any pad returns to the menu with item 1 selected.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    public class GameState_HiScores : GameState
    {
        private static GameState_HiScores instance = null;
        public static GameState_HiScores GetInstance(Game1 game)
        {
            if(instance == null)
                instance = new GameState_HiScores(game);

            return instance;
        }

        private Texture2D hiScores;
        /// <summary>
        /// Each pad's state from the last frame, so a button acts only when it is first pressed.
        /// The screen that opens this one stores here the pad state of the press that opened it.
        /// </summary>
        public GamePadState[] pgps = new GamePadState[4];
        
        /// <summary>
        /// Name-to-picture cache: duplicate keys are ignored, so the first picture added for a name
        /// stays, and lookups of unknown names return null.
        /// </summary>
        private Dictionary<string, Texture2D> hiScoresPictures = new Dictionary<string, Texture2D>();
        public void AddPictureTo_hiScoresPictures(string key, Texture2D texture)
        {
            if (!hiScoresPictures.ContainsKey(key)) hiScoresPictures.Add(key, texture);
        }
        public Texture2D getTextureFrom_hiScoresPictures(string key)
        {
            if (hiScoresPictures.ContainsKey(key))
                return hiScoresPictures[key];
            else return null;
        }
    
        private GameState_HiScores(Game1 game) : base(game) { }

        public override void customLoadContent()
        {
            hiScores = game.Content.Load<Texture2D>("Menus/highScores");
        }
        /// <summary>
        /// Adds the four default pictures under Player1 to Player4. Then, for board places 0 to 3,
        /// it tries to load a saved image named after the player of each entry's first history
        /// item, skipping a null result. It needs at least four high-score entries, each with at
        /// least one history item.
        /// </summary>
        public void PopulateHighScores()
        {
            AddPictureTo_hiScoresPictures("Player1", game.un1);
            AddPictureTo_hiScoresPictures("Player2", game.un2);
            AddPictureTo_hiScoresPictures("Player3", game.un3);
            AddPictureTo_hiScoresPictures("Player4", game.un4);

            Texture2D next;
            for (int placeOnBoard = 0; placeOnBoard < 4; placeOnBoard++)
            {
                next = Util.LoadImage(game.HighScores[placeOnBoard].GolfHistoryList[0].PlayerName);
                if (next != null)
                    AddPictureTo_hiScoresPictures(game.HighScores[placeOnBoard].GolfHistoryList[0].PlayerName, next);
            }

            
        }

        /// <summary>
        /// Players not in the game are skipped. Each other player's avatar is written out under
        /// their name and cached, but a picture already cached under that name is kept.
        /// </summary>
        public void SaveHighScorePictures()
        {
            foreach (Player p in game.PlayerList)
            {
                if (p != null && !p.inGame) continue;

                Util.SaveImage(p.AvatarPic, p.PlayerName);
                AddPictureTo_hiScoresPictures(p.PlayerName, p.AvatarPic);
            }
        }

        public override void customUpdate(GameTime gameTime)
        {
            // Set every frame, so the look-at camera is on while this screen shows.
            Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;

            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // A button counts only if it is pressed now and was not pressed in the stored
                // previous state; PlayerIndex One to Four casts to 0 to 3 to index pgps.
                if (GamePad.GetState(i).Buttons.A == ButtonState.Pressed && pgps[(int)i].Buttons.A != ButtonState.Pressed
                 || GamePad.GetState(i).Buttons.B == ButtonState.Pressed && pgps[(int)i].Buttons.B != ButtonState.Pressed
                 || GamePad.GetState(i).Buttons.Start == ButtonState.Pressed && pgps[(int)i].Buttons.Start != ButtonState.Pressed)
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                    // Set after the switch, so the menu opens with item 1 selected.
                    GameState_Menu.GetInstance(game).itemSelected = 1;
                    game.playSound("menu_BACK");
                }
                // Stored for every pad after the check, including in the frame when the screen
                // switches away.
                pgps[(int)i] = GamePad.GetState(i);
            }
            
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Same shadow setup as the between-holes screen: one split over a cube from -200 to
            // 200, with the scene drawn once for the shadow split and once with shadows after
            // clearing.
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            Game1.INSTANCE.PssmEffect.SplitCount = 1;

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

            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5.0f, Vector3.Zero);

            // Game1.Draw restores the 3D device state after the 2D overlay.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            // The overlay is drawn at the top-left corner, and the high-score table is drawn over
            // it in the same batch.
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            spriteBatch.Draw(hiScores, Vector2.Zero, Color.White);
            game.DrawHighScores(spriteBatch);

            spriteBatch.End();
        }
        /// <summary>
        /// Same entity choice as the between-holes screen: live physics entities that are ground,
        /// balls, courses, the boundary or the out-of-play area, plus live plain entities other
        /// than players.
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
