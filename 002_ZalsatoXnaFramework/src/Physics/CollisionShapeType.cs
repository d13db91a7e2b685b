namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Specifies the shape of an object.
    /// </summary>
    enum CollisionShapeType
    {
        /// <summary>
        /// No shape.
        /// </summary>
        None = 0,
        /// <summary>
        /// A plane.
        /// </summary>
        Plane = 0x01,
        /// <summary>
        /// A sphere.
        /// </summary>
        Sphere = 0x02,
        /// <summary>
        /// A box.
        /// </summary>
        Box = 0x04,
        /// <summary>
        /// A mesh.
        /// </summary>
        Mesh = 0x08,
        /// <summary>
        /// A wall.
        /// </summary>
        Wall = 0x10,
        /// <summary>
        /// A triangle.
        /// </summary>
        Triangle = 0x20,
    }
}
