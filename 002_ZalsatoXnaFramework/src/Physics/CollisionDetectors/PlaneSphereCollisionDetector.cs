using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    /// <summary>
    /// shape0 must be a CollisionPlane and shape1 a CollisionSphere. The contact is the sphere's
    /// point nearest the plane.
    /// </summary>
    public class PlaneSphereCollisionDetector : CollisionDetector
    {
        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context)
        {
            CollisionPlane plane = (CollisionPlane)shape0;
            CollisionSphere sphere = (CollisionSphere)shape1;

            float depth = sphere.Radius - plane.GetDistance(ref sphere.Position);
            if (depth < -context.Tolerance)
                return;

            Vector3 contact = sphere.Position - plane.Normal * sphere.Radius;
            CollisionPointCollection points = CollisionPointCollection.Retrieve();
            points.Add(CreatePoint(shape0, shape1, ref contact, depth));
            // From the sphere toward the plane.
            Vector3 normal = -plane.Normal;
            context.OnCollided(shape0, shape1, ref normal, points);
            CollisionPointCollection.Recycle(points);
        }
    }
}
