using System;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// The exception that occurs when a game service is not found.
    /// </summary>
    [Serializable]
    public class GameServiceNotFoundException : GameServiceException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceNotFoundException"/> class.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        public GameServiceNotFoundException(Type serviceType)
            : base(serviceType)
        {
        }

        /// <summary>
        /// Gets the format string.
        /// </summary>
        /// <value>The format string.</value>
        protected override string FormatString
        {
            get
            {
                // Used as a composite format string, so any "{0}" in it receives the service
                // type's full name.
                return "No service of type {0} was found.";
            }
        }
    }
}
