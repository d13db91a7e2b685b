using Microsoft.Xna.Framework.Content;
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Represents the different states of a bone at a single instant.
    /// </summary>
    public class AnimationChannel
    {
        string name;
        Vector3 translate;
        Vector3 scale;
        Quaternion orientation;
        /// <summary>
        /// A public field rather than a property, so callers can pass it by ref to Matrix.Multiply
        /// without copying it.
        /// </summary>
        public Matrix Transform;

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }

        /// <summary>
        /// Gets the translation of the channel.
        /// </summary>
        public Vector3 Translate
        {
            get { return translate; }
            internal set { translate = value; }
        }

        /// <summary>
        /// Gets the scale of the channel.
        /// </summary>
        public Vector3 Scale
        {
            get { return scale; }
            internal set { scale = value; }
        }

        /// <summary>
        /// Gets the orientation (rotation) of the channel.
        /// </summary>
        public Quaternion Orientation
        {
            get { return orientation; }
            internal set { orientation = value; }
        }

        internal static AnimationChannel Read( ContentReader input )
        {
            if ( input == null )
            {
                throw new ArgumentNullException( "input" );
            }

            AnimationChannel channel = new AnimationChannel();
            // The field order (name, translation, scale, orientation, matrix) must match the
            // writer. The matrix is read independently of the parts before it.
            channel.Name = input.ReadObject<string>( );
            channel.Translate = input.ReadVector3( );
            channel.Scale = input.ReadVector3( );
            channel.Orientation = input.ReadQuaternion( );
            channel.Transform = input.ReadMatrix( );
            return channel;
        }
    }
}
