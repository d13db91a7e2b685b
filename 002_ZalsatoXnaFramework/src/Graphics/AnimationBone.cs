using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Represents a bone in a model that can be animated.
    /// </summary>
    public class AnimationBone
    {
        AnimationBone parent;
        int index;
        string name;
        Vector3 translation;
        Vector3 scale;
        Quaternion rotation;
        Matrix transform;
        AnimationBoneCollection children;

        /// <summary>
        /// Gets the parent animation bone.
        /// </summary>
        public AnimationBone Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }

        /// <summary>
        /// Gets the index of the bone.
        /// </summary>
        public int Index
        {
            get { return index; }
            internal set { index = value; }
        }

        /// <summary>
        /// Gets the name of the bone.
        /// </summary>
        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        /// <summary>
        /// Gets the translation of the bone.
        /// </summary>
        public Vector3 Translation
        {
            get { return translation; }
            internal set { translation = value; }
        }

        /// <summary>
        /// Gets the scale of the bone.
        /// </summary>
        public Vector3 Scale
        {
            get { return scale; }
            internal set { scale = value; }
        }

        /// <summary>
        /// Gets the rotation of the bone.
        /// </summary>
        public Quaternion Rotation
        {
            get { return rotation; }
            internal set { rotation = value; }
        }

        /// <summary>
        /// Gets the relative transform matrix of the bone.
        /// </summary>
        public Matrix Transform
        {
            get { return transform; }
            internal set { transform = value; }
        }

        /// <summary>
        /// Gets the collection of the bone's child bones.
        /// </summary>
        public AnimationBoneCollection Children
        {
            get { return children; }
            internal set { children = value; }
        }

        /// <summary>
        /// Reads one bone and then its children recursively, so the stream holds the tree in
        /// depth-first order.
        /// </summary>
        internal static AnimationBone Read( ContentReader input, AnimationBone parent )
        {
            AnimationBone bone = new AnimationBone( );
            bone.Parent = parent;
            bone.Name = input.ReadObject<string>( );
            // The index is read from the stream, not taken from the bone's position in the
            // flattened list.
            bone.Index = input.ReadInt32( );
            bone.Translation = input.ReadVector3( );
            bone.Scale = input.ReadVector3( );
            bone.Rotation = input.ReadQuaternion( );
            bone.Transform = input.ReadMatrix( );

            // The child count comes right after the bone's own fields. Zero makes a leaf bone with
            // an empty Children collection.
            AnimationBone[] bones = new AnimationBone[input.ReadInt32( )];
            for ( int i = 0; i < bones.Length; i++ )
            {
                bones[i] = Read( input, bone );
            }
            // Each bone's children get their own collection, and sibling names must be unique
            // within it.
            bone.Children = new AnimationBoneCollection( bones );

            return bone;
        }
    }

    /// <summary>
    /// Represents a series of transformations at a point in time.
    /// </summary>
    public class AnimationFrame
    {
        int frameNumber;
        TimeSpan time;
        AnimationChannelCollection channels;

        /// <summary>
        /// Gets the index of the frame.
        /// </summary>
        public int FrameNumber
        {
            get { return frameNumber; }
            internal set { frameNumber = value; }
        }

        /// <summary>
        /// Gets the time of the frame.
        /// </summary>
        public TimeSpan Time
        {
            get { return time; }
            internal set { time = value; }
        }

        /// <summary>
        /// Gets the collection of AnimationChannel objects.
        /// </summary>
        public AnimationChannelCollection Channels
        {
            get { return channels; }
            internal set { channels = value; }
        }

        internal static AnimationFrame Read( ContentReader input )
        {
            if ( input == null )
            {
                throw new ArgumentNullException( "input" );
            }

            AnimationFrame frame = new AnimationFrame( );
            // The frame number and time are taken as stored; nothing checks them against the
            // frame's position or the frame rate.
            frame.FrameNumber = input.ReadInt32( );
            frame.Time = input.ReadObject<TimeSpan>( );

            // The channel count is read first, followed by exactly that many channel records.
            AnimationChannel[] channels = new AnimationChannel[input.ReadInt32( )];
            for ( int i = 0; i < channels.Length; i++ )
            {
                channels[i] = AnimationChannel.Read( input );
            }
            frame.Channels = new AnimationChannelCollection( channels );
            return frame;
        }
    }
}
