using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Provides an enumerable collection of animation bones.
    /// </summary>
    public class AnimationBoneCollection : System.Collections.ObjectModel.ReadOnlyCollection<AnimationBone>
    {
        Dictionary<string, AnimationBone> bones = new Dictionary<string, AnimationBone>( );

        internal AnimationBoneCollection( IList<AnimationBone> list )
            : base( list )
        {
            foreach ( AnimationBone bone in list )
            {
                // Bone names must be unique across the whole flattened tree, or construction
                // throws on the duplicate.
                bones.Add( bone.Name, bone );
            }
        }

        /// <summary>
        /// Gets the animation bone at the specified name.
        /// </summary>
        /// <param name="name">The name of the animation bone.</param>
        /// <returns>An animation bone.</returns>
        public AnimationBone this[string name]
        {
            get
            {
                if ( bones.ContainsKey( name ) )
                {
                    return bones[name];
                }
                else
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Represents a model animation.
    /// </summary>
    public class Animation
    {
        string name;
        TimeSpan duration;
        float frameRate;
        AnimationBone rootBone;
        AnimationBoneCollection bones;
        AnimationFrameCollection frames;

        /// <summary>
        /// Gets the name of the animation.
        /// </summary>
        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        /// <summary>
        /// Gets the duration of the animation.
        /// </summary>
        public TimeSpan Duration
        {
            get { return duration; }
            internal set { duration = value; }
        }

        /// <summary>
        /// Gets the frame rate (in frames per second) of the animation.
        /// </summary>
        public float FrameRate
        {
            get { return frameRate; }
            internal set { frameRate = value; }
        }

        /// <summary>
        /// Gets the animation bone at the root of the model.
        /// </summary>
        public AnimationBone RootBone
        {
            get { return rootBone; }
            internal set { rootBone = value; }
        }

        /// <summary>
        /// Gets the collection of bones in the model.
        /// </summary>
        public AnimationBoneCollection Bones
        {
            get { return bones; }
            internal set { bones = value; }
        }

        /// <summary>
        /// Gets the collection of frames in the animation.
        /// </summary>
        public AnimationFrameCollection Frames
        {
            get { return frames; }
            internal set { frames = value; }
        }

        /// <summary>
        /// Defines a calculation for applying an animation frame to the bone array used in the Model.CopyBoneTransformsTo method.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="transforms">An array of world space bone transforms.</param>
        /// <param name="frame">The frame.</param>
        public void CopyBoneTransformsTo( Model model, Matrix[] transforms, int frame )
        {
            Debug.Assert( model != null );
            Debug.Assert( transforms != null );
            Debug.Assert( transforms.Length >= model.Bones.Count );
            // These checks run only in debug builds. In release builds a bad frame index fails
            // inside the Frames indexer instead.
            Debug.Assert( frame >= 0 && frame < Frames.Count );

            AnimationFrame modelFrame = Frames[frame];

            Matrix transform;
            for ( int i = 0; i < model.Bones.Count; i++ )
            {
                ModelBone bone = model.Bones[i];
                // Bones whose names start with "~" are skipped and keep their existing array
                // entries.
                if ( bone.Name.StartsWith( "~" ) ) continue;

                // If a frame has no channel for this bone name, the indexer returns null and the
                // multiply below throws.
                AnimationChannel channel = modelFrame.Channels[bone.Name];
                transform = bone.Transform;
                // The channel transform is applied before the bone's own transform, and the result
                // is stored at the bone's index rather than at i.
                Matrix.Multiply( ref channel.Transform, ref transform, out transforms[bone.Index] );
            }
        }

        /// <summary>
        /// Defines a modified calculation for applying an animation frame to the bone array used in the Model.CopyBoneTransformsTo method.
        /// </summary>
        /// <remarks>
        /// This method copies the world transform of each bone in the specified animation frame.
        /// </remarks>
        /// <param name="model">The model.</param>
        /// <param name="transforms">An array of world space bone transforms.</param>
        /// <param name="frame">The frame.</param>
        public void CopyAbsoluteBoneTransformsTo( Model model, Matrix[] transforms, int frame )
        {
            Debug.Assert( model != null );
            Debug.Assert( transforms != null );
            Debug.Assert( transforms.Length >= model.Bones.Count );
            Debug.Assert( frame >= 0 && frame < Frames.Count );

           AnimationFrame modelFrame = Frames[frame];

            Matrix transform;
            // Parents must have a lower index than their children, because a child reads its
            // parent's already-finished entry in the same array.
            for ( int i = 0; i < model.Bones.Count; i++ )
            {
                ModelBone bone = model.Bones[i];
                if ( bone.Name.StartsWith( "~" ) ) continue;

                AnimationChannel channel = modelFrame.Channels[bone.Name];
                transform = bone.Transform;
                Matrix.Multiply( ref channel.Transform, ref transform, out transforms[bone.Index] );
                if ( bone.Parent != null )
                {
                    // Multiplying by the parent's absolute transform turns the local result into a
                    // world transform. A parent that was skipped contributes whatever value its
                    // entry already held.
                    Matrix.Multiply( ref transforms[bone.Index], ref transforms[bone.Parent.Index], out transforms[bone.Index] );
                }
            }
        }


        internal static Animation Read( ContentReader input )
        {
            if ( input == null )
            {
                throw new ArgumentNullException( "input" );
            }

            Animation animation = new Animation( );
            // Read order: name, frame rate, duration, bone tree, frame count, then each frame.
            // This must match the content writer.
            animation.Name = input.ReadObject<string>( );
            animation.FrameRate = input.ReadSingle( );
            animation.Duration = input.ReadObject<TimeSpan>( );
            // The root bone is read with no parent, and its children are read recursively from the
            // same stream.
            animation.RootBone = AnimationBone.Read( input, null );

            List<AnimationBone> boneList = new List<AnimationBone>( );
            // Flattening is depth-first pre-order, so every parent comes before its descendants in
            // Bones.
            FlattenBones( animation.RootBone, boneList );
            animation.Bones = new AnimationBoneCollection( boneList );

            // A frame count of zero gives an empty collection; CopyBoneTransformsTo cannot then be
            // called with any frame index.
            AnimationFrame[] frames = new AnimationFrame[input.ReadInt32( )];
            for ( int i = 0; i < frames.Length; i++ )
            {
                frames[i] = AnimationFrame.Read( input );
            }
            animation.Frames = new AnimationFrameCollection( frames );

            return animation;
        }

        static void FlattenBones( AnimationBone bone, IList<AnimationBone> list )
        {
            list.Add( bone );

            foreach ( var child in bone.Children )
            {
                FlattenBones( child, list );
            }
        }

        /// <summary>
        /// Provides an enumerable collection of bone frames in a model animation.
        /// </summary>
        public class AnimationFrameCollection : System.Collections.ObjectModel.ReadOnlyCollection<AnimationFrame>
        {
            public AnimationFrameCollection( IList<AnimationFrame> list )
                : base( list )
            {
            }
        }
    }
}
