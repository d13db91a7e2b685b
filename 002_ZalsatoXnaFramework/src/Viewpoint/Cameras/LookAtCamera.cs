/*
 * Camera that turns every frame to face a position supplied by a callback. It keeps its own
 * position and uses CameraUp as the reference up direction.
 */
using System;

using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint.Cameras
{
    public class LookAtCamera : Camera
    {
        #region Fields

        /// <summary>
        /// Queried once per Update; it is never null, because the constructor rejects null.
        /// </summary>
        private ICameraCallback callback;

        public Vector3 CameraUp = Vector3.Up;

        #endregion Fields



        #region Methods

        public LookAtCamera(Game game, string name, ICameraCallback callback)
            : base(game, name)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            this.callback = callback;
        }

        public override void Update(GameTime gameTime)
        {
            Vector3 targetPosition = Vector3.Zero;
            Matrix targetOrientation = Matrix.Identity;
            // Only the position is used; the returned orientation is ignored.
            callback.GetTransform(ref targetPosition, ref targetOrientation);

            // Build camera orientation. A target straight above or below the camera, or at its
            // position, gives no Right vector, so the last orientation is kept.
            if (Vector3.Cross(targetPosition - Position, CameraUp) != Vector3.Zero)
            {
                Orientation.Forward = Vector3.Normalize(targetPosition - Position);
                Orientation.Right = Vector3.Normalize(Vector3.Cross(Orientation.Forward, CameraUp));
                // Right and Forward are unit length and perpendicular, so Up comes out unit length
                // without normalizing.
                Orientation.Up = Vector3.Cross(Orientation.Right, Orientation.Forward);
            }

            // Runs after the orientation is set, so the base update sees this frame's direction.
            base.Update(gameTime);
        }

        #endregion Methods
    }
}
