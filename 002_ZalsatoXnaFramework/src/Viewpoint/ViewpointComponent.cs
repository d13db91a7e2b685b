using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint
{
	/// <summary>
	/// Provides viewpoint implementation for a <see cref="Game"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The <see cref="ViewpointComponent"/> class is a service concrete implementation of the <see cref="IViewpointService"/> interface.
	/// It has members that are associated with viewing and camera managment.
	/// </para>
	/// </remarks>
	public class ViewpointComponent : GameComponent, IViewpointService
	{
		#region Fields

		/// <summary>
		/// Cameras added before Initialize are queued here and initialized later, because the game
		/// may not be ready when they are added.
		/// </summary>
		bool initialized;
		readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
		CameraCollection cameras;
		Camera activeCamera;
		EventHandler<EventArgs> cameraEnabledChangedEventHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewpointComponent"/> class.
		/// </summary>
		/// <param name="game">The game that the viewpoint component should be attached to.</param>
		/// <exception cref="ArgumentNullException"><paramref name="game"/> is <c>null</c>.</exception>
		/// <remarks>
		/// <para>
		/// Creating viewpoint in a <see cref="Game"/> will automatically register it's service as an implementation of
		/// the <see cref="IViewpointService"/> interface with the game.
		/// </para>
		/// </remarks>
		public ViewpointComponent(Game game)
			: base(game)
		{
			if (game == null)
			{
				throw new ArgumentNullException("game");
			}
			
			// The collection is created here and subscribed to, so add and remove events are
			// tracked even before Initialize runs.
			this.cameras = new CameraCollection();
			this.cameras.ComponentAdded += OnCameraAdded;
			this.cameras.ComponentRemoved += OnCameraRemoved;
			// A single delegate instance is kept so that the same object is passed to both += and
			// -=, letting removal find the subscription.
			this.cameraEnabledChangedEventHandler = OnCameraEnabledChanged;
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Gets the currently active <see cref="Camera"/>.
		/// </summary>
		public Camera ActiveCamera
		{
			get
			{
				return this.activeCamera;
			}
		}
		
		/// <summary>
		/// Gets the collection of <see cref="Camera"/>s.
		/// </summary>
		/// <remarks>
		/// <para>
		/// You should use the <see cref="CameraCollection"/> object to add and remove the different types of <see cref="Camera"/>s
		/// to the view pipeline.
		/// </para>
		/// </remarks>
		/// <seealso cref="ActiveCamera"/>
		public CameraCollection Cameras
		{
			get
			{
				return this.cameras;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="ViewpointComponent"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (this)
				{
					// The service is unregistered only if it is still this instance, so another
					// registered IViewpointService is left in place.
					if (Game.GetService<IViewpointService>(false) == this)
					{
						Game.RemoveService<IViewpointService>();
					}

					// The loop runs from the end so that a camera removing itself from the
					// collection during Dispose does not shift indexes that have not been visited
					// yet.
					for (int i = this.cameras.Count - 1; i >= 0; i--)
					{
						var item = this.cameras[i];
						if (item != null)
						{
							item.Dispose();
						}
					}

					this.cameras.ComponentAdded -= OnCameraAdded;
					this.cameras.ComponentRemoved -= OnCameraRemoved;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the <see cref="ViewpointComponent"/>.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Initializing viewpoint will register it's service as an implementation of the <see cref="IViewpointService"/>
		/// interface with the game and then initialize all <see cref="ViewpointComponent.Cameras"/> registered
		/// to the viewpoint as well.
		/// </para>
		/// </remarks>
		public override void Initialize()
		{
			Game.AddService<IViewpointService>(this);

			// Initialize any objects that were added before Initialized was called.
			while (this.notYetInitialized.Count != 0)
			{
				// The queue is drained from the front, so cameras are initialized in the order
				// they were added.
				this.notYetInitialized[0].Initialize();
				this.notYetInitialized.RemoveAt(0);
			}

			base.Initialize();
			// The flag is set only after draining the queue, so a camera added during this loop is
			// also queued and then picked up by the loop.
			this.initialized = true;
		}

		/// <summary>
		/// Allows the <see cref="GameComponent"/> to update itself.
		/// </summary>
		/// <param name="gameTime">The time elapsed since the last call to <see cref="GameComponent.Update"/>.</param>
		public override void Update(GameTime gameTime)
		{
			if (this.activeCamera != null)
			{
				if (this.activeCamera.Enabled)
				{
					this.activeCamera.Update(gameTime);
				}
			}
			
			base.Update(gameTime);
		}

		void OnCameraAdded(Object sender, GameComponentCollectionEventArgs<Camera> e)
		{
			if (this.initialized)
			{
				e.Item.Initialize();
			}
			else
			{
				this.notYetInitialized.Add(e.Item);
			}

			// Subscribing to EnabledChanged is what keeps exactly one camera enabled whenever any
			// camera changes to enabled.
			e.Item.EnabledChanged += cameraEnabledChangedEventHandler;

			// If the new camera arrives enabled, it becomes active and all other cameras are
			// disabled, so the most recently added enabled camera wins.
			OnCameraEnabledChanged(e.Item, EventArgs.Empty);
		}

		void OnCameraRemoved(Object sender, GameComponentCollectionEventArgs<Camera> e)
		{
			if (!this.initialized)
			{
				// After initialization the queue is already empty, so it only needs pruning before
				// then.
				this.notYetInitialized.Remove(e.Item);
			}

			e.Item.EnabledChanged -= cameraEnabledChangedEventHandler;

			// A removed camera is no longer active or updated.
			if (Object.ReferenceEquals(this.activeCamera, e.Item))
				this.activeCamera = null;
		}

		void OnCameraEnabledChanged(Object sender, EventArgs e)
		{
			var camera = (Camera)sender;
			// Disabling a camera never changes activeCamera, so a disabled camera can remain
			// active and Update then skips it.
			if (camera.Enabled)
			{
				for (int i = 0; i < this.cameras.Count; i++)
				{
					if (!Object.ReferenceEquals(this.cameras[i], camera))
					{
						// Setting Enabled = false raises EnabledChanged again for each other
						// camera, but those calls return early because the camera is not enabled.
						this.cameras[i].Enabled = false;
					}
				}

				this.activeCamera = camera;
			}
		}
		#endregion
	}
}
