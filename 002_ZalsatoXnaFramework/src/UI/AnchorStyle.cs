using System;

namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Specifies the edges of the container to which a control is bound and determines how a 
    /// control is resized with its parent.
    /// </summary>
    [Flags]
    public enum AnchorStyle
    {
        /// <summary>
        /// The control is not anchored to any edges of its container.
        /// </summary>
        None = 0,
        /// <summary>
        /// The control is anchored to the top edge of its container.
        /// </summary>
        Top = 0x01,
        /// <summary>
        /// The control is anchored to the bottom edge of its container.
        /// </summary>
        Bottom = 0x02,
        /// <summary>
        /// The control is anchored to the left edge of its container.
        /// </summary>
        Left = 0x04,
        /// <summary>
        /// The control is anchored to the right edge of its container.
        /// </summary>
        Right = 0x08,
    }
}
