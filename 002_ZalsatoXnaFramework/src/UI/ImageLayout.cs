namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Specifies the type of layout an image will apply.
    /// </summary>
    public enum ImageLayout
    {
        /// <summary>
        /// No layout.
        /// </summary>
        None = 0,
        /// <summary>
        /// Tile layout.
        /// </summary>
        Tile = 1,
        /// <summary>
        /// Center layout.
        /// </summary>
        Center = 2,
        /// <summary>
        /// Stretch layout.
        /// </summary>
        Stretch = 3,
        /// <summary>
        /// Zoom layout.
        /// </summary>
        Zoom = 4,
    }
}
