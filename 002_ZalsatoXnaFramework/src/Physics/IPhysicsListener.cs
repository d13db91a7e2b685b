namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Provides a callback mechanism for physics calculations.
    /// </summary>
    public interface IPhysicsListener
    {
        /// <summary>
        /// Called before physics calculations have taken place.
        /// </summary>
        /// <param name="elapsed">The feedback elapsed update time provided by <see cref="T:Zalsato.Xna.Framework.Physics.PhysicsSimulator"/>.</param>
        void PreStep(float elapsed);

        /// <summary>
        /// Called after physics calculations have taken place.
        /// </summary>
        /// <param name="elapsed">The feedback elapsed update time provided by <see cref="T:Zalsato.Xna.Framework.Physics.PhysicsSimulator"/>.</param>
        void PostStep(float elapsed);
    }
}
