using System;

namespace Zalsato.Xna.Framework.Input
{
    /// <summary>
    /// Specifies the mouse buttons that were pressed.
    /// </summary>
    [Flags]
    public enum MouseButtons
    {
        /// <summary>
        /// No mouse button was pressed.
        /// </summary>
        None = 0,
        /// <summary>
        /// The left mouse button was pressed.
        /// </summary>
        Left = 0x1,
        /// <summary>
        /// The right mouse button was pressed.
        /// </summary>
        Right = 0x2,
        /// <summary>
        /// The middle mouse button was pressed.
        /// </summary>
        Middle = 0x4,
    }
}
