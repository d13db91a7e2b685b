/*
 * Holds one hole's fixed data: its number, par, cup, tee position, enclosure position and size,
 * and an initial rotation, plus a player rotation that can be changed later. The hole is built as
 * a mesh entity drawn with the cube model and red texture at the given start position, with unit
 * scale. A collision with it sets the game's background colour to green.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Zalsato.Xna.Framework.Physics;

namespace MyZalsatoGame
{
    public class GolfHole : MeshEntity
    {
        public const int MAX_STROKES = 10;
        /// <summary>
        /// Sets the valid range of hole numbers, 0 to 17, which the constructor enforces.
        /// </summary>
        public const int MAX_HOLES = 18;

        public int Number
        {
            get { return number; }
        }

        public int ParCount
        {
            get { return parCount; }
        }

        public GolfCup GolfCup
        {
            get { return golfCup; }
        }

        public Vector3 TeePosition
        {
            get { return teePosition; }
        }

        public Vector3 EnclosurePos
        {
            get { return enclosurePos; }
        }

        public Vector3 EnclosureDimensions
        {
            get { return enclosureDimensions; }
        }

        public float PlayerRotation
        {
            get { return playerRotation; }
            set { playerRotation = value; }
        }

        public float InitRot
        {
            get { return initRot; }
        }
        //
        // Data Members
        //
        private float playerRotation = 0.0f;
        /// <summary>
        /// Set once in the constructor, while PlayerRotation starts at 0 and can be changed through
        /// its setter.
        /// </summary>
        private float initRot = 0.0f;
        private int number;
        private int parCount;
        private GolfCup golfCup;
        private Vector3 teePosition;
        private Vector3 enclosurePos;
        private Vector3 enclosureDimensions;

        public GolfHole(Game1 z_game, Vector3 z_startPosition, int z_number, int z_parCount, GolfCup z_golfCup, Vector3 z_teePosition, Vector3 z_enclosurePosition, Vector3 z_enclosureDimensions, float z_initRot)
            : base(z_game, "Models/cube", "Models/red", z_startPosition, Vector3.One)
        {
            // Hole numbers are zero-based: 0 to 17 are accepted, while 18 or a negative number
            // throws before any of this class's fields is set.
            if( z_number < 0 || z_number > MAX_HOLES - 1 )
                throw new ArgumentException("The Golf Hole Number must be between 0 and " + (MAX_HOLES - 1) + ".");

            number = z_number;
            parCount = z_parCount;
            golfCup = z_golfCup;
            teePosition = z_teePosition;
            enclosurePos = z_enclosurePosition;
            enclosureDimensions = z_enclosureDimensions;
            initRot = z_initRot;
        }

        /// <summary>
        /// Returns true for every collision. Its only effect here is to turn the background green,
        /// and it stays green until other code changes it.
        /// </summary>
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, System.Collections.Generic.IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint)
        {
            Game.BgColour = Color.Green;
            return true;
        }
    }
}
