/*
 * Flies a camera using player one's gamepad and the keyboard. Initialize fetches the input service
 * that Update needs, so Initialize must run first. Each Update breaks Orientation into heading,
 * pitch and roll, turns it with the right stick while the left shoulder is held and rebuilds
 * Orientation. It then moves Position along the rows of the new orientation before the base Update
 * runs.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Input;

#endregion

namespace Zalsato.Xna.Framework.Viewpoint.Cameras
{
    public class FreeLookCamera : Camera
    {
        private IInputService inputService;

        public FreeLookCamera(Game game, string name) : base(game, name)
        {

        }

        protected IInputService InputService
        {
            get { return inputService; }
        }

        Vector2[] mouseSmoothingCache = new Vector2[10];

        public override void Initialize()
        {
            inputService = this.Game.GetService<IInputService>();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            float heading, pitch, roll;

            // Orientation and Position are passed by reference, so they are fields of the base
            // camera. Orientation is rebuilt from the three angles every frame, even when there is
            // no stick input.
            MatrixExtension.Decompose(ref Orientation, out heading, out pitch, out roll);

            if (InputService.IsGamePadButtonDown((int)PlayerIndex.One, Buttons.LeftShoulder))
            {
                // For the same stick deflection, heading turns ten times faster than pitch.
                heading -= (InputService.GetGamePadRightThumbStick((int)PlayerIndex.One).X) * elapsedTime * 10;
                pitch -= (InputService.GetGamePadRightThumbStick((int)PlayerIndex.One).Y) * elapsedTime;
            }
            Matrix.CreateFromYawPitchRoll(heading, pitch, roll, out Orientation);

            bool shouldUseStick = InputService.IsGamePadButtonDown((int)PlayerIndex.One, Buttons.LeftShoulder);

            // Moves at 40 units per second, which is about 0.67 units per frame at 60 frames per
            // second.
            float moveSpeed = elapsedTime * 40;

            float forward = 0;
            if (shouldUseStick)
            {
                // Stick and keys add together. W subtracts from forward, so pushing the stick up
                // or holding W moves against the orientation's third row.
                forward = -InputService.GetGamePadLeftThumbStick((int)PlayerIndex.One).Y * moveSpeed;
            }
            if (inputService.IsKeyDown(Keys.W))
            {
                forward -= moveSpeed;
            }
            if (inputService.IsKeyDown(Keys.S))
            {
                forward += moveSpeed;
            }
            float right = 0;
            if (shouldUseStick)
            {
                right = InputService.GetGamePadLeftThumbStick((int)PlayerIndex.One).X * moveSpeed;
            }
            if (inputService.IsKeyDown(Keys.A))
            {
                right -= moveSpeed;
            }
            if (inputService.IsKeyDown(Keys.D))
            {
                right += moveSpeed;
            }

            float up = 0;
            if (shouldUseStick)
            {
                up = (InputService.GetGamePadRightTrigger((int)PlayerIndex.One) - InputService.GetGamePadLeftTrigger((int)PlayerIndex.One)) * elapsedTime * 40;
            }
            if (inputService.IsKeyDown(Keys.X))
            {
                up -= moveSpeed;
            }
            if (inputService.IsKeyDown(Keys.C))
            {
                up += moveSpeed;
            }
            
            // Forward motion follows the third row (M31–M33) and right motion the first row
            // (M11–M13). Up is added to world Y without rotation, so it stays vertical whatever
            // the pitch.
            Position.X += (Orientation.M31 * forward) + (Orientation.M11 * right);
            Position.Y += (Orientation.M32 * forward) + (Orientation.M12 * right);
            Position.Z += (Orientation.M33 * forward) + (Orientation.M13 * right);
            Position.Y += up;

            base.Update(gameTime);
        }
    }
}
