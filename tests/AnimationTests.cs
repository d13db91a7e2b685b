/*
 * Tests an Animator playing a four-frame slide over a three-bone model: looping wraps time past
 * the clip's length, a negative speed with interpolation plays the loop backward, a once-only
 * player halts on its last frame, and a zero-length loop still returns. Each case builds its own
 * Animator from a fresh Slide(), so no state passes between them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Zalsato.Xna.Framework.Graphics;

namespace Tests
{
    public class AnimationTests
    {
        private static readonly string[] BoneNames = { "root", "arm", "end" };

        /// <summary>
        /// Four frames at 10 per second; frame n moves each bone n units along X.
        /// </summary>
        private static Animation Slide()
        {
            AnimationFrame[] frames = new AnimationFrame[4];
            for (int i = 0; i < frames.Length; i++)
            {
                // Frame i moves every bone by i along X, so any bone's X shows which frame, or
                // which blend of two frames, is posed.
                AnimationChannel[] channels = Array.ConvertAll(BoneNames, name => new AnimationChannel { Name = name, Transform = Matrix.CreateTranslation(i, 0, 0) });
                frames[i] = new AnimationFrame { FrameNumber = i, Time = TimeSpan.FromSeconds(i / 10.0), Channels = new AnimationChannelCollection(channels) };
            }
            return new Animation { Name = "slide", FrameRate = 10, Duration = TimeSpan.FromSeconds(0.4), Frames = new Animation.AnimationFrameCollection(frames) };
        }

        [Fact]
        public void AnAnimatorLoopsAndAOnceAnimatorStopsAtTheEnd()
        {
            GameThread.Run(() =>
            {
                using (Game game = TestGames.WithDevice())
                {
                    List<ModelBone> bones = new List<ModelBone>();
                    foreach (string name in BoneNames)
                    {
                        bones.Add(new ModelBone { Name = name, Index = bones.Count, Transform = Matrix.Identity });
                    }
                    Model model = new Model(game.GraphicsDevice, bones, new List<ModelMesh>());

                    Animator looping = new Animator(model, Slide());
                    // 0.25 s falls between frame 2 at 0.2 s and frame 3 at 0.3 s, so frame 2
                    // shows.
                    looping.Update(TestGames.Frame(0.25));
                    Assert.Equal(2, looping.Frame);
                    Assert.Equal(2, looping.Transforms[0].Translation.X);
                    Assert.Equal(2, looping.Transforms[2].Translation.X);
                    // 0.25 + 0.2 = 0.45 s wraps past the 0.4 s length to 0.05 s, which falls
                    // inside frame 0.
                    looping.Update(TestGames.Frame(0.2));
                    Assert.Equal(0, looping.Frame);

                    // Played backward from 0 s, the loop reaches 0.23 s, then 0.05 s, between
                    // frames 0 and 1: the pose at a time is the same in either direction.
                    Animator backward = new Animator(model, Slide()) { Interpolate = true, Speed = -1 };
                    backward.Update(TestGames.Frame(0.17));
                    // 0.23 s is 30 percent of the way from frame 2 to frame 3, so X is 2 + 0.3 =
                    // 2.3; the last argument compares to three decimals.
                    Assert.Equal(2.3, backward.Transforms[2].Translation.X, 3);
                    backward.Update(TestGames.Frame(0.18));
                    Assert.Equal(0.5, backward.Transforms[2].Translation.X, 3);

                    Animator once = new Animator(model, Slide()) { Cycle = AnimationCycle.Once };
                    // One second overshoots the 0.4 s clip, so the player stops on frame 3 and
                    // sets its speed to zero.
                    once.Update(TestGames.Frame(1));
                    Assert.Equal(3, once.Frame);
                    Assert.Equal(0, once.Speed);

                    // A looping animation of no length stays on its first frame.
                    Animation still = Slide();
                    still.Duration = TimeSpan.Zero;
                    Animator pose = new Animator(model, still);
                    // The update runs on a worker with a five-second wait, so the test fails
                    // rather than blocks if this update never returns.
                    Assert.True(System.Threading.Tasks.Task.Run(() => pose.Update(TestGames.Frame(0.25))).Wait(5000));
                    Assert.Equal(0, pose.Frame);
                }
            });
        }
    }
}
