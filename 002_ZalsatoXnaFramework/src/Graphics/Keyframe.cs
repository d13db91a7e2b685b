/*
 * Holds one animation keyframe: a bone index and a time fixed at construction, plus a public,
 * writable Transform matrix. KeyframeReader lets the content pipeline build keyframes by reading
 * an int, a TimeSpan and a Matrix, in that order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Zalsato.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Graphics {
    public class Keyframe {
        int boneIndex;
        TimeSpan time;
        public Matrix Transform;

        public Keyframe(int boneIndex, TimeSpan time, Matrix transform) {
            this.boneIndex = boneIndex;
            this.time = time;
            Transform = transform;
        }

        public int BoneIndex {
            get { return boneIndex; }
        }

        public TimeSpan Time {
            get { return time; }
        }

        internal static Keyframe Read(ContentReader input) {
            // Read the keyframe data. Notice how these read functions correspond
            // exactly to the features we defined in Keyframe.cs.
            return new Keyframe(input.ReadObject<int>(), input.ReadObject<TimeSpan>(), input.ReadObject<Matrix>());
        }
    }

    public class KeyframeReader : ContentTypeReader<Keyframe> {
        /// <summary>
        /// Ignores existingInstance and always returns a new keyframe.
        /// </summary>
        protected override Keyframe Read(ContentReader input, Keyframe existingInstance) {
            return Keyframe.Read(input);
        }
    }
}
