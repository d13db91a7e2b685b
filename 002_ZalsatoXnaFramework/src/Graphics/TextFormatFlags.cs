using System;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Specifies formatting options for strings drawn using the <see cref="T:Zalsato.Xna.Framework.Graphics.Renderer"/>.
    /// </summary>
    [Flags]
    public enum TextFormatFlags
    {
        /// <summary>
        /// Specifies the default behaviour.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Specifies the top alignment.
        /// </summary>
        Top = 0,
        /// <summary>
        /// Specifies the left alignment.
        /// </summary>
        Left = 0,
        /// <summary>
        /// Specifies the horizontal alignment.
        /// </summary>
        HorizontalCenter = 0x1,
        /// <summary>
        /// Specifies the right alignment.
        /// </summary>
        Right = 0x2,
        /// <summary>
        /// Specifies the vertical alignment.
        /// </summary>
        VerticalCenter = 0x4,
        /// <summary>
        /// Specifies the bottom alignment.
        /// </summary>
        Bottom = 0x8,
        /// <summary>
        /// Specifies word breaks for formatting strings. 
        /// </summary>
        WordBreak = 0x10,
        /// <summary>
        /// Specifies the single line formatting of strings.
        /// </summary>
        SingleLine = 0x20,
        /// <summary>
        /// Specifies the expansion of tabs.
        /// </summary>
        ExpandTabs = 0x40,
        /// <summary>
        /// Specifies path ellipsis clipping for strings.
        /// </summary>
        PathEllipsis = 0x4000,
        /// <summary>
        /// Specifies end ellipsis clipping for strings.
        /// </summary>
        EndEllipsis = 0x8000,
        /// <summary>
        /// Specifies right-to-left reading order.
        /// </summary>
        RightToLeft = 0x20000,
        /// <summary>
        /// Specifies word ellipsis clipping for strings.
        /// </summary>
        WordEllipsis = 0x40000,
    }
}
