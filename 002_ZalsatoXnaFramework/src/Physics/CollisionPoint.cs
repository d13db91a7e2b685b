/*
 * Holds contact data for one collision (a world position, two relative positions and a penetration
 * depth) and pools both the points and the collections that group them. Internal callers take
 * instances with Retrieve and hand them back with Recycle, so a point's public fields keep
 * whatever they held on their last use.
 */
using Microsoft.Xna.Framework;
using System.Collections.ObjectModel;

namespace Zalsato.Xna.Framework.Physics {
    public class CollisionPoint {
        private static ObjectPool<CollisionPoint> pool = new ObjectPool<CollisionPoint>(128);

        public Vector3 Position;
        public Vector3 RelativePosition0;
        public Vector3 RelativePosition1;

        public float Depth;

        internal float velocityChange;
        internal float desiredVelocityChange;

        public CollisionPoint() {
        }

        /// <summary>
        /// Only the two solver values are zeroed here; Position, both relative positions and Depth
        /// must be set by the caller.
        /// </summary>
        internal static CollisionPoint Retrieve() {
            CollisionPoint result = CollisionPoint.pool.Retrieve();
            result.velocityChange = 0.0f;
            result.desiredVelocityChange = 0.0f;
            return result;
        }

        internal static void Recycle(CollisionPoint point) {
            CollisionPoint.pool.Recycle(point);
        }
    }

    public class CollisionPointCollection : Collection<CollisionPoint> {
        private static ObjectPool<CollisionPointCollection> pool = new ObjectPool<CollisionPointCollection>(8);

        public CollisionPointCollection() {
        }

        internal static CollisionPointCollection Retrieve() {
            return CollisionPointCollection.pool.Retrieve();
        }

        /// <summary>
        /// Clearing before recycling means a collection taken from the pool again starts empty.
        /// </summary>
        internal static void Recycle(CollisionPointCollection collisionPoints) {
            collisionPoints.Clear();
            CollisionPointCollection.pool.Recycle(collisionPoints);
        }
    }
}
