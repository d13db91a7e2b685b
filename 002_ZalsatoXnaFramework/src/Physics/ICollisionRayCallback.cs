namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Provides a callback mechanism for identifying rays that are not to be tested against a given collision group.
    /// </summary>
    public interface ICollisionRayCallback
    {
        /// <summary>
        /// Retrieves whether a given ray as described by <paramref name="collisionGroup" /> should be excluded for further ray casting.
        /// </summary>
        /// <param name="collisionGroup">The collision group to compare.</param>
        /// <returns><see langword="true"/> if the ray described by <paramref name="collisionGroup" /> passed; otherwise <see langword="false"/> 
        /// if the ray should be excluded from further ray casting.</returns>
        bool CanCompare(CollisionGroup collisionGroup);
    }
}
