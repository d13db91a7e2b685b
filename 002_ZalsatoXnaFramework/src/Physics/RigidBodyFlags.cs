using System;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Specifies options for a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/>.
    /// </summary>
    [Flags]
    public enum RigidBodyFlags
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Disables a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/>.
        /// </summary>
        Disabled = 1,
        /// <summary>
        /// Automatically disables a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/>.
        /// </summary>
        AutoDisable = 2,
        /// <summary>
        /// Specifies that a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/> is static.
        /// </summary>
        Static = 4,
        /// <summary>
        /// Prevents response to a <see cref="T:Zalsato.Xna.Framework.Physics.RigidBody"/>.
        /// </summary>
        NoResponse = 8,
    }
}
