/*
 * Plays one Animation on one Model. Each Update advances a playback time scaled by Speed, bounds
 * it by Cycle, turns it into a frame index and has Animation.CopyAbsoluteBoneTransformsTo fill
 * Transforms with world bone matrices, optionally blended with the next frame's.
 * AnimationComponent calls Update for each animator it holds. Before the first Update, Transforms
 * holds zero matrices.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Zalsato.Xna.Framework.Graphics
{
    public class Animator
    {
        Model model;
        Animation animation;
        AnimationCycle cycle = AnimationCycle.Loop;
        float speed = 1.0f;
        TimeSpan time;

        /// <summary>
        /// Update recomputes this from time, so setting Frame matters only through the time it
        /// sets.
        /// </summary>
        int frame;

        public bool Interpolate;
        /// <summary>
        /// One world matrix per model bone, indexed by ModelBone.Index; Update never writes the
        /// slots of bones whose names start with "~".
        /// </summary>
        public Matrix[] Transforms;
        Matrix[] nextTransforms;

        public Animator( Model model, Animation animation )
        {
            if ( model == null )
            {
                throw new ArgumentNullException( "model" );
            }

            if ( animation == null )
            {
                throw new ArgumentNullException( "animation" );
            }

            this.model = model;
            this.animation = animation;
            Reset( );

            Transforms = new Matrix[this.model.Bones.Count];
            nextTransforms = new Matrix[this.model.Bones.Count];
        }

        public int Frame
        {
            get { return frame; }
            set
            {
                frame = value;
                // Frame 45 at 30 frames per second gives 1.5 seconds; a frame rate of zero or less
                // gives time zero.
                time = TimeSpan.FromSeconds( animation.FrameRate > 0.0f ? frame / animation.FrameRate : 0.0 );
            }
        }

        public AnimationCycle Cycle
        {
            get { return cycle; }
            set { cycle = value; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public void Reset( )
        {
            time = TimeSpan.Zero;
            frame = 0;
        }

        public void Update( GameTime gameTime )
        {
            // Negative Speed plays backwards; zero pauses.
            TimeSpan elapsed = TimeSpan.FromSeconds( gameTime.ElapsedGameTime.TotalSeconds * speed );
            time += elapsed;

            switch ( cycle )
            {
                case AnimationCycle.Once:
                    if ( time < TimeSpan.Zero )
                    {
                        time = TimeSpan.Zero;
                        // Zeroing speed holds the end: later updates add nothing until Speed is
                        // set again.
                        speed = 0.0f;
                    }
                    else if ( time > animation.Duration )
                    {
                        time = animation.Duration;
                        speed = 0.0f;
                    }
                    break;

                case AnimationCycle.Clamp:
                    if ( time < TimeSpan.Zero )
                    {
                        time = TimeSpan.Zero;
                    }
                    else if ( time > animation.Duration )
                    {
                        time = animation.Duration;
                    }
                    break;

                case AnimationCycle.Loop:
                    // A zero duration has only the time zero; subtracting it would never end.
                    if ( animation.Duration == TimeSpan.Zero )
                    {
                        time = TimeSpan.Zero;
                    }

                    while ( time < TimeSpan.Zero )
                    {
                        time += animation.Duration;
                    }

                    // With a 2 s duration, 4.5 s wraps to 0.5 s; a time exactly at Duration stays
                    // there.
                    while ( time > animation.Duration )
                    {
                        time -= animation.Duration;
                    }
                    break;
            }

            // 1.43 s at 30 frames per second gives 42.9, so frame 42; the clamp stops at the last
            // frame index.
            float framePosition = Math.Min( (float)time.TotalSeconds * animation.FrameRate, (float)( animation.Frames.Count - 1 ) );
            frame = (int)Math.Floor( framePosition );
            animation.CopyAbsoluteBoneTransformsTo( model, Transforms, frame );

            if ( Interpolate )
            {
                float intra = framePosition - frame;
                // Because of that clamp, a nonzero fraction occurs only below the last index, so
                // frame + 1 exists.
                if ( intra != 0.0f )
                {
                    // Frame f blends toward f + 1 in either direction, weighted by the fractional
                    // part: at 4.3 frame 4 blends toward frame 5 with weight 0.3. A whole-number
                    // time needs no blend.
                    int nextFrame = frame + 1;
                    animation.CopyAbsoluteBoneTransformsTo( model, nextTransforms, nextFrame );
                    for ( int i = 0; i < Transforms.Length; i++ )
                    {
                        // Each matrix element is blended linearly, in place.
                        Matrix.Lerp( ref Transforms[i], ref nextTransforms[i], intra, out Transforms[i] );
                    }
                }
            }
        }
    }
}
