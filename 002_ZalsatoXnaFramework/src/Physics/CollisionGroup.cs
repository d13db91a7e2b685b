using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Represents a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/> event handler.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroupEventArgs"/> 
    /// instance containing the event data.
    /// </param>
    public delegate void CollisionGroupEventHandler(object sender, CollisionGroupEventArgs e);

    /// <summary>
    /// Specifies options for a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/>.
    /// </summary>
    [Flags]
    public enum CollisionGroupFlags
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Used to prevent collision response on a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/>.
        /// </summary>
        Sensor = 1,
    }

    /// <summary>
    /// The event data of a <see cref="T:Zalsato.Xna.Framework.Physics.CollisionGroup"/> event.
    /// </summary>
    public class CollisionGroupEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Shapes that move together. Every shape takes the group's position and orientation. A group
    /// made by a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/> moves with the body; a
    /// group made on its own is static.
    /// </summary>
    public class CollisionGroup
    {
        private static int lastId;

        private CollisionShapeCollection collisionShapes;
        private CollisionCollection collisions = new CollisionCollection();
        private RigidBody rigidBody;
        private CollisionGroupFlags flags;
        private Vector3 position;
        private Matrix orientation = Matrix.Identity;

        /// <summary>
        /// Tells groups apart when the collision system pairs them.
        /// </summary>
        internal readonly int id = Interlocked.Increment(ref lastId);

        /// <summary>
        /// The union of the shapes' boxes, refreshed by the collision system on each step.
        /// </summary>
        internal BoundingBox aabb;

        /// <summary>
        /// Initializes a static group.
        /// </summary>
        public CollisionGroup()
        {
            this.collisionShapes = new CollisionShapeCollection(this);
        }

        internal CollisionGroup(RigidBody rigidBody) : this()
        {
            this.rigidBody = rigidBody;
        }

        public CollisionShapeCollection CollisionShapes
        {
            get { return this.collisionShapes; }
        }

        /// <summary>
        /// Gets the collisions found for this group in the last step.
        /// </summary>
        public CollisionCollection Collisions
        {
            get { return this.collisions; }
        }

        /// <summary>
        /// Gets the body the group belongs to, or null for a static group.
        /// </summary>
        public RigidBody RigidBody
        {
            get { return this.rigidBody; }
        }

        public CollisionGroupFlags Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        public Vector3 Position
        {
            get { return this.position; }
        }

        public Matrix Orientation
        {
            get { return this.orientation; }
        }

        /// <summary>
        /// True when nothing can move the group: it has no body, or its body is static.
        /// </summary>
        internal bool IsStatic
        {
            get { return this.rigidBody == null || (this.rigidBody.Flags & RigidBodyFlags.Static) != 0; }
        }

        public void UpdateTransform(ref Vector3 position)
        {
            this.UpdateTransform(ref position, ref this.orientation);
        }

        /// <summary>
        /// Turns the group to a new orientation where it stands.
        /// </summary>
        public void UpdateTransform(ref Matrix orientation)
        {
            this.UpdateTransform(ref this.position, ref orientation);
        }

        public void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            this.position = position;
            this.orientation = orientation;
            for (int i = 0; i < this.collisionShapes.Count; i++)
                this.collisionShapes[i].UpdateTransform(ref this.position, ref this.orientation);
        }

        internal void CalculateAABB()
        {
            this.aabb = this.collisionShapes.Count > 0 ? this.collisionShapes[0].AABB : new BoundingBox(this.position, this.position);
            for (int i = 1; i < this.collisionShapes.Count; i++)
                this.aabb = BoundingBox.CreateMerged(this.aabb, this.collisionShapes[i].AABB);
        }

        /// <summary>
        /// The shapes of a group. A shape added takes the group's transform at once.
        /// </summary>
        public class CollisionShapeCollection : Collection<CollisionShape>
        {
            private CollisionGroup owner;

            internal CollisionShapeCollection(CollisionGroup owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, CollisionShape item)
            {
                if (item.CollisionGroup != null)
                    throw new ArgumentException("item");
                item.CollisionGroup = this.owner;
                item.UpdateTransform(ref this.owner.position, ref this.owner.orientation);
                base.InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this.Items[index].CollisionGroup = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                for (int i = 0; i < this.Count; i++)
                    this.Items[i].CollisionGroup = null;
                base.ClearItems();
            }

            protected override void SetItem(int index, CollisionShape item)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The collisions of a group; only the physics engine fills it.
        /// </summary>
        public class CollisionCollection : ReadOnlyCollection<Collision>
        {
            internal CollisionCollection() : base(new List<Collision>())
            {
            }

            internal void Add(Collision collision)
            {
                this.Items.Add(collision);
            }

            internal void Clear()
            {
                this.Items.Clear();
            }

            /// <summary>
            /// Marks every collision unsolved, so the solver visits them again.
            /// </summary>
            internal void Reset()
            {
                for (int i = 0; i < this.Count; i++)
                    this.Items[i].satisfied = false;
            }
        }
    }
}
