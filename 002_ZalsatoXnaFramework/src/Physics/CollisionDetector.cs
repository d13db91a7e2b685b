using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Finds the contact between two shapes of given types and reports it to the context. The
    /// collision system passes the shape whose <see cref="CollisionShapeType"/> is lower first.
    /// </summary>
    public abstract class CollisionDetector
    {
        public abstract void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context);

        /// <summary>
        /// A pooled point at a world position, measured from both shapes' groups.
        /// </summary>
        protected static CollisionPoint CreatePoint(CollisionShape shape0, CollisionShape shape1, ref Vector3 contact, float depth)
        {
            CollisionPoint point = CollisionPoint.Retrieve();
            point.RelativePosition0 = contact - shape0.CollisionGroup.Position;
            point.RelativePosition1 = contact - shape1.CollisionGroup.Position;
            point.Depth = depth;
            return point;
        }
    }
}
