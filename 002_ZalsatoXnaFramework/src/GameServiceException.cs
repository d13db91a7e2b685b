using System;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// The exception that is thrown when a game service error occurs.
    /// </summary>
    [Serializable]
    public abstract class GameServiceException : SystemException
    {
        /// <summary>
        /// May be null; then Message adds no service line.
        /// </summary>
        private readonly Type serviceType;

        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceException"/> class. 
        /// </summary>
        protected GameServiceException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceException"/> class. 
        /// </summary>
        /// <param name="serviceType">The type of the service.</param>
        protected GameServiceException(Type serviceType)
            : base()
        {
            this.serviceType = serviceType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="serviceType">The type of the service.</param>
        protected GameServiceException(string message, Type serviceType)
            : base(message)
        {
            this.serviceType = serviceType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception to refer to.</param>
        protected GameServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameServiceException"/> class. 
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="serviceType">The type of the service.</param>
        /// <param name="innerException">The inner exception to refer to.</param>
        protected GameServiceException(string message, Type serviceType, Exception innerException)
            : base(message, innerException)
        {
            this.serviceType = serviceType;
        }
        
        /// <summary>
        /// Gets the type of the service.
        /// </summary>
        public Type ServiceType
        {
            get
            {
                return this.serviceType;
            }
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        public override string Message
        {
            get
            {
                string text = base.Message;

                // Appends a second line with the service's full type name through the subclass
                // format string; the base message alone is returned when no type was given.
                if (null != this.ServiceType)
                {
                    text += "\n" + string.Format(this.FormatString, this.ServiceType.FullName);
                }

                return text;
            }
        }

        /// <summary>
        /// Gets the format string.
        /// </summary>
        /// <value>The format string.</value>
        protected abstract string FormatString
        {
            get;
        }
     }
}
