/*
 * Checks the input component's key edges and the keyboard-driven cursor. Each test runs its body
 * through GameThread.Run, so a failed assertion is rethrown on the test's own thread. Keys are
 * held and let go through TestGames.Hold, and the input component reads them on its next update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Input;
using Zalsato.Xna.Framework.Viewpoint;

namespace Tests
{
    public class InputTests
    {
        [Fact]
        public void KeyPressesAndReleasesAreEdgesBetweenInputFrames()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    InputComponent input = new InputComponent(game);
                    input.Initialize();
                    // Initialize registers the component as the game's IInputService, so the
                    // service lookup returns this same instance.
                    Assert.Same(input, game.GetService<IInputService>());

                    TestGames.Hold(Keys.Tab);
                    // Tab was not down before this first update, so the frame counts as a press as
                    // well as a down.
                    input.Update(TestGames.Frame(1 / 60.0));
                    Assert.True(input.IsKeyPressed(Keys.Tab));
                    Assert.True(input.IsKeyDown(Keys.Tab));

                    // A frame later Tab is still held, so the press edge is gone but the key stays
                    // down.
                    input.Update(TestGames.Frame(1 / 60.0));
                    Assert.False(input.IsKeyPressed(Keys.Tab));
                    Assert.True(input.IsKeyDown(Keys.Tab));

                    // Hold with no keys lets Tab go, so the next update sees the release edge.
                    TestGames.Hold();
                    input.Update(TestGames.Frame(1 / 60.0));
                    Assert.True(input.IsKeyReleased(Keys.Tab));
                    Assert.True(input.IsKeyUp(Keys.Tab));
                    Assert.False(input.IsGamePadConnecting(0));
                }
            });
        }

        [Fact]
        public void TheCursorMovesWithTheKeysAndStaysInTheViewport()
        {
            GameThread.Run(() =>
            {
                using (Game game = TestGames.WithDevice())
                {
                    InputComponent input = new InputComponent(game);
                    input.Initialize();
                    new ViewpointComponent(game).Initialize();
                    CursorComponent cursor = new CursorComponent(game);
                    cursor.Initialize();
                    Vector2 start = cursor.Position;

                    TestGames.Hold(Keys.D);
                    // Input updates first so the cursor sees D held, and a half-second frame moves
                    // the cursor by Speed times 0.5 along +X.
                    input.Update(TestGames.Frame(0.5));
                    cursor.Update(TestGames.Frame(0.5));
                    Assert.Equal(start + new Vector2(cursor.Speed * 0.5f, 0), cursor.Position);

                    // Twenty more seconds pass with D held, and the cursor must stop at exactly
                    // the viewport width, not beyond it.
                    for (int i = 0; i < 40; i++)
                        cursor.Update(TestGames.Frame(0.5));
                    Assert.Equal(game.GraphicsDevice.Viewport.Width, cursor.Position.X);
                    TestGames.Hold();
                }
            });
        }
    }
}
