using System;
using System.Collections.Generic;

namespace Zalsato.Xna.Framework.GameState
{
    /// <summary>
    /// A screen's own services. A service registered here hides the parent's service of the same
    /// type; any other type is looked up in the parent, so the screen still finds game-wide
    /// services such as the graphics device.
    /// </summary>
    public class GameScreenServiceContainer : IServiceProvider
    {
        private IServiceProvider parent;
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public GameScreenServiceContainer(IServiceProvider parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Throws ArgumentException if this container already holds the type.
        /// </summary>
        public void AddService(Type type, object provider)
        {
            this.services.Add(type, provider);
        }

        /// <summary>
        /// A type that is not held here is ignored.
        /// </summary>
        public void RemoveService(Type type)
        {
            this.services.Remove(type);
        }

        public object GetService(Type serviceType)
        {
            object service;
            if (this.services.TryGetValue(serviceType, out service))
                return service;
            return this.parent != null ? this.parent.GetService(serviceType) : null;
        }
    }
}
