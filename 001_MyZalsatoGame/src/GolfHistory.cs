/*
 * Record of one golf result for a player: it stores a number, the player's state, par and stroke
 * counts and a name, and works out the score from the counts.
 */
namespace MyZalsatoGame
{
    public class GolfHistory
    {
        int number;
        Player.State playerState;
        int parCount = 0;
        int strokeCount = 0;
        public string PlayerName = "";

        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        public Player.State PlayerState
        {
            get { return playerState; }
            set { playerState = value; }
        }

        public int ParCount
        {
            get { return parCount; }
            set { parCount = value; }
        }

        public int StrokeCount
        {
            get { return strokeCount; }
            set { strokeCount = value; }
        }

        public int FinalScore
        {
            // Counted against par, so 5 strokes on a par of 4 gives 1 and 3 strokes gives -1; both
            // counts start at zero.
            get { return strokeCount - parCount; }
        }
    }
}
