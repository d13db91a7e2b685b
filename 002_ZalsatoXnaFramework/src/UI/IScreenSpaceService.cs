using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Provides 2D screen-space management functionality.
    /// </summary>
    public interface IScreenSpaceService
    {
        /// <summary>
        /// Gets or sets the basis width.
        /// </summary>
        /// <value>The basis width.</value>
        float BasisWidth
        {
            // Width of the basis space; together with BasisHeight it defines the coordinates the
            // conversions and Scale map to and from.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the basis height.
        /// </summary>
        /// <value>The basis height.</value>
        float BasisHeight
        {
            // Height of the basis space; a change affects the results of all four conversions and
            // Scale.
            get;
            set;
        }

        /// <summary>
        /// Gets a value that scales items in positional pixel space to the correct coordinate in 
        /// basis space.
        /// </summary>
        Matrix Scale
        {
            // Maps positional pixel space into basis space.
            get;
        }

        /// <summary>
        /// Converts the given basis point to its screen-space representation.
        /// </summary>
        /// <param name="point">The basis point.</param>
        /// <param name="result">The screen-space point.</param>
        void PointToScreen(ref Point point, out Point result);
        
        /// <summary>
        /// Converts the given screen-space point to its basis-space representation.
        /// </summary>
        /// <param name="point">The screen-space point.</param>
        /// <param name="result">The basis point.</param>
        void ScreenToPoint(ref Point point, out Point result);

        /// <summary>
        /// Converts the given basis vector to its screen-space representation.
        /// </summary>
        /// <param name="point">The basis point.</param>
        /// <param name="result">The screen-space point.</param>
        void Vector2ToScreen(ref Vector2 point, out Vector2 result);

        /// <summary>
        /// Converts the given screen-space vector to its basis-space representation.
        /// </summary>
        /// <param name="point">The screen-space point.</param>
        /// <param name="result">The basis point.</param>
        void ScreenToVector2(ref Vector2 point, out Vector2 result);
    }
}
