using System;

using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Provides methods and properties for implementing a class that processes its update asynchronously.
    /// </summary>
    public interface IAsyncUpdateable : IUpdateable
    {
        /// <summary>
        /// Gets a value indicating whether asynchronous update processing is enabled.
        /// </summary>
        bool AsyncEnabled
        {
            // When false, the component is updated the usual synchronous way.
            get;
        }

        /// <summary>
        /// Occurs when the value of the <see cref="P:Zalsato.Xna.Framework.IAsyncUpdateable.AsyncEnabled"/> property changes. 
        /// </summary>
        event EventHandler AsyncEnabledChanged;

        /// <summary>
        /// Called when asynchronous updating starts.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        void BeginUpdate(GameTime gameTime);

        /// <summary>
        /// Called once asynchronous updating has completed.
        /// </summary>
        void EndUpdate();
    }
}
