using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework.Physics.CollisionDetectors;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Base of the broad phase: it decides which groups to compare with a body's group, and this
    /// class compares them shape by shape with the detector registered for the two shape types.
    /// </summary>
    public abstract class CollisionSystem
    {
        /// <summary>
        /// The detectors by the two shape types joined with |.
        /// </summary>
        private static readonly Dictionary<CollisionShapeType, CollisionDetector> detectors = new Dictionary<CollisionShapeType, CollisionDetector>
        {
            { CollisionShapeType.Plane | CollisionShapeType.Sphere, new PlaneSphereCollisionDetector() },
            { CollisionShapeType.Plane | CollisionShapeType.Box, new PlaneBoxCollisionDetector() },
            { CollisionShapeType.Sphere, new SphereSphereCollisionDetector() },
            { CollisionShapeType.Sphere | CollisionShapeType.Box, new SphereBoxCollisionDetector() },
            { CollisionShapeType.Box, new BoxBoxCollisionDetector() },
            { CollisionShapeType.Sphere | CollisionShapeType.Mesh, new SphereMeshCollisionDetector() },
            { CollisionShapeType.Box | CollisionShapeType.Mesh, new BoxMeshCollisionDetector() },
        };

        private CollisionGroupCollection collisionGroups;

        /// <summary>
        /// The pairs of groups compared in the current step, so a pair is reported once.
        /// </summary>
        private HashSet<long> testedPairs = new HashSet<long>();

        protected CollisionSystem()
        {
            this.collisionGroups = new CollisionGroupCollection(this);
        }

        public CollisionGroupCollection CollisionGroups
        {
            get { return this.collisionGroups; }
        }

        /// <summary>
        /// Detects the collisions of every given body for one step.
        /// </summary>
        public virtual void DetectCollisions(IList<RigidBody> rigidBodies, CollisionContext context)
        {
            this.testedPairs.Clear();
            for (int i = 0; i < rigidBodies.Count; i++)
                this.DetectCollisions(rigidBodies[i], context);
        }

        /// <summary>
        /// Detects the collisions of one body's group with the groups the broad phase picks.
        /// </summary>
        public abstract void DetectCollisions(RigidBody rigidBody, CollisionContext context);

        /// <summary>
        /// Compares two groups. A group is never compared with itself, two static groups never,
        /// and a pair only once per step; shapes are compared when their flags allow it and their
        /// boxes meet.
        /// </summary>
        protected void DetectCollisions(CollisionGroup collisionGroup0, CollisionGroup collisionGroup1, CollisionContext context)
        {
            if (collisionGroup0 == collisionGroup1 || (collisionGroup0.IsStatic && collisionGroup1.IsStatic))
                return;

            long low = Math.Min(collisionGroup0.id, collisionGroup1.id);
            long high = Math.Max(collisionGroup0.id, collisionGroup1.id);
            if (!this.testedPairs.Add((low << 32) | high))
                return;

            for (int i = 0; i < collisionGroup0.CollisionShapes.Count; i++)
            {
                CollisionShape shape0 = collisionGroup0.CollisionShapes[i];
                for (int j = 0; j < collisionGroup1.CollisionShapes.Count; j++)
                {
                    CollisionShape shape1 = collisionGroup1.CollisionShapes[j];
                    CollisionDetector detector;
                    if ((shape0.CategoryFlags & shape1.CollisionFlags) == 0 ||
                        (shape1.CategoryFlags & shape0.CollisionFlags) == 0 ||
                        !AreNear(ref shape0.AABB, ref shape1.AABB, context.Tolerance) ||
                        !detectors.TryGetValue(shape0.ShapeType | shape1.ShapeType, out detector))
                        continue;

                    if (shape0.ShapeType <= shape1.ShapeType)
                        detector.Detect(shape0, shape1, context);
                    else
                        detector.Detect(shape1, shape0, context);
                }
            }
        }

        /// <summary>
        /// True when the boxes overlap or are less than margin apart on every axis, so a contact
        /// within the context's tolerance is still found.
        /// </summary>
        internal static bool AreNear(ref BoundingBox box0, ref BoundingBox box1, float margin)
        {
            return box0.Min.X - margin <= box1.Max.X && box1.Min.X - margin <= box0.Max.X &&
                box0.Min.Y - margin <= box1.Max.Y && box1.Min.Y - margin <= box0.Max.Y &&
                box0.Min.Z - margin <= box1.Max.Z && box1.Min.Z - margin <= box0.Max.Z;
        }

        /// <summary>
        /// The groups known to the collision system. Adding, removing and a step of the physics
        /// component lock the collision system, so groups may be added from another thread.
        /// </summary>
        public class CollisionGroupCollection : Collection<CollisionGroup>
        {
            private CollisionSystem owner;

            internal CollisionGroupCollection(CollisionSystem owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, CollisionGroup item)
            {
                lock (this.owner)
                {
                    if (this.Contains(item))
                        throw new ArgumentException("item");
                    base.InsertItem(index, item);
                }
            }

            protected override void RemoveItem(int index)
            {
                lock (this.owner)
                    base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                lock (this.owner)
                    base.ClearItems();
            }

            protected override void SetItem(int index, CollisionGroup item)
            {
                throw new NotSupportedException();
            }
        }
    }
}
