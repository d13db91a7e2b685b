using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint
{
    /// <summary>
    /// Provides a callback mechanism for <see cref="T:Zalsato.Xna.Framework.Viewpoint.Camera"/>.
    /// </summary>
    public interface ICameraCallback
    {
        /// <summary>
        /// Gets the current position and orientation of the source.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="orientation">The orientation.</param>
        void GetTransform(ref Vector3 position, ref Matrix orientation);
    }
}
