using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    /// <summary>
    /// shape0 must be a CollisionPlane and shape1 a CollisionBox. Every corner behind the plane, or
    /// within the tolerance in front of it, is a contact.
    /// </summary>
    public class PlaneBoxCollisionDetector : CollisionDetector
    {
        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context)
        {
            CollisionPlane plane = (CollisionPlane)shape0;
            CollisionBox box = (CollisionBox)shape1;

            CollisionPointCollection points = CollisionPointCollection.Retrieve();
            for (int i = 0; i < box.Corners.Length; i++)
            {
                float depth = -plane.GetDistance(ref box.Corners[i]);
                if (depth >= -context.Tolerance)
                    points.Add(CreatePoint(shape0, shape1, ref box.Corners[i], depth));
            }

            if (points.Count > 0)
            {
                Vector3 normal = -plane.Normal;
                context.OnCollided(shape0, shape1, ref normal, points);
            }
            CollisionPointCollection.Recycle(points);
        }
    }
}
