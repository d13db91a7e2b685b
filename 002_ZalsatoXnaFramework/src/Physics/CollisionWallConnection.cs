/*
 * Holds only a public, mutable Position field and has no behavior of its own.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Zalsato.Xna.Framework.Physics
{
    public class CollisionWallConnection
    {
        public Vector3 Position;
    }
}
