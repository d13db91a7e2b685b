using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Provides a callback mechanism for <see cref="T:Zalsato.Xna.Framework.Physics.HeightmapCollisionMesh"/> 
    /// support.
    /// </summary>
    public interface IHeightmapCollisionMeshCallback
    {
        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        Point Size
        {
            // Grid size of the heightmap; GetSample is expected to be called with x and y inside
            // it.
            get;
        }

        /// <summary>
        /// Gets the sample at the specfied location.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>The sample.</returns>
        float GetSample(int x, int y);
    }
}
