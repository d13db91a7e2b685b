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
        /// <summary>
        /// Four frames at 10 per second; frame n moves the bone "arm" n units along X.
        /// </summary>
        private static Animation Slide()
        {
            AnimationFrame[] frames = new AnimationFrame[4];
            for (int i = 0; i < frames.Length; i++)
            {
                AnimationChannel channel = new AnimationChannel { Name = "arm", Transform = Matrix.CreateTranslation(i, 0, 0) };
                frames[i] = new AnimationFrame { FrameNumber = i, Time = TimeSpan.FromSeconds(i / 10.0), Channels = new AnimationChannelCollection(new[] { channel }) };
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
                    List<ModelBone> bones = new List<ModelBone> { new ModelBone { Name = "arm", Index = 0, Transform = Matrix.Identity }, new ModelBone { Name = "end", Index = 1 } };
                    Model model = new Model(game.GraphicsDevice, bones, new List<ModelMesh>());

                    Animator looping = new Animator(model, Slide());
                    looping.Update(TestGames.Frame(0.25));
                    Assert.Equal(2, looping.Frame);
                    Assert.Equal(2, looping.Transforms[0].Translation.X);
                    looping.Update(TestGames.Frame(0.2));
                    Assert.Equal(0, looping.Frame);

                    Animator once = new Animator(model, Slide()) { Cycle = AnimationCycle.Once };
                    once.Update(TestGames.Frame(1));
                    Assert.Equal(3, once.Frame);
                    Assert.Equal(0, once.Speed);
                }
            });
        }
    }
}
