namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Base of the constraints the physics component solves together with the collisions.
    /// </summary>
    public abstract class Constraint
    {
        private ConstraintFlags flags;

        /// <summary>
        /// Set by Solve once the constraint holds; cleared by PreStep and whenever a body it acts
        /// on is moved by another solve.
        /// </summary>
        protected internal bool satisfied;

        public ConstraintFlags Flags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        /// <summary>
        /// Called when the constraint is added to a physics component.
        /// </summary>
        protected internal virtual void OnAdded()
        {
            this.flags |= ConstraintFlags.Registered;
        }

        /// <summary>
        /// Called when the constraint is removed from a physics component.
        /// </summary>
        protected internal virtual void OnRemoved()
        {
            this.flags &= ~ConstraintFlags.Registered;
        }

        /// <summary>
        /// Prepares a solve pass.
        /// </summary>
        protected internal abstract void PreStep(float elapsed);

        /// <summary>
        /// Corrects the bodies' velocities; true when it changed any.
        /// </summary>
        protected internal abstract bool Solve(float elapsed);
    }
}
