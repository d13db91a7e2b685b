/*
 * Keeps a sphere's world box as a cube centred on Position, twice the radius wide, rebuilt when
 * the radius changes or the group moves, and gives the mass and inertia of a solid sphere.
 */
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// A sphere around the shape's position.
    /// </summary>
    public class CollisionSphere : CollisionShape
    {
        private float radius = 1.0f;

        public float Radius
        {
            get { return this.radius; }
            set
            {
                this.radius = value;
                // Rebuilding here keeps the AABB in step with the new radius; otherwise the broad
                // phase would use the old box until the group next moves.
                this.CalculateInternals();
            }
        }

        internal override CollisionShapeType ShapeType
        {
            get { return CollisionShapeType.Sphere; }
        }

        public override void CalculateInternals()
        {
            Vector3 extents = new Vector3(this.radius);
            // For radius 2 at (1, 0, 0), the box runs from (-1, -2, -2) to (3, 2, 2).
            this.AABB = new BoundingBox(this.Position - extents, this.Position + extents);
        }

        internal override void GetMassProperties(float density, out float mass, out Vector3 inertia)
        {
            // A solid sphere: m = 4/3 pi r^3 density, and I = 2/5 m r^2 about every axis.
            mass = density * 4.0f / 3.0f * (float)Math.PI * this.radius * this.radius * this.radius;
            inertia = new Vector3(0.4f * mass * this.radius * this.radius);
        }
    }
}
