/*
 * Holds the game's golf history records in a public list that starts empty.
 */
using System.Collections.Generic;

namespace MyZalsatoGame {
    public class SaveGameData {
        public List<GolfHistory> GolfHistoryList = new List<GolfHistory>();

        public SaveGameData() { }
    }
}
