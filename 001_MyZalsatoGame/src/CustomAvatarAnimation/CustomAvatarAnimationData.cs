using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Zalsato.Xna.Framework.Graphics;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// An avatar animation as stored in content: keyframes of bone transforms, in time order, over
    /// a length of time.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Name = name;
            Length = length;
            Keyframes = keyframes;
        }

        public string Name { get; private set; }

        public TimeSpan Length { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>
    /// Reads the name, the length in ticks, the keyframe count, then each keyframe's bone index,
    /// time in ticks and transform.
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            string name = input.ReadString();
            TimeSpan length = TimeSpan.FromTicks(input.ReadInt64());
            List<Keyframe> keyframes = new List<Keyframe>(input.ReadInt32());
            for (int i = 0; i < keyframes.Capacity; i++)
            {
                int bone = input.ReadInt32();
                TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
            }
            return new CustomAvatarAnimationData(name, length, keyframes);
        }
    }
}
