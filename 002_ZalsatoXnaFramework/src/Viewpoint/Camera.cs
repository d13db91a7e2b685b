using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.Viewpoint
{
	/// <summary>
	/// Base of every camera. Position and Orientation are fields so derived cameras can change
	/// their parts in place; Orientation holds the camera axes as rows, with Backward in the third
	/// row. <see cref="Update"/> rebuilds <see cref="View"/> and <see cref="Projection"/> from them.
	/// </summary>
	public abstract class Camera : GameComponent
	{
		#region Fields

		/// <summary>
		/// The eye position.
		/// </summary>
		public Vector3 Position;

		/// <summary>
		/// The camera axes, one per row: Right, Up, Backward.
		/// </summary>
		public Matrix Orientation = Matrix.Identity;

		/// <summary>
		/// The vertical field of view, in radians.
		/// </summary>
		public float FieldOfView = MathHelper.PiOver4;

		public float NearPlaneDistance = 1.0f;

		public float FarPlaneDistance = 1000.0f;

		/// <summary>
		/// Width over height; taken from the viewport on each update while a device exists.
		/// </summary>
		public float AspectRatio = 16.0f / 9.0f;

		readonly string name;
		Matrix view = Matrix.Identity;
		Matrix projection = Matrix.Identity;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Camera"/> class.
		/// </summary>
		/// <param name="game">The game the camera belongs to.</param>
		/// <param name="name">The name of the camera, its key in a <see cref="CameraCollection"/>.</param>
		protected Camera(Game game, string name)
			: base(game)
		{
			this.name = name;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return this.name; }
		}

		public Matrix View
		{
			get { return this.view; }
		}

		public Matrix Projection
		{
			get { return this.projection; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds the view from Position and Orientation, and the perspective projection.
		/// Derived cameras call this last, after they have moved.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			IGraphicsDeviceService graphics = (IGraphicsDeviceService)Game.Services.GetService(typeof(IGraphicsDeviceService));
			if (graphics != null && graphics.GraphicsDevice != null)
			{
				this.AspectRatio = graphics.GraphicsDevice.Viewport.AspectRatio;
			}

			MatrixExtension.CreateView(ref this.Position, ref this.Orientation, out this.view);
			Matrix.CreatePerspectiveFieldOfView(this.FieldOfView, this.AspectRatio, this.NearPlaneDistance, this.FarPlaneDistance, out this.projection);

			base.Update(gameTime);
		}

		#endregion
	}
}
