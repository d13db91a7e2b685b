using System;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Represents a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/> event handler.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroupEventArgs"/> 
    /// instance containing the event data.
    /// </param>
    public delegate void CollisionGroupEventHandler(object sender, CollisionGroupEventArgs e);

    /// <summary>
    /// Specifies options for a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/>.
    /// </summary>
    [Flags]
    public enum CollisionGroupFlags
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Used to prevent collision response on a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/>.
        /// </summary>
        Sensor = 1,
    }
}
