using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Provides user interface functionality.
    /// </summary>
    public interface IUIService
    {
        /// <summary>
        /// Gets or sets the active control.
        /// </summary>
        /// <value>The active control.</value>
        Control ActiveControl
        {
            // Settable, so implementers decide what setting a control outside Controls means.
            get;
            set;
        }

        /// <summary>
        /// Gets the controls.
        /// </summary>
        /// <value>The controls.</value>
        ControlCollection Controls
        {
            // The top-level controls managed by the service.
            get;
        }
    }
}
