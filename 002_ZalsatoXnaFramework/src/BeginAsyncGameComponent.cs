/*
 * Each game update calls BeginUpdate on the wrapped IAsyncUpdateable with the frame's GameTime.
 * EndAsyncGameComponent makes the matching EndUpdate call, so the two components' update order
 * decides what runs between the calls.
 */
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework {
    public sealed class BeginAsyncGameComponent : GameComponent {
        readonly IAsyncUpdateable asyncUpdateable;

        public BeginAsyncGameComponent(Game game, IAsyncUpdateable asyncUpdateable) : base(game) {
            if (asyncUpdateable == null) {
                throw new ArgumentNullException("asyncUpdateable");
            }
            this.asyncUpdateable = asyncUpdateable;
        }

        public override void Update(GameTime gameTime) {
            asyncUpdateable.BeginUpdate(gameTime);
            base.Update(gameTime);
        }
    }
}
