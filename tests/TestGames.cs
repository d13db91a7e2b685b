using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tests
{
    /// <summary>
    /// Games and input for tests: MonoGame's own keyboard list is set, as the window's key
    /// events would set it.
    /// </summary>
    public static class TestGames
    {
        /// <summary>
        /// A game with its graphics device created, not yet run.
        /// </summary>
        public static Game WithDevice()
        {
            Game game = new Game();
            ((IGraphicsDeviceManager)new GraphicsDeviceManager(game)).CreateDevice();
            return game;
        }

        /// <summary>
        /// Each game's window hands MonoGame a new list, so it is looked up every time.
        /// </summary>
        public static void Hold(params Keys[] held)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Clear();
            keys.AddRange(held);
        }

        public static GameTime Frame(double seconds)
        {
            return new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(seconds));
        }
    }
}
