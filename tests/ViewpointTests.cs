/*
 * Builds a viewpoint component with cameras inside GameThread.Run and checks which camera is
 * active and the view it yields. A look-at camera must match the framework's CreateLookAt result
 * and have a perspective projection. Enabling, disabling, a duplicate name and removal must each
 * move the active camera as asserted. AssertClose compares matrices with a tolerance over the
 * elements a view fills.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework.Viewpoint;
using Zalsato.Xna.Framework.Viewpoint.Cameras;

namespace Tests
{
    public class ViewpointTests
    {
        /// <summary>
        /// Reports only a position and leaves orientation untouched, so the look-at camera's
        /// direction comes from this point alone.
        /// </summary>
        private class Target : ICameraCallback
        {
            public Vector3 Position;

            public void GetTransform(ref Vector3 position, ref Matrix orientation)
            {
                position = Position;
            }
        }

        [Fact]
        public void TheActiveLookAtCameraTurnsToItsTarget()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    ViewpointComponent viewpoint = new ViewpointComponent(game);
                    Target target = new Target { Position = new Vector3(10, 0, 0) };
                    LookAtCamera camera = new LookAtCamera(game, "Look", target);
                    camera.Position = new Vector3(0, 0, 30);
                    viewpoint.Cameras.Add(camera);
                    viewpoint.Initialize();

                    viewpoint.Update(TestGames.Frame(1 / 60.0));

                    Assert.Same(camera, viewpoint.ActiveCamera);
                    Matrix expected = Matrix.CreateLookAt(camera.Position, new Vector3(10, 0, 0), Vector3.Up);
                    AssertClose(expected, camera.View);
                    // An M34 of -1 marks the framework's right-handed perspective projection, and
                    // a positive M11 shows a horizontal scale with its sign kept.
                    Assert.True(camera.Projection.M11 > 0 && Math.Abs(camera.Projection.M34 + 1) < 1e-5f);

                    // A target straight above gives no direction to turn to: the camera keeps its
                    // last one.
                    target.Position = camera.Position + new Vector3(0, 20, 0);
                    viewpoint.Update(TestGames.Frame(1 / 60.0));
                    // Still compared with the view toward (10, 0, 0), so the earlier view must
                    // survive the degenerate frame.
                    AssertClose(expected, camera.View);
                }
            });
        }

        [Fact]
        public void EnablingACameraMakesItTheOnlyEnabledAndActiveOne()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    ViewpointComponent viewpoint = new ViewpointComponent(game);
                    StaticCamera first = new StaticCamera(game, "First");
                    StaticCamera second = new StaticCamera(game, "Second");
                    viewpoint.Cameras.Add(first);
                    viewpoint.Cameras.Add(second);

                    // Nothing was enabled by hand, yet the test expects the last added camera to
                    // be active and the first one disabled.
                    Assert.Same(second, viewpoint.ActiveCamera);
                    Assert.False(first.Enabled);

                    // Cameras are looked up by the name given at construction, which is also why a
                    // second "First" is refused by Add below.
                    viewpoint.Cameras["First"].Enabled = true;
                    Assert.Same(first, viewpoint.ActiveCamera);
                    Assert.False(second.Enabled);

                    // A disabled active camera stays active but is no longer updated.
                    first.Enabled = false;
                    first.Position = new Vector3(0, 0, 5);
                    viewpoint.Update(TestGames.Frame(1 / 60.0));
                    Assert.Same(first, viewpoint.ActiveCamera);
                    // The frame skipped the disabled camera, so its view is the identity, not one
                    // built from the new position.
                    Assert.Equal(Matrix.Identity, first.View);

                    Assert.Throws<ArgumentException>(() => viewpoint.Cameras.Add(new StaticCamera(game, "First")));

                    // A removed camera is no longer the active one.
                    viewpoint.Cameras.Remove(first);
                    Assert.Null(viewpoint.ActiveCamera);
                }
            });
        }

        /// <summary>
        /// Compares the rotation part and the translation row within 1e-4, skipping the fourth
        /// column, which view matrices fill with 0, 0, 0, 1.
        /// </summary>
        private static void AssertClose(Matrix expected, Matrix actual)
        {
            float[] e = { expected.M11, expected.M12, expected.M13, expected.M21, expected.M22, expected.M23, expected.M31, expected.M32, expected.M33, expected.M41, expected.M42, expected.M43 };
            float[] a = { actual.M11, actual.M12, actual.M13, actual.M21, actual.M22, actual.M23, actual.M31, actual.M32, actual.M33, actual.M41, actual.M42, actual.M43 };
            for (int i = 0; i < e.Length; i++)
                Assert.True(Math.Abs(e[i] - a[i]) < 1e-4f, $"element {i}: expected {e[i]}, got {a[i]}");
        }
    }
}
