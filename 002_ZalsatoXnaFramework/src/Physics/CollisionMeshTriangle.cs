using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// One triangle of a collision mesh, in the mesh's own space. The points p on its plane have
    /// Normal·p + distance = 0; the normal points out of the surface.
    /// </summary>
    public class CollisionMeshTriangle
    {
        public Vector3 Normal;

        internal float distance;
        internal Vector3 vertex0;
        internal Vector3 vertex1;
        internal Vector3 vertex2;
        internal BoundingBox bounds;

        /// <summary>
        /// The vertices in order; the normal follows the right hand from the first to the third.
        /// </summary>
        public CollisionMeshTriangle(Vector3 vertex0, Vector3 vertex1, Vector3 vertex2)
        {
            this.vertex0 = vertex0;
            this.vertex1 = vertex1;
            this.vertex2 = vertex2;
            this.Normal = Vector3.Cross(vertex1 - vertex0, vertex2 - vertex0);
            this.Normal.SafeNormalize();
            this.distance = -Vector3.Dot(this.Normal, vertex0);
            this.bounds = BoundingBox.CreateFromPoints(new[] { vertex0, vertex1, vertex2 });
        }

        /// <summary>
        /// Finds the point of the triangle nearest to point.
        /// </summary>
        public void GetClosestPoint(ref Vector3 point, out Vector3 closest)
        {
            // By the regions of the triangle's plane: a vertex, an edge, or the face itself.
            Vector3 ab = this.vertex1 - this.vertex0;
            Vector3 ac = this.vertex2 - this.vertex0;
            Vector3 ap = point - this.vertex0;
            float d1 = Vector3.Dot(ab, ap);
            float d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0.0f && d2 <= 0.0f)
            {
                closest = this.vertex0;
                return;
            }

            Vector3 bp = point - this.vertex1;
            float d3 = Vector3.Dot(ab, bp);
            float d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0.0f && d4 <= d3)
            {
                closest = this.vertex1;
                return;
            }

            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0.0f && d1 >= 0.0f && d3 <= 0.0f)
            {
                closest = this.vertex0 + ab * (d1 / (d1 - d3));
                return;
            }

            Vector3 cp = point - this.vertex2;
            float d5 = Vector3.Dot(ab, cp);
            float d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0.0f && d5 <= d6)
            {
                closest = this.vertex2;
                return;
            }

            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0.0f && d2 >= 0.0f && d6 <= 0.0f)
            {
                closest = this.vertex0 + ac * (d2 / (d2 - d6));
                return;
            }

            float va = d3 * d6 - d5 * d4;
            if (va <= 0.0f && d4 - d3 >= 0.0f && d5 - d6 >= 0.0f)
            {
                closest = this.vertex1 + (this.vertex2 - this.vertex1) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
                return;
            }

            float denominator = 1.0f / (va + vb + vc);
            closest = this.vertex0 + ab * (vb * denominator) + ac * (vc * denominator);
        }

        /// <summary>
        /// Finds where the segment from ray.Position to ray.Position + ray.Vector crosses the
        /// triangle, from either side. t is that point's fraction of the segment.
        /// </summary>
        public bool IntersectsWith(ref CollisionRay ray, out Vector3 point, out float t)
        {
            point = Vector3.Zero;
            t = 0.0f;

            Vector3 edge0 = this.vertex1 - this.vertex0;
            Vector3 edge1 = this.vertex2 - this.vertex0;
            Vector3 p = Vector3.Cross(ray.Vector, edge1);
            float determinant = Vector3.Dot(edge0, p);
            if (Math.Abs(determinant) < 1e-9f)
                return false;

            float inverse = 1.0f / determinant;
            Vector3 offset = ray.Position - this.vertex0;
            float u = Vector3.Dot(offset, p) * inverse;
            if (u < 0.0f || u > 1.0f)
                return false;

            Vector3 q = Vector3.Cross(offset, edge0);
            float v = Vector3.Dot(ray.Vector, q) * inverse;
            if (v < 0.0f || u + v > 1.0f)
                return false;

            float along = Vector3.Dot(edge1, q) * inverse;
            if (along < 0.0f || along > 1.0f)
                return false;

            t = along;
            ray.GetPointAt(t, out point);
            return true;
        }
    }
}
