using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint.Cameras
{
	/// <summary>
	/// Follows a target: each Update it turns to the target the callback gives, while whoever owns
	/// the callback places the camera.
	/// </summary>
	public class ChaseCamera : LookAtCamera
	{
		public ChaseCamera(Game game, string name, ICameraCallback callback)
			: base(game, name, callback)
		{
		}
	}
}
