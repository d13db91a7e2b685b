using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Provides physics functionality.
    /// </summary>
    public interface IPhysicsService
    {
        /// <summary>
        /// Gets the collision system.
        /// </summary>
        /// <value>The collision system.</value>
        CollisionSystem CollisionSystem
        {
            // Shared by the simulation; callers read it and do not replace it.
            get;
        }

        /// <summary>
        /// Gets the rigid bodies.
        /// </summary>
        /// <value>The rigid bodies.</value>
        System.Collections.Generic.IList<RigidBody> RigidBodies
        {
            // Mutable list; adding or removing bodies changes what the simulation steps.
            get;
        }
        
        /// <summary>
        /// Gets the constaints.
        /// </summary>
        /// <value>The constaints.</value>
        System.Collections.Generic.IList<Constraint> Constaints
        {
            // Keep the spelling: renaming this member breaks every implementer and caller.
            get;
        }
        
        /// <summary>
        /// Gets the listeners.
        /// </summary>
        /// <value>The listeners.</value>
        System.Collections.Generic.IList<IPhysicsListener> Listeners
        {
            // Each listener is called around every physics step, with PreStep before PostStep.
            get;
        }

        /// <summary>
        /// Gets the callbacks for when an update has completed.
        /// </summary>
        /// <value>The callbacks.</value>
        System.Collections.Generic.IList<IAsyncUpdateCallback> Callbacks
        {
            // Notified through IAsyncUpdateCallback when an update starts and when it completes.
            get;
        }
    }
}
