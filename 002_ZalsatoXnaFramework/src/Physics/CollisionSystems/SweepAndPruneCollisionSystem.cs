using System;
using System.Collections.Generic;

namespace Zalsato.Xna.Framework.Physics.CollisionSystems
{
    /// <summary>
    /// Sorts the groups along X by the left edge of their boxes on every step, then compares a
    /// body's group only with the groups whose X ranges overlap its own. Boxes are read anew each
    /// step, so shapes added after a group was registered are seen.
    /// </summary>
    public class SweepAndPruneCollisionSystem : CollisionSystem
    {
        private static readonly Comparison<CollisionGroup> byLeftEdge = (a, b) => a.aabb.Min.X.CompareTo(b.aabb.Min.X);

        private List<CollisionGroup> sorted = new List<CollisionGroup>();

        public override void DetectCollisions(IList<RigidBody> rigidBodies, CollisionContext context)
        {
            this.sorted.Clear();
            for (int i = 0; i < this.CollisionGroups.Count; i++)
            {
                CollisionGroup group = this.CollisionGroups[i];
                if (group.CollisionShapes.Count == 0)
                    continue;
                group.CalculateAABB();
                this.sorted.Add(group);
            }
            this.sorted.Sort(byLeftEdge);

            base.DetectCollisions(rigidBodies, context);
        }

        public override void DetectCollisions(RigidBody rigidBody, CollisionContext context)
        {
            CollisionGroup group = rigidBody.CollisionGroup;
            for (int i = 0; i < this.sorted.Count; i++)
            {
                CollisionGroup other = this.sorted[i];
                if (other.aabb.Min.X - context.Tolerance > group.aabb.Max.X)
                    break;
                if (other.aabb.Max.X + context.Tolerance >= group.aabb.Min.X)
                    this.DetectCollisions(group, other, context);
            }
        }
    }
}
