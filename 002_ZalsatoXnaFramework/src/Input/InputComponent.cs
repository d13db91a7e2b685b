/*
 * Update moves the current keyboard and pad readings into the previous slots and then polls fresh
 * ones, so both snapshots always come from consecutive updates. Every query only reads those two
 * snapshots, so all callers within one update get the same answers. The ease powers are applied
 * when a stick or trigger is read, not when it is polled, so changing ThumbStickEase or
 * TriggerEase also changes how the previous readings and the deltas come out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Zalsato.Xna.Framework.Input
{
    /// <summary>
    /// Reads the keyboard and four game pads once per update and keeps the previous reading, so
    /// presses, releases and connections are edges between two input frames. Registers itself as
    /// the game's IInputService.
    /// </summary>
    public class InputComponent : GameComponent, IInputService
    {
        #region Fields
        /// <summary>
        /// Until the first Update both snapshots are default states with no keys down, so no press
        /// or release is reported.
        /// </summary>
        private KeyboardState keyboard;
        private KeyboardState previousKeyboard;
        /// <summary>
        /// Indexed by the pad number 0 to 3; any other index passed to the queries throws
        /// IndexOutOfRangeException.
        /// </summary>
        private GamePadState[] gamePads = new GamePadState[4];
        private GamePadState[] previousGamePads = new GamePadState[4];
        /// <summary>
        /// Passed to GamePad.GetState on each poll, so a change takes effect from the next Update
        /// and only for new readings.
        /// </summary>
        private GamePadDeadZone thumbStickDeadZone = GamePadDeadZone.IndependentAxes;
        private float thumbStickEase = 1.0f;
        private float triggerEase = 1.0f;
        #endregion

        public InputComponent(Game game) : base(game)
        {
        }

        #region Properties
        public GamePadDeadZone ThumbStickDeadZone
        {
            get { return thumbStickDeadZone; }
            set { thumbStickDeadZone = value; }
        }

        /// <summary>
        /// The power each thumb stick axis is raised to, keeping its sign: 1 reads the stick as
        /// is, 2 gives finer control near the centre.
        /// </summary>
        public float ThumbStickEase
        {
            get { return thumbStickEase; }
            set { thumbStickEase = value; }
        }

        /// <summary>
        /// The power the triggers are raised to, as for ThumbStickEase.
        /// </summary>
        public float TriggerEase
        {
            get { return triggerEase; }
            set { triggerEase = value; }
        }
        #endregion

        #region Methods
        public override void Initialize()
        {
            // Makes this component reachable through IInputService before the base initialization
            // runs.
            Game.AddService<IInputService>(this);
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // The copy must come before polling; otherwise previous would equal current and no
            // edge could ever be seen.
            previousKeyboard = keyboard;
            keyboard = Keyboard.GetState();
            for (int i = 0; i < gamePads.Length; i++)
            {
                previousGamePads[i] = gamePads[i];
                // The loop index is cast to PlayerIndex, so 0 to 3 map to the four players in
                // order.
                gamePads[i] = GamePad.GetState((PlayerIndex)i, thumbStickDeadZone);
            }
            base.Update(gameTime);
        }

        public bool IsKeyUp(Keys key)
        {
            return keyboard.IsKeyUp(key);
        }

        public bool IsKeyDown(Keys key)
        {
            return keyboard.IsKeyDown(key);
        }

        /// <summary>
        /// True only in the first update the key is down: held through three updates, it reports
        /// true, false, false.
        /// </summary>
        public bool IsKeyPressed(Keys key)
        {
            return keyboard.IsKeyDown(key) && previousKeyboard.IsKeyUp(key);
        }

        public bool IsKeyReleased(Keys key)
        {
            return keyboard.IsKeyUp(key) && previousKeyboard.IsKeyDown(key);
        }

        public bool IsGamePadConnecting(int index)
        {
            // True only in the one update in which the pad first reads as connected.
            return gamePads[index].IsConnected && !previousGamePads[index].IsConnected;
        }

        public bool IsGamePadDisconnecting(int index)
        {
            return !gamePads[index].IsConnected && previousGamePads[index].IsConnected;
        }

        public bool IsGamePadConnected(int index)
        {
            return gamePads[index].IsConnected;
        }

        public bool IsGamePadButtonUp(int index, Buttons buttons)
        {
            return gamePads[index].IsButtonUp(buttons);
        }

        public bool IsGamePadButtonDown(int index, Buttons buttons)
        {
            return gamePads[index].IsButtonDown(buttons);
        }

        public bool IsGamePadButtonPressed(int index, Buttons button)
        {
            return gamePads[index].IsButtonDown(button) && previousGamePads[index].IsButtonUp(button);
        }

        public bool IsGamePadButtonReleased(int index, Buttons button)
        {
            return gamePads[index].IsButtonUp(button) && previousGamePads[index].IsButtonDown(button);
        }

        public Vector2 GetGamePadLeftThumbStick(int index)
        {
            return Ease(gamePads[index].ThumbSticks.Left, thumbStickEase);
        }

        public Vector2 GetGamePadLeftThumbStickPrevious(int index)
        {
            return Ease(previousGamePads[index].ThumbSticks.Left, thumbStickEase);
        }

        public Vector2 GetGamePadLeftThumbStickDelta(int index)
        {
            // The delta is taken between eased values, not eased from the raw change: with ease 2,
            // a stick at 0.5 after 0.3 gives 0.25 - 0.09 = 0.16, not 0.04.
            return GetGamePadLeftThumbStick(index) - GetGamePadLeftThumbStickPrevious(index);
        }

        public Vector2 GetGamePadRightThumbStick(int index)
        {
            return Ease(gamePads[index].ThumbSticks.Right, thumbStickEase);
        }

        public Vector2 GetGamePadRightThumbStickPrevious(int index)
        {
            return Ease(previousGamePads[index].ThumbSticks.Right, thumbStickEase);
        }

        public Vector2 GetGamePadRightThumbStickDelta(int index)
        {
            return GetGamePadRightThumbStick(index) - GetGamePadRightThumbStickPrevious(index);
        }

        public float GetGamePadLeftTrigger(int index)
        {
            return Ease(gamePads[index].Triggers.Left, triggerEase);
        }

        public float GetGamePadLeftTriggerDelta(int index)
        {
            // There is no previous-trigger getter, so the previous value is eased here the same
            // way as the current one.
            return GetGamePadLeftTrigger(index) - Ease(previousGamePads[index].Triggers.Left, triggerEase);
        }

        public float GetGamePadRightTrigger(int index)
        {
            return Ease(gamePads[index].Triggers.Right, triggerEase);
        }

        public float GetGamePadRightTriggerDelta(int index)
        {
            return GetGamePadRightTrigger(index) - Ease(previousGamePads[index].Triggers.Right, triggerEase);
        }

        private static Vector2 Ease(Vector2 value, float ease)
        {
            return new Vector2(Ease(value.X, ease), Ease(value.Y, ease));
        }

        private static float Ease(float value, float ease)
        {
            // The sign is taken off, the magnitude raised, and the sign put back: -0.5 with ease 2
            // gives -1 * 0.25 = -0.25. Zero stays zero because Math.Sign(0) is 0.
            return Math.Sign(value) * (float)Math.Pow(Math.Abs(value), ease);
        }
        #endregion
    }
}
