using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    /// <summary>
    /// Both shapes must be CollisionSpheres. The contact lies on the second sphere's surface,
    /// toward the first.
    /// </summary>
    public class SphereSphereCollisionDetector : CollisionDetector
    {
        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context)
        {
            CollisionSphere sphere0 = (CollisionSphere)shape0;
            CollisionSphere sphere1 = (CollisionSphere)shape1;

            Vector3 normal = sphere0.Position - sphere1.Position;
            float distance = normal.Length();
            float depth = sphere0.Radius + sphere1.Radius - distance;
            if (depth < -context.Tolerance)
                return;

            // Concentric spheres have no direction between them; up is as good as any.
            normal = distance > 0.0f ? normal / distance : Vector3.Up;
            Vector3 contact = sphere1.Position + normal * sphere1.Radius;
            CollisionPointCollection points = CollisionPointCollection.Retrieve();
            points.Add(CreatePoint(shape0, shape1, ref contact, depth));
            context.OnCollided(shape0, shape1, ref normal, points);
            CollisionPointCollection.Recycle(points);
        }
    }
}
