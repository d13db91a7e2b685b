using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Base of every collision shape. A shape sits at its group's position and orientation; the
    /// world-space Position, Orientation and AABB are fields so detectors can pass them by ref.
    /// </summary>
    public abstract class CollisionShape
    {
        /// <summary>
        /// The world position, the same as the group's.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// The world orientation, the same as the group's.
        /// </summary>
        public Matrix Orientation = Matrix.Identity;

        /// <summary>
        /// The world-space box around the shape, rebuilt whenever the shape moves.
        /// </summary>
        public BoundingBox AABB;

        private CollisionGroup collisionGroup;
        private object tag;
        private float staticFriction = 0.5f;
        private float dynamicFriction = 0.5f;
        private float restitution = 0.5f;
        private int categoryFlags = int.MaxValue;
        private int collisionFlags = int.MaxValue;

        /// <summary>
        /// Gets the group the shape belongs to, set when it is added to a group's shapes.
        /// </summary>
        public CollisionGroup CollisionGroup
        {
            get { return this.collisionGroup; }
            internal set { this.collisionGroup = value; }
        }

        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        /// <summary>
        /// Friction while two surfaces do not slide; of two shapes in contact the smaller value
        /// counts.
        /// </summary>
        public float StaticFriction
        {
            get { return this.staticFriction; }
            set { this.staticFriction = value; }
        }

        /// <summary>
        /// Friction while two surfaces slide; of two shapes in contact the smaller value counts.
        /// </summary>
        public float DynamicFriction
        {
            get { return this.dynamicFriction; }
            set { this.dynamicFriction = value; }
        }

        /// <summary>
        /// The share of the approach speed given back by a bounce; of two shapes in contact the
        /// smaller value counts, so a shape with zero never bounces.
        /// </summary>
        public float Restitution
        {
            get { return this.restitution; }
            set { this.restitution = value; }
        }

        /// <summary>
        /// The categories the shape is in. Two shapes are tested only when each one's categories
        /// meet the other's CollisionFlags.
        /// </summary>
        public int CategoryFlags
        {
            get { return this.categoryFlags; }
            set { this.categoryFlags = value; }
        }

        /// <summary>
        /// The categories the shape collides with.
        /// </summary>
        public int CollisionFlags
        {
            get { return this.collisionFlags; }
            set { this.collisionFlags = value; }
        }

        internal abstract CollisionShapeType ShapeType
        {
            get;
        }

        /// <summary>
        /// Moves the shape with its group and rebuilds what depends on the transform.
        /// </summary>
        internal void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            this.Position = position;
            this.Orientation = orientation;
            this.CalculateInternals();
        }

        /// <summary>
        /// Rebuilds the AABB, and any other cached values, from Position and Orientation.
        /// </summary>
        public abstract void CalculateInternals();

        /// <summary>
        /// The mass of the shape at the given density and its inertia about its centre along its
        /// own axes. Shapes without a volume have neither.
        /// </summary>
        internal virtual void GetMassProperties(float density, out float mass, out Vector3 inertia)
        {
            mass = 0.0f;
            inertia = Vector3.Zero;
        }
    }
}
