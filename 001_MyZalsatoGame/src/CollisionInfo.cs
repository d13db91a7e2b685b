/*
 * Holds the result of one contact between two collision shapes: the two shapes, the physics
 * entities they belong to, a contact normal and the closest contact point. All six values are set
 * once in the constructor and can only be read afterwards through get-only properties, so an
 * instance cannot be changed once built.
 */
using Zalsato.Xna.Framework.Physics;
using Microsoft.Xna.Framework;

namespace MyZalsatoGame
{
    public class CollisionInfo
    {
        private CollisionShape shape0;
        private CollisionShape shape1;
        private EntityPhysics entity0;
        private EntityPhysics entity1;
        private Vector3 normal;
        private CollisionPoint closestCollisionPoint;

        public CollisionShape Shape0
        {
            get
            {
                return shape0;
            }
        }

        public CollisionShape Shape1
        {
            get
            {
                return shape1;
            }
        }

        public EntityPhysics Entity0
        {
            get
            {
                return entity0;
            }
        }

        public EntityPhysics Entity1
        {
            get
            {
                return entity1;
            }
        }

        public Vector3 Normal
        {
            get
            {
                return normal;
            }
        }

        public CollisionPoint ClosestCollisionPoint
        {
            get
            {
                return closestCollisionPoint;
            }
        }

        /// <summary>
        /// Arguments are stored as given, with no checks, so null shapes or entities pass straight
        /// through. Shape0 pairs with entity0 and shape1 with entity1 only through the order in
        /// which callers pass them.
        /// </summary>
        public CollisionInfo(CollisionShape z_shape0, CollisionShape z_shape1, EntityPhysics z_entity0, EntityPhysics z_entity1, Vector3 z_normal, CollisionPoint z_closestCollisionPoint)
        {
            shape0 = z_shape0;
            shape1 = z_shape1;
            entity0 = z_entity0;
            entity1 = z_entity1;
            normal = z_normal;
            closestCollisionPoint = z_closestCollisionPoint;
        }

    }
}
