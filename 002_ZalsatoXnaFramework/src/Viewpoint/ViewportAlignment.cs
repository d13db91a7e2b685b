namespace Zalsato.Xna.Framework.Viewpoint
{
    /// <summary>
    /// Specifies the horizontal alignment of the viewport.
    /// </summary>
    public enum ViewportHorizontalAlignment
    {
        /// <summary>
        /// No horizontal alignment has been applied.
        /// </summary>
        None = 0,
        /// <summary>
        /// The viewport is aligned to the left.
        /// </summary>
        Left = 1,
        /// <summary>
        /// The viewport is aligned to the right.
        /// </summary>
        Right = 2,
        /// <summary>
        /// The viewport spans the full width.
        /// </summary>
        Full = 3,
    }

    /// <summary>
    /// Specifies the vertical alignment of the viewport.
    /// </summary>
    public enum ViewportVerticalAlignment
    {
        /// <summary>
        /// No vertical alignment has been applied.
        /// </summary>
        None = 0,
        /// <summary>
        /// The viewport is aligned to the top.
        /// </summary>
        Top = 1,
        /// <summary>
        /// The viewport is aligned to the bottom.
        /// </summary>
        Bottom = 2,
        /// <summary>
        /// The viewport spans the full height.
        /// </summary>
        Full = 3,
    }
}
