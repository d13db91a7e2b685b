#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Graphics;

#endregion

namespace MyZalsatoGame {        
    //Pause menu state - inheriting from GameState
    public class GameState_Paused : GameState {
        //Singleton instance
        private static GameState_Paused instance;
        private Texture2D paused;
        private Texture2D selector;

        //A static method to get a reference to the pause state object.
        public static GameState_Paused GetInstance(Game1 game) {
            //If the state object is null, then initialize a new one.
            if (instance == null)
                instance = new GameState_Paused(game);

            //Return a reference to the state object.
            return instance;
        }

        /// <summary>
        /// 0 means Resume and 1 means quit to the main menu; the value is kept between visits
        /// because the instance is shared.
        /// </summary>
        public int selectedItem = 0; 
        /// <summary>
        /// Each pad's state from the last frame, so Start acts only when it is first pressed. The
        /// player who pauses stores here the pad state of the press that opened this screen.
        /// </summary>
        public GamePadState[] pgps = new GamePadState[4];
        
        //Private constructor. Pass the required gameState in.
        private GameState_Paused(Game1 game) : base(game) { }

        // Loads the graphics content.
        public override void customLoadContent() {
            paused = game.Content.Load<Texture2D>("Menus/paused");
            selector = game.Content.Load<Texture2D>("Menus/selector"); 
        }//LoadContent

        // Allows the game logic to update itself.
        public override void customUpdate(GameTime gameTime) {
            // Every one of the four pads is polled, so any player can control the pause menu.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; ++index) {
                // Start is checked against the last frame, so the press that paused the game does
                // not resume it while it is held.
                if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed && pgps[(int)index].Buttons.Start != ButtonState.Pressed) {
                    game.ChangeGameState(GameState_Playing.GetInstance(game));
                    game.playSound("menu_BACK");
                }

                if (GamePad.GetState(index).ThumbSticks.Left.Y <= -0.25f || GamePad.GetState(index).DPad.Down == ButtonState.Pressed) {
                    // There is no previous-frame check, so a held stick moves the selection each
                    // frame until it is clamped.
                    selectedItem++;
                }

                if (GamePad.GetState(index).ThumbSticks.Left.Y >= 0.25f || GamePad.GetState(index).DPad.Up == ButtonState.Pressed) {
                    selectedItem--;
                }

                //Keep the menu index within range.
                if (selectedItem < 0)
                    selectedItem = 0;
                else if (selectedItem > 1)
                    selectedItem = 1;

                // With A pressed, the selection is acted on for every pad still left in the loop
                // this frame.
                if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed) {
                    if (selectedItem == 0)
                        game.ChangeGameState(GameState_Playing.GetInstance(game));
                    else {
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        // Music is changed only on the quit path; resuming keeps the current
                        // track.
                        game.setMusic("m_music");
                    }

                    game.playSound("menu_OK");

                }
                pgps[(int)index] = GamePad.GetState(index);
            }
        
        }//Update

        // This is called when the game should draw itself.
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime) {

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            // The full 1280x720 area is filled black before the pause image is drawn over it.
            spriteBatch.Draw(game.EmptyTexture, new Rectangle(0, 0, 1280, 720), Color.Black);

            spriteBatch.Draw(paused, Vector2.Zero, Color.White);
            // Rows are 57 pixels apart: item 0 is at y=411 and item 1 is at y=468.
            spriteBatch.Draw(selector, new Vector2(353, 411 + 57 * selectedItem), Color.White);
            spriteBatch.End();
        }//customDraw
    }//GameState_Paused
}//Namespace
