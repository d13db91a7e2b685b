using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// A fixed triangle mesh placed by its group's position and orientation. It has no volume, so
    /// it is meant for static groups: course pieces, walls and floors.
    /// </summary>
    public class CollisionMesh : CollisionShape
    {
        /// <summary>
        /// Mesh space to world space, for row vectors.
        /// </summary>
        internal Matrix transform = Matrix.Identity;

        /// <summary>
        /// World space to mesh space.
        /// </summary>
        internal Matrix inverseTransform = Matrix.Identity;

        private ModelCollisionMeshProxy proxy;
        private Vector3[] corners = new Vector3[8];

        public CollisionMesh(ModelCollisionMeshProxy proxy)
        {
            this.proxy = proxy;
            this.CalculateInternals();
        }

        public ModelCollisionMeshProxy Proxy
        {
            get { return this.proxy; }
        }

        internal override CollisionShapeType ShapeType
        {
            get { return CollisionShapeType.Mesh; }
        }

        public override void CalculateInternals()
        {
            this.transform = this.Orientation;
            this.transform.Translation = this.Position;
            Matrix.Invert(ref this.transform, out this.inverseTransform);
            this.AABB = this.TransformBox(this.proxy.Bounds, ref this.transform);
        }

        /// <summary>
        /// Appends the triangles whose bounds meet the world-space box. Returns true when any was
        /// found; pair each true result with ReleaseIntersectingTriangles.
        /// </summary>
        public bool GetIntersectingTriangles(ref BoundingBox worldBox, List<CollisionMeshTriangle> result)
        {
            BoundingBox box = this.TransformBox(worldBox, ref this.inverseTransform);
            int count = result.Count;
            IList<CollisionMeshTriangle> triangles = this.proxy.Triangles;
            for (int i = 0; i < triangles.Count; i++)
            {
                if (triangles[i].bounds.Intersects(box))
                    result.Add(triangles[i]);
            }
            return result.Count > count;
        }

        /// <summary>
        /// Hands back the triangles of a query, so the list holds none of the mesh's triangles.
        /// </summary>
        public void ReleaseIntersectingTriangles(List<CollisionMeshTriangle> triangles)
        {
            triangles.Clear();
        }

        /// <summary>
        /// The axis-aligned box around a box moved by the matrix.
        /// </summary>
        private BoundingBox TransformBox(BoundingBox box, ref Matrix matrix)
        {
            box.GetCorners(this.corners);
            for (int i = 0; i < this.corners.Length; i++)
                Vector3.Transform(ref this.corners[i], ref matrix, out this.corners[i]);
            return BoundingBox.CreateFromPoints(this.corners);
        }
    }
}
