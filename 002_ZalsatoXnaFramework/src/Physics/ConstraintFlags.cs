namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Specifies options for a <see cref="T:Zalsato.Xna.Framework.Physics.Constraint"/>.
    /// </summary>
    public enum ConstraintFlags
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Disables a <see cref="T:Zalsato.Xna.Framework.Physics.Constraint"/>.
        /// </summary>
        Disabled = 1,
        /// <summary>
        /// Registers a <see cref="T:Zalsato.Xna.Framework.Physics.Constraint"/>.
        /// </summary>
        Registered = 2,
    }
}
