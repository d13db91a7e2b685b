using System;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// The exception that occurs when a game service already exists.
    /// </summary>
    [Serializable]
    public class GameServiceAlreadyExistsException : GameServiceException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceAlreadyExistsException"/> class.
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        public GameServiceAlreadyExistsException(Type serviceType)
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
                return "A service of type {0} already exists.";
            }
        }
    }
}
