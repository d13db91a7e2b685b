using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Represents a joint between two rigid bodies that constrains relative linear movement.
    /// </summary>
    [Obsolete( "Use the PointToPointConstraint class instead." )]
    public class Joint : PointToPointConstraint
    {
        /// <summary>
        /// Initializes a new instance of the Joint class.
        /// </summary>
        public Joint() : base()
        {
        }

        /// <summary>
        /// Gets or sets the maximum allowable length enforced by the constraint.
        /// </summary>
        [Obsolete( "Use the PointToPointConstraint.Tolerance property instead." )]
        public float ErrorTolerance
        {
            get
            {
                // Forwards to the base Tolerance, so both properties always read and write the
                // same value.
                return base.Tolerance;
            }
            set
            {
                // Writing here changes PointToPointConstraint.Tolerance directly; no separate copy
                // is kept.
                base.Tolerance = value;
            }
        }
    }
}
