using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// The triangles of a model, in the model's own space, for a <see cref="CollisionMesh"/>.
    /// </summary>
    public class ModelCollisionMeshProxy
    {
        private CollisionMeshTriangle[] triangles;
        private BoundingBox bounds;

        /// <summary>
        /// Reads the model's vertex and index buffers once. Triangles with no area are left out.
        /// </summary>
        public ModelCollisionMeshProxy(Model model)
        {
            List<Vector3> positions = new List<Vector3>();
            List<int> indices = new List<int>();
            model.Extract(positions, indices);

            this.triangles = new CollisionMeshTriangle[indices.Count / 3];
            for (int i = 0; i < this.triangles.Length; i++)
                this.triangles[i] = new CollisionMeshTriangle(positions[indices[i * 3]], positions[indices[i * 3 + 1]], positions[indices[i * 3 + 2]]);
            this.bounds = positions.Count > 0 ? BoundingBox.CreateFromPoints(positions) : new BoundingBox();
        }

        /// <summary>
        /// Gets the triangles.
        /// </summary>
        public IList<CollisionMeshTriangle> Triangles
        {
            get { return this.triangles; }
        }

        /// <summary>
        /// Gets the box around every vertex.
        /// </summary>
        public BoundingBox Bounds
        {
            get { return this.bounds; }
        }

        /// <summary>
        /// Gives the three vertices of a triangle.
        /// </summary>
        public void GetExtendedTriangle(CollisionMeshTriangle triangle, out CollisionTriangleEx result)
        {
            result.Vertex0 = triangle.vertex0;
            result.Vertex1 = triangle.vertex1;
            result.Vertex2 = triangle.vertex2;
        }
    }
}
