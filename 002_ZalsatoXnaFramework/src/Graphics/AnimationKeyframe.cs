using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Represents the transformation description of a bone at a specific point in time.
    /// </summary>
    public class AnimationKeyframe
    {
        TimeSpan time;
        Vector3 translate;
        Vector3 scale;
        Quaternion orientation;
        Matrix transform;

        /// <summary>
        /// Gets the time of the keyframe.
        /// </summary>
        public TimeSpan Time
        {
            get { return time; }
            internal set { time = value; }
        }

        /// <summary>
        /// Gets the translation of the keyframe.
        /// </summary>
        public Vector3 Translate
        {
            get { return translate; }
            internal set { translate = value; }
        }

        /// <summary>
        /// Gets the scale of the keyframe.
        /// </summary>
        public Vector3 Scale
        {
            get { return scale; }
            internal set { scale = value; }
        }

        /// <summary>
        /// Gets the orientation (rotation) of the keyframe.
        /// </summary>
        public Quaternion Orientation
        {
            get { return orientation; }
            internal set { orientation = value; }
        }

        /// <summary>
        /// Gets the transform of the channel.
        /// </summary>
        public Matrix Transform
        {
            get { return transform; }
            internal set { transform = value; }
        }
        /// <summary>
        /// Fields are read in a fixed order: time, translation, scale, orientation, then the full
        /// matrix. The content writer must emit them in exactly this order.
        /// </summary>
        internal static AnimationKeyframe Read( ContentReader input )
        {
            if ( input == null )
            {
                throw new ArgumentNullException( "input" );
            }

            AnimationKeyframe keyframe = new AnimationKeyframe( );
            // The time is read as a general object rather than a primitive, so the stream carries
            // it in the object format and not as a raw number.
            keyframe.Time = input.ReadObject<TimeSpan>( );
            keyframe.Translate = input.ReadVector3( );
            keyframe.Scale = input.ReadVector3( );
            keyframe.Orientation = input.ReadQuaternion( );
            // The matrix is stored alongside its parts and is not rebuilt from them, so it need
            // not agree with the separate translation, scale and orientation.
            keyframe.Transform = input.ReadMatrix( );
            return keyframe;
        }
    }

    /// <summary>
    /// Provides an enumerable collection of animation channels.
    /// </summary>
    public class AnimationChannelCollection : System.Collections.ObjectModel.ReadOnlyCollection<AnimationChannel>
    {
        /// <summary>
        /// Maps names to channels for lookup by name. The base list keeps the original order for
        /// enumeration by index.
        /// </summary>
        Dictionary<string, AnimationChannel> channels = new Dictionary<string, AnimationChannel>( );

        /// <summary>
        /// Initializes a new instance of the AnimationChannelCollection class.
        /// </summary>
        /// <param name="list">The list whose elements to enumerate.</param>
        public AnimationChannelCollection( IList<AnimationChannel> list )
            : base( list )
        {
            foreach ( AnimationChannel channel in list )
            {
                // Dictionary.Add throws on a duplicate name, so every channel in one frame must
                // have a unique name. A null name also throws.
                channels.Add( channel.Name, channel );
            }
        }

        /// <summary>
        /// Gets the animation channel with the specified name.
        /// If you try getting an animation channel that does not exist, you well get a null reference.
        /// </summary>
        /// <param name="name">The name of the animation channel.</param>
        /// <returns>An animation channel.</returns>
        public AnimationChannel this[string name]
        {
            get
            {
                // A missing name returns null rather than throwing, so callers must check the
                // result.
                if ( channels.ContainsKey( name ) )
                {
                    return channels[name];
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
