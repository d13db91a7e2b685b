using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Contains information about a triangle.
    /// </summary>
    public struct CollisionTriangleEx
    {
        /// <summary>
        /// The first point.
        /// </summary>
        public Vector3 Vertex0;
        /// <summary>
        /// The second point.
        /// </summary>
        public Vector3 Vertex1;
        /// <summary>
        /// The third point.
        /// </summary>
        public Vector3 Vertex2;
    }
}
