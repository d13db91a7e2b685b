using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// One edge of a box, given by the corners at its ends.
    /// </summary>
    public struct CollisionBoxEdge
    {
        public BoxCornerType CornerType0;
        public BoxCornerType CornerType1;

        public CollisionBoxEdge(BoxCornerType cornerType0, BoxCornerType cornerType1)
        {
            CornerType0 = cornerType0;
            CornerType1 = cornerType1;
        }
    }

    /// <summary>
    /// An oriented box centred on the shape's position. Corners are indexed by
    /// <see cref="BoxCornerType"/>: bit 2 is the right side (+X), bit 1 the bottom (-Y) and bit 0
    /// the back (+Z).
    /// </summary>
    public class CollisionBox : CollisionShape
    {
        /// <summary>
        /// The twelve edges, each joining two corners that differ in one bit.
        /// </summary>
        public static readonly CollisionBoxEdge[] Edges = CreateEdges();

        /// <summary>
        /// The half sizes along the box's own axes.
        /// </summary>
        public Vector3 Extents = Vector3.One;

        /// <summary>
        /// The corners in world space, rebuilt by CalculateInternals.
        /// </summary>
        public readonly Vector3[] Corners = new Vector3[8];

        internal override CollisionShapeType ShapeType
        {
            get { return CollisionShapeType.Box; }
        }

        private static CollisionBoxEdge[] CreateEdges()
        {
            CollisionBoxEdge[] edges = new CollisionBoxEdge[12];
            int count = 0;
            for (int corner = 0; corner < 8; corner++)
            {
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((corner & bit) == 0)
                        edges[count++] = new CollisionBoxEdge((BoxCornerType)corner, (BoxCornerType)(corner | bit));
                }
            }
            return edges;
        }

        /// <summary>
        /// Fills corners with the eight corners of the box described by position, orientation and
        /// extents.
        /// </summary>
        public static void GetBoxCorners(ref Vector3 position, ref Matrix orientation, ref Vector3 extents, Vector3[] corners)
        {
            for (int i = 0; i < 8; i++)
            {
                float x = (i & 4) != 0 ? extents.X : -extents.X;
                float y = (i & 2) != 0 ? -extents.Y : extents.Y;
                float z = (i & 1) != 0 ? extents.Z : -extents.Z;
                corners[i].X = position.X + x * orientation.M11 + y * orientation.M21 + z * orientation.M31;
                corners[i].Y = position.Y + x * orientation.M12 + y * orientation.M22 + z * orientation.M32;
                corners[i].Z = position.Z + x * orientation.M13 + y * orientation.M23 + z * orientation.M33;
            }
        }

        public override void CalculateInternals()
        {
            GetBoxCorners(ref this.Position, ref this.Orientation, ref this.Extents, this.Corners);
            this.AABB = BoundingBox.CreateFromPoints(this.Corners);
        }

        internal override void GetMassProperties(float density, out float mass, out Vector3 inertia)
        {
            // A solid box of sides 2x, 2y, 2z: m = 8xyz density, and Ixx = m/3 (y^2 + z^2).
            Vector3 e = this.Extents;
            mass = density * 8.0f * e.X * e.Y * e.Z;
            inertia = new Vector3(e.Y * e.Y + e.Z * e.Z, e.X * e.X + e.Z * e.Z, e.X * e.X + e.Y * e.Y) * (mass / 3.0f);
        }

        /// <summary>
        /// Finds where the segment from ray.Position to ray.Position + ray.Vector first meets the
        /// box. t is that point's fraction of the segment (0 when the segment starts inside) and
        /// normal the face it crosses, zero when it starts inside.
        /// </summary>
        public bool IntersectsWith(ref CollisionRay ray, out Vector3 point, out Vector3 normal, out float t)
        {
            point = Vector3.Zero;
            normal = Vector3.Zero;
            t = 0.0f;

            Vector3 offset = ray.Position - this.Position;
            float enter = 0.0f;
            float leave = 1.0f;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 direction;
                MatrixExtension.GetAxis(ref this.Orientation, (MatrixAxis)axis, out direction);
                float start = Vector3.Dot(offset, direction);
                float step = Vector3.Dot(ray.Vector, direction);
                float extent = this.Extents.GetComponent((VectorIndex)axis);

                if (Math.Abs(step) < 1e-9f)
                {
                    // Parallel to this pair of faces: it misses unless it runs between them.
                    if (Math.Abs(start) > extent)
                        return false;
                    continue;
                }

                float near = (-extent - start) / step;
                float far = (extent - start) / step;
                float side = -1.0f;
                if (near > far)
                {
                    float swap = near;
                    near = far;
                    far = swap;
                    side = 1.0f;
                }
                if (near > enter)
                {
                    enter = near;
                    normal = direction * side;
                }
                leave = Math.Min(leave, far);
                if (enter > leave)
                {
                    normal = Vector3.Zero;
                    return false;
                }
            }

            t = enter;
            ray.GetPointAt(t, out point);
            return true;
        }
    }
}
