using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// An endless plane of the points p with Normal·p + Distance = 0, in world space: the group's
    /// transform does not move it. Its front is the side the normal points to.
    /// </summary>
    public class CollisionPlane : CollisionShape
    {
        /// <summary>
        /// How far the AABB reaches, so box tests treat the plane as endless.
        /// </summary>
        private const float Reach = 1.0e6f;

        private Vector3 normal = Vector3.Up;
        private float distance;

        public CollisionPlane()
        {
            this.CalculateInternals();
        }

        public Vector3 Normal
        {
            get { return this.normal; }
            set { this.normal = value; }
        }

        public float Distance
        {
            get { return this.distance; }
            set { this.distance = value; }
        }

        internal override CollisionShapeType ShapeType
        {
            get { return CollisionShapeType.Plane; }
        }

        public override void CalculateInternals()
        {
            this.AABB = new BoundingBox(new Vector3(-Reach), new Vector3(Reach));
        }

        /// <summary>
        /// The signed distance of a point from the plane, positive in front.
        /// </summary>
        internal float GetDistance(ref Vector3 point)
        {
            return Vector3.Dot(this.normal, point) + this.distance;
        }
    }
}
