/*
 * Names the avatar animation states, each indexing Player's animation player array.
 */
namespace MyZalsatoGame
{
    public enum AnimationType
    {
        Idle,
        Swing,
        EndSwing
    }
}
