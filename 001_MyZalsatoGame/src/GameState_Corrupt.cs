/*
 * Error screen that shows one full-screen picture and goes to the main menu state when any pad
 * presses A, B, X, Y or Start. It is created once and reused, like the other screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    public class GameState_Corrupt : GameState
    {
        private static GameState_Corrupt instance = null;
        public static GameState_Corrupt GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Corrupt(game);

            return instance;
        }

        private Texture2D bg;

        private GameState_Corrupt(Game1 game) : base(game) { }

        /// <summary>
        /// The picture is loaded here rather than in the constructor, so this must run before
        /// customDraw.
        /// </summary>
        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Corrupt");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // The buttons are checked as held, not as newly pressed, and base.customUpdate is not
            // called.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.A == ButtonState.Pressed || GamePad.GetState(i).Buttons.B == ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.X == ButtonState.Pressed || GamePad.GetState(i).Buttons.Y == ButtonState.Pressed
                    || GamePad.GetState(i).Buttons.Start == ButtonState.Pressed)
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }
            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            spriteBatch.End();
        }
    }
}
