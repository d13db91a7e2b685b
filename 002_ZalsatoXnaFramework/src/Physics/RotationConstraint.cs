/*
 * Pulls a rigid body's rotation toward TargetRotation by a fraction of the remaining gap during
 * each solve. PreStep clears the satisfied flag and Solve moves the rotation. While the constraint
 * is registered, it lists itself in the body's constraints; the RigidBody setter and OnAdded and
 * OnRemoved keep that list in step.
 */
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics {
    public class RotationConstraint : Constraint {
        private RigidBody rigidBody;
        public RigidBody RigidBody {
            get { return rigidBody; }
            set {
                // Before registration only the field changes; OnAdded later adds the constraint to
                // the body's list.
                if ((Flags & ConstraintFlags.Registered) == ConstraintFlags.Registered) {
                    if (rigidBody != null) {
                        rigidBody.Constraints.Items.Remove(this);
                    }
                    if (value != null) {
                        value.Constraints.Items.Add(this);
                    }
                }
                rigidBody = value;
            }
        }

        public Vector3 TargetRotation;

        public float TimeScale = 0.2f;

        protected internal override void OnAdded() {
            base.OnAdded();
            if (rigidBody != null) {
                rigidBody.Constraints.Items.Add(this);
            }
        }

        protected internal override void OnRemoved() {
            base.OnRemoved();
            if (rigidBody != null) {
                rigidBody.Constraints.Items.Remove(this);
            }
        }

        protected internal override void PreStep(float elapsed) {
            satisfied = false;
        }

        /// <summary>
        /// rigidBody must be set before Solve runs, since it is read without a null check; returns
        /// true only when the rotation was actually changed.
        /// </summary>
        protected internal override bool Solve(float elapsed) {
            // mark this constraint as satisfied
            satisfied = true;

            // what if the rigid body is disabled?
            if ((rigidBody.Flags & RigidBodyFlags.Disabled) == RigidBodyFlags.Disabled) {
                return false;
            }

            // determine offset
            elapsed *= TimeScale;
            // Each step covers the fraction elapsed times TimeScale of the remaining gap; with
            // TimeScale 0.2, elapsed 0.5, target X 1 and current X 0, deltaX is 0.1.
            float deltaX = (TargetRotation.X - rigidBody.Rotation.X) * elapsed;
            float deltaY = (TargetRotation.Y - rigidBody.Rotation.Y) * elapsed;
            float deltaZ = (TargetRotation.Z - rigidBody.Rotation.Z) * elapsed;

            // is there a difference?
            if ((deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ) <= 0.000000000001f) {
                return false;
            }

            // apply rotation change
            rigidBody.Rotation.X += deltaX;
            rigidBody.Rotation.Y += deltaY;
            rigidBody.Rotation.Z += deltaZ;

            // make sure we do not cause penetrations
            rigidBody.CollisionGroup.Collisions.Reset();
            rigidBody.Constraints.Reset();

            return true;
        }
    }
}
