using System;
using System.Collections;

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MyZalsatoGame
{
    /// <summary>
    /// Hashtable keyed by Key. The getters cast the stored object, so a value of another type put
    /// under a key through the indexer makes its getter throw.
    /// </summary>
    public class RigidBodyProperties : Hashtable
    {
        /*Default values for the members of the RigidBodyProperties class*/
        private const float DEFAULT_ANGULAR_DAMPING = 0.3f;
        private const float DEFAULT_DENSITY = 1f;
        private const float DEFAULT_LINEAR_DAMPING = 0.3f;
        /// <summary>
        /// Vector3 is a struct, so each instance stores its own copy of these defaults.
        /// </summary>
        private static Vector3 DEFAULT_ROTATION = Vector3.Zero;
        private static Vector3 DEFAULT_VELOCITY = Vector3.Zero;


        /// <summary>
        /// Key enumerator used to represent the various properties of a Rigid Body.
        /// </summary>
        public enum Key
        {
            ANGULAR_DAMPING, DENSITY, LINEAR_DAMPING, ROTATION, VELOCITY
        }

        /// <summary>
        /// Constructs a new rigid body properties Hashtable with default values for AngularDamping, Density, LinearDamping, Rotation, and Velocity.
        /// </summary>
        public RigidBodyProperties()
        {
            // All five keys are filled here, because a getter on a missing key would try to unbox
            // null.
            this.AngularDamping = DEFAULT_ANGULAR_DAMPING;
            this.Density = DEFAULT_DENSITY;
            this.LinearDamping = DEFAULT_LINEAR_DAMPING;
            this.Rotation = DEFAULT_ROTATION;
            this.Velocity = DEFAULT_VELOCITY;
        }

        /// <summary>
        /// Gets and sets the angular damping.
        /// </summary>
        public float AngularDamping
        {
            get
            {
                return (float)this[Key.ANGULAR_DAMPING];
            }
            set
            {
                // Range is inclusive 0 to 1. The throw happens before any change, so the previous
                // value stays.
                if (value < 0 || value > 1.0)
                {
                    throw new ArgumentException("AngularDamping must be between 0.0 and 1.0");
                }
                // Hashtable.Add throws on a duplicate key, so any existing entry is removed first.
                if (this.ContainsKey(Key.ANGULAR_DAMPING))
                {
                    this.Remove(Key.ANGULAR_DAMPING);
                }
                this.Add(Key.ANGULAR_DAMPING, value);
            }
        }

        /// <summary>
        /// Gets and sets the density.
        /// </summary>
        public float Density
        {
            get
            {
                return (float)this[Key.DENSITY];
            }
            set
            {
                // No range check: any float, including zero or negative, is accepted.
                if (this.ContainsKey(Key.DENSITY))
                {
                    this.Remove(Key.DENSITY);
                }
                this.Add(Key.DENSITY, value);
            }
        }

        /// <summary>
        /// Gets and sets the linear damping
        /// </summary>
        public float LinearDamping
        {
            get
            {
                return (float)this[Key.LINEAR_DAMPING];
            }
            set
            {
                if (value < 0 || value > 1.0)
                {
                    throw new ArgumentException("LinearDamping must be between 0.0 and 1.0");
                }
                if (this.ContainsKey(Key.LINEAR_DAMPING))
                {
                    this.Remove(Key.LINEAR_DAMPING);
                }
                this.Add(Key.LINEAR_DAMPING, value);
            }
        }

        /// <summary>
        /// Gets and sets the rotation
        /// </summary>
        public Vector3 Rotation
        {
            get { return (Vector3)this[Key.ROTATION]; }
            set
            {
                if (this.ContainsKey(Key.ROTATION))
                {
                    this.Remove(Key.ROTATION);
                }
                this.Add(Key.ROTATION, value);
            }
        }

        /// <summary>
        /// Gets and sets the velocity
        /// </summary>
        public Vector3 Velocity
        {
            get { return (Vector3)this[Key.VELOCITY]; }
            set
            {
                if (this.ContainsKey(Key.VELOCITY))
                {
                    this.Remove(Key.VELOCITY);
                }
                this.Add(Key.VELOCITY, value);
            }
        }
    }
}
