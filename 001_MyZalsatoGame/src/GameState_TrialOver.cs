#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace MyZalsatoGame {
    //Shown when a trial round has used up its holes - inheriting from GameState
    public class GameState_TrialOver : GameState {
        //Singleton instance
        private static GameState_TrialOver instance;
        private Texture2D trialOver;
        private Texture2D selector;
        private Texture2D guest;

        /// <summary>
        /// Counts down the guest-account image after a purchase cannot start, as on the menu.
        /// </summary>
        private int guestAlpha = 0;

        //A static method to get a reference to the trial-over state object.
        public static GameState_TrialOver GetInstance(Game1 game) {
            if (instance == null)
                instance = new GameState_TrialOver(game);

            return instance;
        }

        /// <summary>
        /// 0 means buy the game and 1 means quit to the main menu.
        /// </summary>
        public int selectedItem = 0;

        private GameState_TrialOver(Game1 game) : base(game) { }

        // Loads the graphics content.
        public override void customLoadContent() {
            trialOver = game.Content.Load<Texture2D>("Menus/trialOver");
            selector = game.Content.Load<Texture2D>("Menus/selector");
            guest = game.Content.Load<Texture2D>("Menus/guestAccounts");
        }//LoadContent

        // Allows the game logic to update itself.
        public override void customUpdate(GameTime gameTime) {
            if (guestAlpha > 0) guestAlpha -= 4;
            if (guestAlpha < 0) guestAlpha = 0;

            // Once the game is bought the round goes on where it stopped, with the next hole.
            if (!Guide.IsTrialMode) {
                game.ChangeGameState(GameState_BetweenHoles.GetInstance(game));
                return;
            }

            // As on the pause menu, every pad is polled and a held stick moves the selection
            // every frame.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; ++index) {
                if (GamePad.GetState(index).ThumbSticks.Left.Y <= -0.25f || GamePad.GetState(index).DPad.Down == ButtonState.Pressed)
                    selectedItem++;

                if (GamePad.GetState(index).ThumbSticks.Left.Y >= 0.25f || GamePad.GetState(index).DPad.Up == ButtonState.Pressed)
                    selectedItem--;

                if (selectedItem < 0)
                    selectedItem = 0;
                else if (selectedItem > 1)
                    selectedItem = 1;

                if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed) {
                    if (selectedItem == 0) {
                        // The marketplace opens for the pressing player; the purchase ends the
                        // trial later, on its own.
                        if (!game.PurchaseGame(index))
                            guestAlpha = 1000;
                    }
                    else {
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        game.setMusic("m_music");
                    }

                    game.playSound("menu_OK");
                }
            }
        }//Update

        // This is called when the game should draw itself.
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime) {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            spriteBatch.Draw(game.EmptyTexture, new Rectangle(0, 0, 1280, 720), Color.Black);

            spriteBatch.Draw(trialOver, Vector2.Zero, Color.White);
            // Rows are 57 pixels apart, as on the pause menu.
            spriteBatch.Draw(selector, new Vector2(353, 411 + 57 * selectedItem), Color.White);

            if (guestAlpha > 255)
                spriteBatch.Draw(guest, Vector2.Zero, new Color(Color.White, 255));
            else
                spriteBatch.Draw(guest, Vector2.Zero, new Color(Color.White, (byte)guestAlpha));
            spriteBatch.End();
        }//customDraw
    }//GameState_TrialOver
}//Namespace
