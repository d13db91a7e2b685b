namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Finds the contact between two shapes of given types and reports it to the context. The
    /// collision system passes the shape whose <see cref="CollisionShapeType"/> is lower first.
    /// </summary>
    public abstract class CollisionDetector
    {
        public abstract void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context);
    }
}
