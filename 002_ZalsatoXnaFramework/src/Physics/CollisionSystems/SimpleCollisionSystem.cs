/*
 * Detects collisions for one rigid body by testing its collision group against each group the
 * system holds, one pair at a time.
 */
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionSystems {
    public class SimpleCollisionSystem : CollisionSystem {
        public override void DetectCollisions(RigidBody rigidBody, CollisionContext context) {
            for (int i = 0; i < CollisionGroups.Count; i++) {
                DetectCollisions(rigidBody.CollisionGroup, CollisionGroups[i], context);
            }
        }
    }
}
