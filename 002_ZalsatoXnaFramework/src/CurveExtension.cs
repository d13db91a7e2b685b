using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Contains extension methods for <see cref="Curve"/>.
    /// </summary>
    public static class CurveExtension
    {
        #region Methods

        /// <summary>
        /// Determines if the given value is past the end of the <see cref="Curve"/>
        /// instance.
        /// </summary>
        /// <param name="source">
        /// The <see cref="Curve"/> instance to test against.
        /// </param>
        /// <param name="value">
        /// The value to test against the given <see cref="Curve"/> instance.
        /// </param>
        /// <returns>
        /// <b>True</b> if the given value indicates that it is beyond the end
        /// of the given <see cref="Curve"/> instance, <b>false</b> otherwise.
        /// </returns>
        public static bool IsComplete(this Curve source, float value)
        {
            // A curve with no keys counts as already finished.
            if (source.Keys.Count == 0)
            {
                return true;
            }

            // The last key's position is taken as the end, which assumes keys are sorted by
            // position.
            return value >= source.Keys[source.Keys.Count - 1].Position;
        }

        #endregion Methods
    }
}
