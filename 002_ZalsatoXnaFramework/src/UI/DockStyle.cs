namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Specifies the edge of the parent container to which a control is bound and determines 
    /// how a control is resized with its parent.
    /// </summary>
    /// <remarks>
    /// Only one side can be chosen at a time, with the exception of the 
    /// <see cref="F:Zalsato.Xna.Framework.UI.DockStyle.Fill"/> value. 
    /// </remarks>
    public enum DockStyle
    {
        /// <summary>
        /// The control is not docked.
        /// </summary>
        None = 0,
        /// <summary>
        /// The control's top edge is docked to the top of its parent container.
        /// </summary>
        Top = 1,
        /// <summary>
        /// The control's bottom edge is docked to the bottom of its parent container.
        /// </summary>
        Bottom = 2,
        /// <summary>
        /// The control's left edge is docked to the left edge of its parent container.
        /// </summary>
        Left = 3,
        /// <summary>
        /// The control's right edge is docked to the right edge of its parent container.
        /// </summary>
        Right = 4,
        /// <summary>
        /// All the control's edges are docked to the all edges of its parent container and 
        /// sized appropriately.
        /// </summary>
        Fill = 5,
    }
}
