#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using System.Collections.Generic;

#endregion

namespace MyZalsatoGame {
    //Handles the single horizontal ground plane.
    public class Ground : PlaneEntity {
        
        //Carefully create an Ground object - this is the horizonal plane which
        //the entire game occurs on top of. This is a planeEntity, though has independent
        //custom collision code.
        public Ground(Game1 z_game, String z_modelName, String z_textureName, Vector3 z_startPosition, Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale) {
        }

        //When ground collides with another object
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Overrides the PlaneEntity response so that hitting the ground shows purple instead
            // of pale green.
            Game.BgColour = Color.Purple;
            // Returning true keeps the collision as normal.
            return true;
        }
    }
}
