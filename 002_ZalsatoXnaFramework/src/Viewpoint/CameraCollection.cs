using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Viewpoint
{
	/// <summary>
	/// Represents a collection of any type of <see cref="Camera"/>.
	/// </summary>
	public class CameraCollection : KeyedGameComponentCollection<String, Camera>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CameraCollection"/> class.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The constructor for the <see cref="CameraCollection"/> class is internal. In most cases <see cref="CameraCollection"/>
		/// objects should only be internally constructed by the <see cref="ViewpointComponent.Cameras"/> property.
		/// </para>
		/// </remarks>
		/// <seealso cref="ViewpointComponent"/>
		/// <seealso cref="ViewpointComponent.Cameras"/>
		internal CameraCollection()
		{
		}

		/// <summary>
		/// Gets the key for the specified item.
		/// </summary>
		/// <param name="item">The item that may have a key.</param>
		/// <returns>A <see cref="String"/> defining an item's key, or <c>null</c> if the item does not have a key.</returns>
		protected override String GetKeyForItem(Camera item)
		{
			// A camera's Name is the key. Two cameras with the same name cannot both be stored,
			// and a camera with a null name has no key.
			return item.Name;
		}
	}
}
