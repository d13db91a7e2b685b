using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Gathers the collisions the detectors report in one step. Each contact is first offered to
    /// the callback, which may cancel it.
    /// </summary>
    public class CollisionContext
    {
        private ICollisionCallback callback;
        private float tolerance = 0.1f;

        /// <summary>
        /// The collisions of the current step.
        /// </summary>
        internal List<Collision> collisions = new List<Collision>();

        /// <param name="callback">Asked about every contact; may be null.</param>
        public CollisionContext(ICollisionCallback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// How far apart two shapes may be and still count as touching, so a contact is found
        /// just before it happens.
        /// </summary>
        public float Tolerance
        {
            get { return this.tolerance; }
            set { this.tolerance = value; }
        }

        /// <summary>
        /// Called by a detector for each pair of shapes in contact. Takes the points, which must
        /// not be used after the call. Nothing is kept when the callback returns false or either
        /// group is a sensor.
        /// </summary>
        public void OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, IList<CollisionPoint> points)
        {
            if ((this.callback != null && !this.callback.OnCollided(shape0, shape1, ref normal, points)) ||
                ((shape0.CollisionGroup.Flags | shape1.CollisionGroup.Flags) & CollisionGroupFlags.Sensor) != 0)
            {
                for (int i = 0; i < points.Count; i++)
                    CollisionPoint.Recycle(points[i]);
                return;
            }

            Collision collision = Collision.Retrieve(shape0, shape1, ref normal);
            for (int i = 0; i < points.Count; i++)
            {
                CollisionPoint point = points[i];
                point.Position = shape0.CollisionGroup.Position + point.RelativePosition0;
                collision.Points.Add(point);
            }
            this.collisions.Add(collision);
        }

        /// <summary>
        /// Drops the last step's collisions, emptying the collision lists of every group they
        /// touched, static ones included.
        /// </summary>
        internal void Reset()
        {
            for (int i = 0; i < this.collisions.Count; i++)
            {
                Collision collision = this.collisions[i];
                collision.shape0.CollisionGroup.Collisions.Clear();
                collision.shape1.CollisionGroup.Collisions.Clear();
                Collision.Recycle(collision);
            }
            this.collisions.Clear();
        }

        /// <summary>
        /// Ends detection: each collision found is listed with both of its groups.
        /// </summary>
        internal void Commit()
        {
            for (int i = 0; i < this.collisions.Count; i++)
            {
                Collision collision = this.collisions[i];
                collision.shape0.CollisionGroup.Collisions.Add(collision);
                collision.shape1.CollisionGroup.Collisions.Add(collision);
            }
        }

        /// <summary>
        /// Makes every collision of the step a resting contact.
        /// </summary>
        internal void RemoveRestitution()
        {
            for (int i = 0; i < this.collisions.Count; i++)
                this.collisions[i].restitution = 0.0f;
        }
    }
}
