using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Viewpoint
{
    /// <summary>
    /// Provides viewpoint functionality.
    /// </summary>
    public interface IViewpointService
    {
        /// <summary>
        /// Gets the active camera.
        /// </summary>
        /// <value>The active camera.</value>
        Camera ActiveCamera
        {
            // Expected to be one of Cameras.
            get;
        }

        /// <summary>
        /// Gets the cameras.
        /// </summary>
        /// <value>The cameras.</value>
        CameraCollection Cameras
        {
            get;
        }
    }
}
