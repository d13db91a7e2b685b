using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Links two bodies so their centres stay no farther apart than Tolerance. Set the bodies
    /// before adding the constraint to a physics component.
    /// </summary>
    public class PointToPointConstraint : Constraint
    {
        /// <summary>
        /// The share of a stretch beyond Tolerance taken back in one step.
        /// </summary>
        private const float BiasFactor = 0.2f;

        private RigidBody rigidBody0;
        private RigidBody rigidBody1;
        private float tolerance;
        private Vector3 axis;
        private float stretch;

        public PointToPointConstraint()
        {
        }

        public RigidBody RigidBody0
        {
            get { return this.rigidBody0; }
            set { this.rigidBody0 = value; }
        }

        public RigidBody RigidBody1
        {
            get { return this.rigidBody1; }
            set { this.rigidBody1 = value; }
        }

        /// <summary>
        /// The longest distance allowed between the two centres.
        /// </summary>
        public float Tolerance
        {
            get { return this.tolerance; }
            set { this.tolerance = value; }
        }

        protected internal override void OnAdded()
        {
            base.OnAdded();
            this.rigidBody0.Constraints.Items.Add(this);
            this.rigidBody1.Constraints.Items.Add(this);
        }

        protected internal override void OnRemoved()
        {
            base.OnRemoved();
            this.rigidBody0.Constraints.Items.Remove(this);
            this.rigidBody1.Constraints.Items.Remove(this);
        }

        protected internal override void PreStep(float elapsed)
        {
            this.satisfied = false;
            this.axis = this.rigidBody1.Position - this.rigidBody0.Position;
            float distance = this.axis.Length();
            this.stretch = distance - this.tolerance;
            if (distance > 0.0f)
                this.axis /= distance;
        }

        protected internal override bool Solve(float elapsed)
        {
            this.satisfied = true;
            if (this.stretch <= 0.0f)
                return false;

            float inverseMass = this.rigidBody0.InverseMass + this.rigidBody1.InverseMass;
            if (inverseMass == 0.0f)
                return false;

            // The bodies may part at no more than the speed that takes back part of the stretch.
            float parting = Vector3.Dot(this.rigidBody1.Velocity - this.rigidBody0.Velocity, this.axis);
            float wanted = -this.stretch * BiasFactor / elapsed;
            if (parting <= wanted + 1e-4f)
                return false;

            Vector3 impulse = this.axis * ((parting - wanted) / inverseMass);
            this.rigidBody0.ApplyImpulse(impulse, Vector3.Zero);
            this.rigidBody1.ApplyImpulse(-impulse, Vector3.Zero);
            // Anything else on the two bodies is solved again against the new velocities.
            this.rigidBody0.CollisionGroup.Collisions.Reset();
            this.rigidBody0.Constraints.Reset();
            this.rigidBody1.CollisionGroup.Collisions.Reset();
            this.rigidBody1.Constraints.Reset();
            return true;
        }
    }
}
