/*
 * Lets the content pipeline load Animation objects by passing the reader to Animation.Read, which
 * parses the name, frame rate, duration, bone tree and frames in order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Zalsato.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Content
{
    /// <summary>
    /// Provides methods to read animation objects.
    /// </summary>
    public class AnimationReader : ContentTypeReader<Animation>
    {
        protected override Animation Read( ContentReader input, Animation existingInstance )
        {
            return Animation.Read( input );
        }
    }
}
