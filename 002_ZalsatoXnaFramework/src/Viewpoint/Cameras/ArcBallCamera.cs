using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Input;

namespace Zalsato.Xna.Framework.Viewpoint.Cameras
{
    /// <summary>
    /// Represents an arc camera that stays at a specified distance and stares at a target.
    /// </summary>
    public class ArcBallCamera : Camera
    {
        private IInputService inputService;

        /// <summary>
        /// Gets or sets the look at target of the camera.
        /// </summary>
        public Vector3 Target;

        /// <summary>
        /// Gets or sets the minimum arc that the camera eye can be rotated. Defaults to -90 degrees.
        /// </summary>
        public float MinimumArc = -MathHelper.PiOver2;

        /// <summary>
        /// Gets or sets the maximum arc that the camera eye can be rotated. Defaults to 0.
        /// </summary>
        public float MaximumArc = 0;

        /// <summary>
        /// Gets or sets the minimum distance that the camera can stay from the target. Defaults to 50.
        /// </summary>
        public float MinimumDistance = 50;

        /// <summary>
        /// Gets or sets the maximum distance that the camera can stay from the target. Defaults to 200.
        /// </summary>
        public float MaximumDistance = 200;

        /// <summary>
        /// Initializes a new instance of the ArcBallCamera class.
        /// </summary>
        /// <param name="game">The game the camera belongs to.</param>
        /// <param name="name">The name of the camera.</param>
        public ArcBallCamera(Game game, string name)
            : base(game, name)
        {
        }

        protected IInputService InputService
        {
            get
            {
                return inputService;
            }
        }

        /// <summary>
        /// Initializes the camera, including fetching the input service, and calling base.Initialize.
        /// </summary>
        public override void Initialize()
        {
            this.inputService = Game.GetService<IInputService>();

            base.Initialize();
        }

        /// <summary>
        /// Rotates and zooms the camera around its target based on the current input.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Rates are per millisecond, so turning does not depend on frame rate. At 16 ms per
            // frame, 0.005 turns 0.08 rad and 0.5 zooms 8 units.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            float yaw, pitch, roll;
            // Angles are read back from Orientation so input adds to them. Roll is passed through
            // unchanged.
            MatrixExtension.Decompose(ref Orientation, out yaw, out pitch, out roll);

            float diffX = Position.X - Target.X;
            float diffY = Position.Y - Target.Y;
            float diffZ = Position.Z - Target.Z;

            // Current eye-to-target length, so changes made to Position or Target elsewhere are
            // kept.
            float distance = (float)Math.Sqrt(diffX * diffX + diffY * diffY + diffZ * diffZ);

            // Pitch Up and Down
            pitch -= InputService.GetGamePadLeftThumbStick(0).Y * elapsed * 0.005f;

            if (inputService.IsKeyDown(Keys.W))
            {
                pitch -= elapsed * 0.005f;
            }

            if (inputService.IsKeyDown(Keys.S))
            {
                pitch += elapsed * 0.005f;
            }

            // Clamped after stick and keys are combined. The defaults keep the eye between level
            // and straight overhead.
            pitch = MathHelper.Clamp(pitch, MinimumArc, MaximumArc);

            // Yaw around
            yaw += InputService.GetGamePadLeftThumbStick(0).X * elapsed * 0.005f;

            // Yaw has no limits, so the camera can circle the target indefinitely.
            if (inputService.IsKeyDown(Keys.A))
            {
                yaw -= elapsed * 0.005f;
            }
            
            if (inputService.IsKeyDown(Keys.D))
            {
                yaw += elapsed * 0.005f;
            }

            // Zoom Out and In
            distance += (InputService.GetGamePadRightTrigger(0) - InputService.GetGamePadLeftTrigger(0)) * elapsed * 0.5f;
            
            if (inputService.IsKeyDown(Keys.X))
            {
                distance -= elapsed * 0.5f;
            }
            
            if (inputService.IsKeyDown(Keys.C))
            {
                distance += elapsed * 0.5f;
            }

            // Clamped after triggers and keys are combined. The right trigger zooms out and the
            // left trigger zooms in.
            distance = MathHelper.Clamp(distance, MinimumDistance, MaximumDistance);

            // Must be rebuilt before Position, which reads its third row.
            Matrix.CreateFromYawPitchRoll(yaw, pitch, roll, out Orientation);

            // Places the eye along Orientation's backward axis (M31..M33), at the clamped distance
            // from Target, so it faces the target.
            Position.X = Target.X + Orientation.M31 * distance;
            Position.Y = Target.Y + Orientation.M32 * distance;
            Position.Z = Target.Z + Orientation.M33 * distance;

            // Called last so the base class sees the new Orientation and Position.
            base.Update(gameTime);
        }
    }
}
