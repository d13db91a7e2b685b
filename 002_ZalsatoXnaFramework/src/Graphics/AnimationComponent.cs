using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Once and Clamp both stop at the ends. Only Once also sets Speed to zero.
    /// </summary>
    public enum AnimationCycle
    {
        Once,       // The animation finishes when it reaches the end.
        Loop,       // When the animation reaches the end, it will restart from the beginning.
        Clamp       // When the animation reaches either end, it holds the frame at that end.
    }

    public class AnimationComponent : GameComponent
    {
        List<Animator> animators = new List<Animator>( );

        public AnimationComponent( Game game )
            : base( game )
        {
        }

        public List<Animator> Animators
        {
            get { return animators; }
        }

        public override void Update( Microsoft.Xna.Framework.GameTime gameTime )
        {
            for ( int i = 0; i < animators.Count; i++ )
            {
                // Animators are updated in list order with the same game time each frame. Changing
                // the list during this loop is not guarded.
                animators[i].Update( gameTime );
            }

            base.Update( gameTime );
        }
    }
}
