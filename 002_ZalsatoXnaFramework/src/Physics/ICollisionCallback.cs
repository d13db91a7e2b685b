using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Provides a callback mechanism for checking for collision between two <see cref="T:Zalsato.Xna.Framework.Physics.CollisionShape"/> instances.
    /// </summary>
    public interface ICollisionCallback
    {
        /// <summary>
        /// Determines whether two <see cref="T:Zalsato.Xna.Framework.Physics.CollisionShape"/> instances have collided.
        /// </summary>
        /// <param name="shape0">One of the collision shapes.</param>
        /// <param name="shape1">The other collision shape.</param>
        /// <param name="normal">The normal in-between the two shapes.</param>
        /// <param name="points">The contact points.</param>
        /// <returns>
        /// <see langword="true"/> if the two <see cref="T:Zalsato.Xna.Framework.Physics.CollisionShape"/> 
        /// instances have collided; otherwise <see langword="false"/>.
        /// </returns>
        bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, System.Collections.Generic.IList<CollisionPoint> points);
    }
}
