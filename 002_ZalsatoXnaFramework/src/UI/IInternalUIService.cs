using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.UI
{
    internal interface IInternalUIService : IUIService
    {
        /// <summary>
        /// Gets the sprite batch.
        /// </summary>
        /// <value>The sprite batch.</value>
        SpriteBatch SpriteBatch
        {
            // Shared batch for drawing the interface; internal, so controls in this assembly draw
            // through it.
            get;
        }
    }
}
