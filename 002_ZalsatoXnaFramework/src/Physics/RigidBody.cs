using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// A body that moves its own <see cref="CollisionGroup"/>. Its position and orientation are the
    /// group's. Velocity is linear and Rotation angular, both in world space; Acceleration is a
    /// constant pull, gravity by default.
    /// </summary>
    public class RigidBody
    {
        /// <summary>
        /// Gravity, in units per second squared.
        /// </summary>
        public static readonly Vector3 DefaultAcceleration = new Vector3(0.0f, -9.81f, 0.0f);

        /// <summary>
        /// How long a body must stay slow before AutoDisable puts it to sleep, in seconds.
        /// </summary>
        private const float SleepTime = 0.5f;

        /// <summary>
        /// The angular velocity, in radians per second about each world axis.
        /// </summary>
        public Vector3 Rotation;

        private CollisionGroup collisionGroup;
        private ConstraintCollection constraints = new ConstraintCollection();
        private RigidBodyFlags flags;
        private Vector3 velocity;
        private Vector3 acceleration = DefaultAcceleration;
        private float mass = 1.0f;
        private float inverseMass = 1.0f;
        private Vector3 inverseInertia = Vector3.One;
        private float linearDamping;
        private float angularDamping;
        private float linearMotionThreshold = 0.01f;
        private float slowTime;
        private object tag;

        public RigidBody()
        {
            this.collisionGroup = new CollisionGroup(this);
        }

        #region Properties

        public CollisionGroup CollisionGroup
        {
            get { return this.collisionGroup; }
        }

        public ConstraintCollection Constraints
        {
            get { return this.constraints; }
        }

        public RigidBodyFlags Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        public Vector3 Position
        {
            get { return this.collisionGroup.Position; }
        }

        /// <summary>
        /// Setting a velocity wakes the body.
        /// </summary>
        public Vector3 Velocity
        {
            get { return this.velocity; }
            set
            {
                this.velocity = value;
                this.Activate();
            }
        }

        public Vector3 Acceleration
        {
            get { return this.acceleration; }
            set { this.acceleration = value; }
        }

        /// <summary>
        /// Gets the mass from the last CalculateMassProperties; 1 until then.
        /// </summary>
        public float Mass
        {
            get { return this.mass; }
        }

        /// <summary>
        /// The share of the linear velocity lost per second, roughly, while small; any value from
        /// zero up is stable.
        /// </summary>
        public float LinearDamping
        {
            get { return this.linearDamping; }
            set { this.linearDamping = value; }
        }

        /// <summary>
        /// As LinearDamping, for the angular velocity.
        /// </summary>
        public float AngularDamping
        {
            get { return this.angularDamping; }
            set { this.angularDamping = value; }
        }

        /// <summary>
        /// With AutoDisable, the speed below which the body counts as still.
        /// </summary>
        public float LinearMotionThreshold
        {
            get { return this.linearMotionThreshold; }
            set { this.linearMotionThreshold = value; }
        }

        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        /// <summary>
        /// The inverse mass the solver uses: zero for a body that does not respond.
        /// </summary>
        internal float InverseMass
        {
            get { return (this.flags & (RigidBodyFlags.Static | RigidBodyFlags.NoResponse)) != 0 ? 0.0f : this.inverseMass; }
        }

        #endregion

        #region Methods

        public void Activate()
        {
            this.flags &= ~RigidBodyFlags.Disabled;
            this.slowTime = 0.0f;
        }

        public void Deactivate()
        {
            this.flags |= RigidBodyFlags.Disabled;
        }

        /// <summary>
        /// Changes the velocity at once by impulse / Mass, and wakes the body.
        /// </summary>
        public void ApplyForceImpulse(Vector3 impulse)
        {
            this.velocity += impulse * this.InverseMass;
            this.Activate();
        }

        /// <summary>
        /// Changes the angular velocity at once by the inverse inertia times impulse, and wakes the
        /// body.
        /// </summary>
        public void ApplyTorqueImpulse(Vector3 impulse)
        {
            Vector3 change;
            this.GetInverseInertia(ref impulse, out change);
            this.Rotation += change;
            this.Activate();
        }

        /// <summary>
        /// Drops what force is still to act on the body. Impulses change the velocities at once,
        /// so nothing is ever left to drop.
        /// </summary>
        public void ClearForces()
        {
        }

        /// <summary>
        /// Takes the mass and inertia from the volume of the shapes now in the group. Shapes
        /// without a volume add nothing; a body with no mass at all is not moved by collisions.
        /// </summary>
        public void CalculateMassProperties(float density)
        {
            float totalMass = 0.0f;
            Vector3 inertia = Vector3.Zero;
            for (int i = 0; i < this.collisionGroup.CollisionShapes.Count; i++)
            {
                float shapeMass;
                Vector3 shapeInertia;
                this.collisionGroup.CollisionShapes[i].GetMassProperties(density, out shapeMass, out shapeInertia);
                totalMass += shapeMass;
                inertia += shapeInertia;
            }

            this.mass = totalMass;
            this.inverseMass = totalMass > 0.0f ? 1.0f / totalMass : 0.0f;
            this.inverseInertia.X = inertia.X > 0.0f ? 1.0f / inertia.X : 0.0f;
            this.inverseInertia.Y = inertia.Y > 0.0f ? 1.0f / inertia.Y : 0.0f;
            this.inverseInertia.Z = inertia.Z > 0.0f ? 1.0f / inertia.Z : 0.0f;
        }

        /// <summary>
        /// Moves the body, keeping its orientation, and wakes it.
        /// </summary>
        public void UpdateTransform(ref Vector3 position)
        {
            this.collisionGroup.UpdateTransform(ref position);
            this.Activate();
        }

        public void UpdateTransform(ref Vector3 position, ref Matrix orientation)
        {
            this.collisionGroup.UpdateTransform(ref position, ref orientation);
            this.Activate();
        }

        /// <summary>
        /// The solver's push at a point offset from the centre: changes both velocities without
        /// waking the body, so a body resting on something can still fall asleep.
        /// </summary>
        internal void ApplyImpulse(Vector3 impulse, Vector3 offset)
        {
            this.velocity += impulse * this.InverseMass;
            Vector3 angular = Vector3.Cross(offset, impulse);
            Vector3 change;
            this.GetInverseInertia(ref angular, out change);
            this.Rotation += change;
        }

        /// <summary>
        /// Turns a world-space angular impulse into the change of angular velocity it causes:
        /// the inverse inertia, given along the body's axes, is turned into world space.
        /// </summary>
        internal void GetInverseInertia(ref Vector3 worldVector, out Vector3 result)
        {
            if (this.InverseMass == 0.0f)
            {
                result = Vector3.Zero;
                return;
            }
            Matrix orientation = this.collisionGroup.Orientation;
            Vector3 local = Vector3.TransformNormal(worldVector, Matrix.Transpose(orientation));
            local *= this.inverseInertia;
            result = Vector3.TransformNormal(local, orientation);
        }

        /// <summary>
        /// Adds the pull and the damping to the velocities.
        /// </summary>
        internal void IntegrateVelocity(float elapsed)
        {
            if ((this.flags & RigidBodyFlags.Static) != 0)
                return;

            this.velocity += this.acceleration * elapsed;

            // 1 / (1 + d dt) loses about d dt of the speed in a short step and never reverses it.
            this.velocity *= 1.0f / (1.0f + this.linearDamping * elapsed);
            this.Rotation *= 1.0f / (1.0f + this.angularDamping * elapsed);
        }

        /// <summary>
        /// Moves and turns the body by its velocities, taking its group and shapes along.
        /// </summary>
        internal void IntegratePosition(float elapsed)
        {
            if ((this.flags & RigidBodyFlags.Static) != 0)
                return;

            Vector3 position = this.collisionGroup.Position + this.velocity * elapsed;
            Matrix orientation = this.collisionGroup.Orientation;
            float speed = this.Rotation.Length();
            if (speed > 0.0f)
            {
                orientation *= Matrix.CreateFromAxisAngle(this.Rotation / speed, speed * elapsed);
                MatrixExtension.Orthonormalize(ref orientation);
            }
            this.collisionGroup.UpdateTransform(ref position, ref orientation);
        }

        /// <summary>
        /// With AutoDisable, a body slower than LinearMotionThreshold, turning included, for half
        /// a second goes to sleep and stops.
        /// </summary>
        internal void AttemptDeactivation(float elapsed)
        {
            if ((this.flags & RigidBodyFlags.AutoDisable) == 0)
                return;

            if (this.velocity.Length() < this.linearMotionThreshold && this.Rotation.Length() < this.linearMotionThreshold)
            {
                this.slowTime += elapsed;
                if (this.slowTime >= SleepTime)
                {
                    this.velocity = Vector3.Zero;
                    this.Rotation = Vector3.Zero;
                    this.Deactivate();
                }
            }
            else
            {
                this.slowTime = 0.0f;
            }
        }

        #endregion

        /// <summary>
        /// The constraints acting on a body; constraints add and remove themselves.
        /// </summary>
        public class ConstraintCollection : ReadOnlyCollection<Constraint>
        {
            internal ConstraintCollection() : base(new List<Constraint>())
            {
            }

            internal new IList<Constraint> Items
            {
                get { return base.Items; }
            }

            /// <summary>
            /// Marks every constraint unsolved, so the solver visits them again.
            /// </summary>
            internal void Reset()
            {
                for (int i = 0; i < this.Count; i++)
                    this.Items[i].satisfied = false;
            }
        }
    }
}
