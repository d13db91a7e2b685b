using Microsoft.Xna.Framework;

namespace MyZalsatoGame
{
    /// <summary>
    /// The course's playing surface, at the origin with unit scale like the boundary and the
    /// out-of-play pieces that belong to it.
    /// </summary>
    public class GolfCourse : MeshEntity
    {
        private GolfHoleBoundary golfCourseBoundary;
        private GolfHoleOutOfPlay golfCourseOutOfPlay;

        public GolfCourse(Game1 z_game, string z_modelName, string z_textureName, GolfHoleBoundary z_boundary, GolfHoleOutOfPlay z_outOfPlay)
            : base(z_game, z_modelName, z_textureName, Vector3.Zero, Vector3.One)
        {
            golfCourseBoundary = z_boundary;
            golfCourseOutOfPlay = z_outOfPlay;
        }

        public GolfHoleBoundary GolfCourseBoundary
        {
            get { return golfCourseBoundary; }
        }

        public GolfHoleOutOfPlay GolfCourseOutOfPlay
        {
            get { return golfCourseOutOfPlay; }
        }
    }
}
