using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// A contact between two shapes found in one step, and its solver: sequential impulses along
    /// the normal, with restitution, friction and a push-out for penetration. Normal points from
    /// shape 1 toward shape 0.
    /// </summary>
    public class Collision
    {
        /// <summary>
        /// The share of a penetration taken back in one step.
        /// </summary>
        private const float BiasFactor = 0.2f;

        /// <summary>
        /// Penetration left alone, so resting shapes do not jitter.
        /// </summary>
        private const float AllowedPenetration = 0.01f;

        /// <summary>
        /// Approach speeds below this do not bounce.
        /// </summary>
        private const float RestitutionThreshold = 0.5f;

        /// <summary>
        /// A velocity change smaller than this counts as no change.
        /// </summary>
        private const float Epsilon = 1e-4f;

        private static ObjectPool<Collision> pool = new ObjectPool<Collision>(32);

        public Vector3 Normal;

        private CollisionPointCollection points = new CollisionPointCollection();
        /// <summary>
        /// The friction impulse given at each point so far in this solve pass.
        /// </summary>
        private List<Vector3> frictionImpulses = new List<Vector3>();
        private RigidBody rigidBody0;
        private RigidBody rigidBody1;

        internal CollisionShape shape0;
        internal CollisionShape shape1;
        internal float restitution;
        internal float staticFriction;
        internal float dynamicFriction;
        internal bool satisfied;

        public Collision()
        {
        }

        public CollisionPointCollection Points
        {
            get { return this.points; }
        }

        /// <summary>
        /// A pooled collision between the two shapes, with their materials combined: the smaller
        /// restitution and the smaller frictions count.
        /// </summary>
        internal static Collision Retrieve(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal)
        {
            Collision collision = pool.Retrieve();
            collision.shape0 = shape0;
            collision.shape1 = shape1;
            collision.rigidBody0 = shape0.CollisionGroup.RigidBody;
            collision.rigidBody1 = shape1.CollisionGroup.RigidBody;
            collision.Normal = normal;
            collision.restitution = Math.Min(shape0.Restitution, shape1.Restitution);
            collision.staticFriction = Math.Min(shape0.StaticFriction, shape1.StaticFriction);
            collision.dynamicFriction = Math.Min(shape0.DynamicFriction, shape1.DynamicFriction);
            collision.satisfied = false;
            return collision;
        }

        /// <summary>
        /// Returns the collision and its points to their pools.
        /// </summary>
        internal static void Recycle(Collision collision)
        {
            for (int i = 0; i < collision.points.Count; i++)
                CollisionPoint.Recycle(collision.points[i]);
            collision.points.Clear();
            collision.shape0 = null;
            collision.shape1 = null;
            collision.rigidBody0 = null;
            collision.rigidBody1 = null;
            pool.Recycle(collision);
        }

        /// <summary>
        /// Sets each point's wanted normal speed: apart by the restitution share of the approach
        /// speed, or fast enough to take back part of the penetration. A point not yet touching
        /// may close its gap within the step.
        /// </summary>
        internal void PreStep(float elapsed)
        {
            this.satisfied = false;
            this.frictionImpulses.Clear();
            for (int i = 0; i < this.points.Count; i++)
            {
                CollisionPoint point = this.points[i];
                float approach = Vector3.Dot(this.GetRelativeVelocity(point), this.Normal);
                float wanted = point.Depth < 0.0f ? point.Depth / elapsed : Math.Max(point.Depth - AllowedPenetration, 0.0f) * BiasFactor / elapsed;
                // A bounce starts in the step in which the shapes meet, not while they close in.
                if (approach < -RestitutionThreshold && approach < wanted)
                    wanted = Math.Max(wanted, -this.restitution * approach);
                point.desiredVelocityChange = wanted;
                // The normal impulse given so far in this pass.
                point.velocityChange = 0.0f;
                this.frictionImpulses.Add(Vector3.Zero);
            }
        }

        /// <summary>
        /// One pass of impulses over the points. The total normal impulse at a point never pulls,
        /// and the friction impulse never exceeds the friction share of it. Returns true when any
        /// velocity changed; the bodies' other collisions and constraints are then solved again.
        /// </summary>
        internal bool Solve(float elapsed)
        {
            this.satisfied = true;
            bool changed = false;
            for (int i = 0; i < this.points.Count; i++)
            {
                CollisionPoint point = this.points[i];
                float normalMass = this.GetInverseMass(point, ref this.Normal);
                if (normalMass == 0.0f)
                    continue;

                float speed = Vector3.Dot(this.GetRelativeVelocity(point), this.Normal);
                float total = Math.Max(point.velocityChange + (point.desiredVelocityChange - speed) / normalMass, 0.0f);
                float impulse = total - point.velocityChange;
                point.velocityChange = total;
                if (Math.Abs(impulse * normalMass) > Epsilon)
                {
                    this.ApplyImpulse(point, this.Normal * impulse);
                    changed = true;
                }

                Vector3 velocity = this.GetRelativeVelocity(point);
                Vector3 sliding = velocity - this.Normal * Vector3.Dot(velocity, this.Normal);
                float slidingSpeed = sliding.Length();
                if (slidingSpeed > Epsilon)
                {
                    Vector3 direction = sliding / slidingSpeed;
                    float tangentMass = this.GetInverseMass(point, ref direction);
                    Vector3 friction = this.frictionImpulses[i] - direction * (slidingSpeed / tangentMass);
                    float frictionImpulse = friction.Length();
                    if (frictionImpulse > this.staticFriction * total)
                        friction *= this.dynamicFriction * total / frictionImpulse;
                    Vector3 applied = friction - this.frictionImpulses[i];
                    this.frictionImpulses[i] = friction;
                    if (applied.Length() * tangentMass > Epsilon)
                    {
                        this.ApplyImpulse(point, applied);
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                Reset(this.rigidBody0);
                Reset(this.rigidBody1);
            }
            return changed;
        }

        private static void Reset(RigidBody rigidBody)
        {
            if (rigidBody != null)
            {
                rigidBody.CollisionGroup.Collisions.Reset();
                rigidBody.Constraints.Reset();
            }
        }

        private Vector3 GetRelativeVelocity(CollisionPoint point)
        {
            return GetVelocity(this.rigidBody0, ref point.RelativePosition0) - GetVelocity(this.rigidBody1, ref point.RelativePosition1);
        }

        private static Vector3 GetVelocity(RigidBody rigidBody, ref Vector3 offset)
        {
            if (rigidBody == null)
                return Vector3.Zero;
            return rigidBody.Velocity + Vector3.Cross(rigidBody.Rotation, offset);
        }

        /// <summary>
        /// How much the relative speed along direction changes per unit of impulse at the point.
        /// </summary>
        private float GetInverseMass(CollisionPoint point, ref Vector3 direction)
        {
            return GetInverseMass(this.rigidBody0, ref point.RelativePosition0, ref direction) + GetInverseMass(this.rigidBody1, ref point.RelativePosition1, ref direction);
        }

        private static float GetInverseMass(RigidBody rigidBody, ref Vector3 offset, ref Vector3 direction)
        {
            if (rigidBody == null || rigidBody.InverseMass == 0.0f)
                return 0.0f;
            Vector3 arm = Vector3.Cross(offset, direction);
            Vector3 turn;
            rigidBody.GetInverseInertia(ref arm, out turn);
            return rigidBody.InverseMass + Vector3.Dot(Vector3.Cross(turn, offset), direction);
        }

        /// <summary>
        /// Pushes body 0 by the impulse and body 1 by its opposite.
        /// </summary>
        private void ApplyImpulse(CollisionPoint point, Vector3 impulse)
        {
            ApplyImpulse(this.rigidBody0, ref point.RelativePosition0, impulse);
            ApplyImpulse(this.rigidBody1, ref point.RelativePosition1, -impulse);
        }

        private static void ApplyImpulse(RigidBody rigidBody, ref Vector3 offset, Vector3 impulse)
        {
            if (rigidBody != null)
                rigidBody.ApplyImpulse(impulse, offset);
        }
    }
}
