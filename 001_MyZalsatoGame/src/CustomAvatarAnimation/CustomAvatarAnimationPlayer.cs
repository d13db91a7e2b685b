using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Zalsato.Xna.Framework.Graphics;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// Plays a keyframe animation on the avatar's bones. Each bone keeps the transform of its
    /// latest keyframe, relative to its bind pose; a bone with none so far stays in the bind pose.
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        private string name;
        private TimeSpan length;
        private List<Keyframe> keyframes;
        private Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];
        private TimeSpan currentPosition;
        /// <summary>
        /// The first keyframe not yet applied.
        /// </summary>
        private int nextKeyframe;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.name = name;
            this.length = length;
            this.keyframes = keyframes;
            Rewind();
        }

        public string Name
        {
            get { return name; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// Setting it starts the animation again from that point.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                Rewind();
                currentPosition = value;
                ApplyKeyframes();
            }
        }

        /// <summary>
        /// Moves on by elapsed. Past the end, a looping animation starts again from the
        /// beginning; otherwise it stops at Length.
        /// </summary>
        public void Update(TimeSpan elapsed, bool loop)
        {
            TimeSpan position = currentPosition + elapsed;
            if (position >= length)
            {
                if (loop && length > TimeSpan.Zero)
                {
                    position = TimeSpan.FromTicks(position.Ticks % length.Ticks);
                    Rewind();
                }
                else
                {
                    position = length;
                }
            }
            currentPosition = position;
            ApplyKeyframes();
        }

        private void Rewind()
        {
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;
            currentPosition = TimeSpan.Zero;
            nextKeyframe = 0;
        }

        private void ApplyKeyframes()
        {
            while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentPosition)
            {
                Keyframe keyframe = keyframes[nextKeyframe++];
                boneTransforms[keyframe.BoneIndex] = keyframe.Transform;
            }
        }
    }
}
