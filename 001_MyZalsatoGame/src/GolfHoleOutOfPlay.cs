#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using System.Collections.Generic;

#endregion

namespace MyZalsatoGame {
    //Out-of-play area of a golf hole.
    public class GolfHoleOutOfPlay : MeshEntity {

        //Carefully create an GolfHoleOutOfPlay object - this is a MeshEntity, though has
        //independent custom collision code.
        public GolfHoleOutOfPlay(Game1 z_game, String z_modelName, String z_textureName, Vector3 z_startPosition, Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale) {
        }

        //When the out-of-play area collides with another object
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Replaces the MeshEntity colour, so a hit on the out-of-play area shows green.
            Game.BgColour = Color.Green;
            return true;
        }
    }
}
