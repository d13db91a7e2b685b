using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint.Cameras
{
	/// <summary>
	/// Stays where its Position and Orientation are set.
	/// </summary>
	public class StaticCamera : Camera
	{
		public StaticCamera(Game game, string name)
			: base(game, name)
		{
		}
	}
}
