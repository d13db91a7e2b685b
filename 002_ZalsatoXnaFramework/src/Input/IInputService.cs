using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Zalsato.Xna.Framework.Input
{
    /// <summary>
    /// Provides both keyboard and game pad input functionality.
    /// </summary>
    public interface IInputService
    {
        /// <summary>
        /// Retrieves whether the specified key is up.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><see langword="true"/> if the key is up; otherwise <see langword="false"/>.</returns>
        bool IsKeyUp(Keys key);

        /// <summary>
        /// Retrieves whether the specified key is down.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><see langword="true"/> if the key is down; otherwise <see langword="false"/>.</returns>
        bool IsKeyDown(Keys key);

        /// <summary>
        /// Retrieves whether a key is first pressed.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><see langword="true"/> if the key was first pressed in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsKeyPressed(Keys key);

        /// <summary>
        /// Retrieves whether a key is first released.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><see langword="true"/> if the key was first released in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsKeyReleased(Keys key);

        /// <summary>
        /// Gets or sets a game pad's thumb stick dead zone setting.
        /// </summary>
        GamePadDeadZone ThumbStickDeadZone
        {
            // Applies to all game pads read through this service.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a game pad's thumb stick ease setting.
        /// </summary>
        float ThumbStickEase
        {
            // The value range and curve are left to the implementer.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a game pad's trigger ease setting.
        /// </summary>
        float TriggerEase
        {
            // The value range and curve are left to the implementer.
            get;
            set;
        }

        /// <summary>
        /// Retrieves whether the specified game pad has just been connected.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns><see langword="true"/> if the game pad was connected in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsGamePadConnecting(int index);

        /// <summary>
        /// Retrieves whether the specified game pad has just been disconnected.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns><see langword="true"/> if the game pad was disconnected in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsGamePadDisconnecting(int index);

        /// <summary>
        /// Retrieves whether the specified game pad is connected.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns><see langword="true"/> if the game pad is connected; otherwise <see langword="false"/>.</returns>
        bool IsGamePadConnected(int index);

        /// <summary>
        /// Retrieves whether the specified button is up.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <param name="buttons">The button.</param>
        /// <returns><see langword="true"/> if the button is up; otherwise <see langword="false"/>.</returns>
        bool IsGamePadButtonUp(int index, Buttons buttons);

        /// <summary>
        /// Retrieves whether the specified button is down.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <param name="buttons">The button.</param>
        /// <returns><see langword="true"/> if the button is down; otherwise <see langword="false"/>.</returns>
        bool IsGamePadButtonDown(int index, Buttons buttons);

        /// <summary>
        /// Retrieves whether a button is first pressed.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <param name="button">The button.</param>
        /// <returns><see langword="true"/> if the button was first pressed in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsGamePadButtonPressed(int index, Buttons button);

        /// <summary>
        /// Retrieves whether a button is first released.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <param name="button">The button.</param>
        /// <returns><see langword="true"/> if the button was first released in the input frame; otherwise <see langword="false"/>.</returns>
        bool IsGamePadButtonReleased(int index, Buttons button);

        /// <summary>
        /// Gets the left thumb stick's current position.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadLeftThumbStick(int index);

        /// <summary>
        /// Gets the left thumb stick's previous position.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadLeftThumbStickPrevious(int index);

        /// <summary>
        /// Gets the left thumb stick's positional change between now and its previous state.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadLeftThumbStickDelta(int index);

        /// <summary>
        /// Gets the right thumb stick's current position.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadRightThumbStick(int index);

        /// <summary>
        /// Gets the right thumb stick's previous position.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadRightThumbStickPrevious(int index);

        /// <summary>
        /// Gets the right thumb stick's positional change between now and its previous state.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>An instance of <see cref="T:Microsoft.Xna.Framework.Vector2"/>.</returns>
        Vector2 GetGamePadRightThumbStickDelta(int index);

        /// <summary>
        /// Gets the left trigger's current value.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>The left trigger's current value.</returns>
        float GetGamePadLeftTrigger(int index);

        /// <summary>
        /// Gets the left trigger's value change between now and its previous state.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>The left trigger's value change between now and its previous state.</returns>
        float GetGamePadLeftTriggerDelta(int index);

        /// <summary>
        /// Gets the right trigger's current value.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>The right trigger's current value.</returns>
        float GetGamePadRightTrigger(int index);

        /// <summary>
        /// Gets the right trigger's value change between now and its previous state.
        /// </summary>
        /// <param name="index">The game pad index.</param>
        /// <returns>The right trigger's value change between now and its previous state.</returns>
        float GetGamePadRightTriggerDelta(int index);
    }
}
