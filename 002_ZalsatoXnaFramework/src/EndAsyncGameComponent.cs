/*
 * Each game update calls EndUpdate, which takes no GameTime, on the wrapped IAsyncUpdateable. It
 * is the counterpart of BeginAsyncGameComponent, which issues BeginUpdate on the same kind of
 * object.
 */
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework {
    public sealed class EndAsyncGameComponent : GameComponent {
        readonly IAsyncUpdateable asyncUpdateable;

        public EndAsyncGameComponent(Game game, IAsyncUpdateable asyncUpdateable) : base(game) {
            if (asyncUpdateable == null) {
                throw new ArgumentNullException("asyncUpdateable");
            }
            this.asyncUpdateable = asyncUpdateable;
        }

        public override void Update(GameTime gameTime) {
            asyncUpdateable.EndUpdate();
            base.Update(gameTime);
        }
    }
}
