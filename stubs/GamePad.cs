// Stand-in for the Xbox 360 controller. The game's unqualified GamePad calls reach this class, as
// it sits in the global namespace. A connected controller is read through MonoGame; otherwise the
// keyboard is the controller of one player at a time, picked with the keys 1 to 4, and the other
// players' controllers read as not connected. The README lists the keys.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

public static class GamePad
{
    private static PlayerIndex keyboardPlayer = PlayerIndex.One;

    public static GamePadState GetState(PlayerIndex playerIndex)
    {
        GamePadState controller = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);
        if (controller.IsConnected)
            return controller;

        KeyboardState keys = Keyboard.GetState();
        for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
        {
            if (keys.IsKeyDown(Keys.D1 + (int)player))
                keyboardPlayer = player;
        }
        if (playerIndex != keyboardPlayer)
            return new GamePadState();

        Buttons buttons = 0;
        if (keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.Start;
        if (keys.IsKeyDown(Keys.Space)) buttons |= Buttons.A;
        if (keys.IsKeyDown(Keys.Back)) buttons |= Buttons.B;
        if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
        if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
        if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;

        // The arrows are both the D-pad and the left stick; W and S push the right stick up and
        // down.
        Vector2 left = new Vector2(Axis(keys, Keys.Right, Keys.Left), Axis(keys, Keys.Up, Keys.Down));
        Vector2 right = new Vector2(0.0f, Axis(keys, Keys.W, Keys.S));
        GamePadDPad dPad = new GamePadDPad(State(keys, Keys.Up), State(keys, Keys.Down), State(keys, Keys.Left), State(keys, Keys.Right));
        return new GamePadState(new GamePadThumbSticks(left, right), new GamePadTriggers(0.0f, 0.0f), new GamePadButtons(buttons), dPad);
    }

    public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
    {
        return Microsoft.Xna.Framework.Input.GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
    }

    private static float Axis(KeyboardState keys, Keys positive, Keys negative)
    {
        return (keys.IsKeyDown(positive) ? 1.0f : 0.0f) - (keys.IsKeyDown(negative) ? 1.0f : 0.0f);
    }

    private static ButtonState State(KeyboardState keys, Keys key)
    {
        return keys.IsKeyDown(key) ? ButtonState.Pressed : ButtonState.Released;
    }
}
