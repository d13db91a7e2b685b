/*
 * Base for screen states: it keeps the owning game and offers empty load, update and draw hooks
 * for subclasses to override, and the constructor runs the load hook.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    public class GameState
    {
        protected Game1 game;
        public GameState(Game1 game)
        {
            this.game = game;
            customLoadContent();
        }
        public virtual void customLoadContent()
        {

        }
        public virtual void customUpdate(GameTime gameTime)
        {

        }
        public virtual void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {

        }
    }
}
