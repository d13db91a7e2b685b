/*
 * States of the ball's motion; Player takes aim and shot input only while READY.
 */
namespace MyZalsatoGame
{
    public enum GolfBallState
    {
        READY,
        MOVING,
        STOPPED
    }
}
