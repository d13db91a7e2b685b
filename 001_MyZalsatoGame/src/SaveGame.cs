/*
 * Keeps the high-score table in GameData and writes it to, or reads it from, an XML file inside a
 * storage container. Save and Load reuse the stored device while it is connected. Otherwise they
 * open the storage device selector, and FindStorageDevice calls doSave or doLoad depending on the
 * async-state string. Neither method returns a result. doSave signals GameState_Complete through
 * SavingCompleted, and doLoad signals GameState_PressStart through LoadingCompleted. Both share
 * one error counter that gives up after five failures in a row and switches to the corrupt-data
 * state.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace MyZalsatoGame
{
    public class SaveGame
    {
        /// <summary>
        /// This struct is the unit that XmlSerializer writes and reads, so the file holds only the
        /// highScores array.
        /// </summary>
        public struct GameData
        {
            public SaveGameData[] highScores;
        }

        /// <summary>
        /// Example: failures one to four leave the completion flag false so the caller tries again.
        /// The fifth failure sets the flag true and changes to the corrupt state.
        /// </summary>
        private const int MAX_ERRORS = 5;
        private Game1 game;
        private StorageDevice storageDevice;

        public GameData gameData = new GameData();

        public SaveGame(Game1 game)
        {
            this.game = game;
            // Four empty entries, the same count as the default table doLoad builds when no file
            // exists.
            gameData.highScores = new SaveGameData[]
            {
                new SaveGameData(),
                new SaveGameData(),
                new SaveGameData(),
                new SaveGameData()
            };
        }

        // This is just a getter so another class can verify that
        // a storage device is available
        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
        }




        /// <summary>
        /// Callback for the storage device selector. If no device comes back, neither doSave nor
        /// doLoad runs and the completion flags stay as they were, so the caller's retry covers the
        /// case.
        /// </summary>
        void FindStorageDevice(IAsyncResult result)
        {
            // Retrieve the converted device.
            storageDevice = Guide.EndShowStorageDeviceSelector(result);

            // Check to make sure a device was returned and is connected
            if (storageDevice != null)
            {
                // AsyncState is the string passed to BeginShowStorageDeviceSelector, and Equals
                // compares it by value.
                if (result.AsyncState.Equals("saveRequest"))
                    doSave(storageDevice);
                else if (result.AsyncState.Equals("loadRequest"))
                    doLoad(storageDevice);
            }
        }


        public void Save()
        {
            try
            {
                // While the guide is showing, for example a selector from an earlier call, the
                // call does nothing. The caller's next retry tries again.
                if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    // Only the reference is copied, so the file receives the game's table as it
                    // stands when the write happens.
                    gameData.highScores = this.game.HighScores;

                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(
                            new AsyncCallback(FindStorageDevice),
                            "saveRequest");
                    }
                    else
                    {
                        doSave(storageDevice);
                    }
                }
            }
            catch 
            {
                
            }
        }


        /// <summary>
        /// This counter is shared by doSave and doLoad. It resets only at the start of a new run of
        /// attempts, meaning after a success or after giving up, so the retries add up.
        /// </summary>
        bool errorCountStarted = false;
        int errorCount = 0;
        private void doSave(StorageDevice storageDevice)
        {
            if ((storageDevice == null) || !storageDevice.IsConnected)
                return;

            if (!errorCountStarted) 
            {
                errorCount = 0;
                errorCountStarted = true;
            }

            try
            {
                // get container
                using (StorageContainer container = storageDevice.OpenContainer("Avatar Mini-Putt Challenge Save Data"))
                {
                    // open file
                    string fullPath = Path.Combine(container.Path, "AMPC");
                    // FileMode.Create truncates an existing file, so no bytes from a longer
                    // earlier save remain.
                    using (FileStream stream = File.Open(fullPath, FileMode.Create))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                        serializer.Serialize(stream, gameData);
                    }
                }

                // This runs only after the file has been written. If it throws, the catch still
                // counts a failure even though the scores are already on disk.
                GameState_HiScores.GetInstance(game).SaveHighScorePictures();

                // This is the success signal that GameState_Complete.customUpdate checks.
                GameState_Complete.GetInstance(game).SavingCompleted = true;
                errorCountStarted = false;
            }
            catch
            {
                errorCount++;
                if (errorCount < MAX_ERRORS)
                {
                    GameState_Complete.GetInstance(game).SavingCompleted = false;
                }
                else
                {
                    GameState_Complete.GetInstance(game).SavingCompleted = true;
                    // At this point SavingCompleted is also true, so GameState_Complete no longer
                    // retries.
                    game.ChangeGameState(GameState_Corrupt.GetInstance(game));
                    errorCountStarted = false;
                }
            }
        }


        /// <summary>
        /// Works like Save but tags the selector request with "loadRequest", so the callback calls
        /// doLoad.
        /// </summary>
        public void Load()
        {
            try
            {
                if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(
                            new AsyncCallback(FindStorageDevice),
                            "loadRequest");
                    }
                    else
                    {
                        doLoad(storageDevice);
                    }
                }
            }
            catch 
            {
                
            }
        }

        private void doLoad(StorageDevice storageDevice)
        {
            if ((storageDevice == null) || !storageDevice.IsConnected)
                return;

            if (!errorCountStarted) 
            {
                errorCount = 0;
                errorCountStarted = true;
            }

            try
            {
                // get container
                StorageContainer container = storageDevice.OpenContainer("Avatar Mini-Putt Challenge Save Data");

                // open file
                string fullPath = Path.Combine(container.Path, "AMPC");
                // A missing file is not an error. It produces the default table instead.
                if (File.Exists(fullPath))
                {
                    using (FileStream stream = File.Open(fullPath, FileMode.Open))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                        gameData = (SaveGame.GameData)serializer.Deserialize(stream);
                    }
                }
                else
                {
                    // This is the default HighScore list if no file has been saved
                    SaveGameData[] defaultHighScores = new SaveGameData[]
                        {
                            new SaveGameData(),
                            new SaveGameData(),
                            new SaveGameData(),
                            new SaveGameData()
                        };

                    // Builds one row per hole in GolfHoleList for each of four default players,
                    // with hole numbers starting at zero. Random.Next excludes its upper bound, so
                    // the rows get 3–4, 4–5, 5–6 and 6–7 strokes per hole. If GolfHoleList is
                    // empty, the rows are empty.
                    Random rand = new Random();

                    for (int i = 0; i < game.GolfHoleList.Count; i++)
                    {
                        GolfHistory golfHistory = new GolfHistory();
                        golfHistory.Number = i;
                        golfHistory.PlayerState = Player.State.COMPLETED;
                        golfHistory.ParCount = game.GolfHoleList[i].ParCount;
                        golfHistory.StrokeCount = rand.Next(3, 5);
                        golfHistory.PlayerName = "Player1";
                        defaultHighScores[0].GolfHistoryList.Add(golfHistory);
                    }

                    for (int i = 0; i < game.GolfHoleList.Count; i++)
                    {
                        GolfHistory golfHistory = new GolfHistory();
                        golfHistory.Number = i;
                        golfHistory.PlayerState = Player.State.COMPLETED;
                        golfHistory.ParCount = game.GolfHoleList[i].ParCount;
                        golfHistory.StrokeCount = rand.Next(4, 6);
                        golfHistory.PlayerName = "Player2";
                        defaultHighScores[1].GolfHistoryList.Add(golfHistory);
                    }


                    for (int i = 0; i < game.GolfHoleList.Count; i++)
                    {
                        GolfHistory golfHistory = new GolfHistory();
                        golfHistory.Number = i;
                        golfHistory.PlayerState = Player.State.COMPLETED;
                        golfHistory.ParCount = game.GolfHoleList[i].ParCount;
                        golfHistory.StrokeCount = rand.Next(5, 7);
                        golfHistory.PlayerName = "Player3";
                        defaultHighScores[2].GolfHistoryList.Add(golfHistory);
                    }

                    for (int i = 0; i < game.GolfHoleList.Count; i++)
                    {
                        GolfHistory golfHistory = new GolfHistory();
                        golfHistory.Number = i;
                        golfHistory.PlayerState = Player.State.COMPLETED;
                        golfHistory.ParCount = game.GolfHoleList[i].ParCount;
                        golfHistory.StrokeCount = rand.Next(6, 8);
                        golfHistory.PlayerName = "Player4";
                        defaultHighScores[3].GolfHistoryList.Add(golfHistory);
                    }

                    gameData.highScores = defaultHighScores;

                }
                // The container is disposed here, after both the read path and the default path.
                container.Dispose();

                // Both the loaded table and the default table go to the game and then into the
                // high-score state's display.
                game.HighScores = gameData.highScores;
                GameState_HiScores.GetInstance(game).PopulateHighScores();

                // This is the success signal GameState_PressStart waits for. It is set only once
                // the scores are in place.
                GameState_PressStart.GetInstance(game).LoadingCompleted = true;
                errorCountStarted = false;
            }
            catch
            {
                errorCount++;
                if (errorCount < MAX_ERRORS)
                {
                    GameState_PressStart.GetInstance(game).LoadingCompleted = false;
                }
                else
                {
                    GameState_PressStart.GetInstance(game).LoadingCompleted = true;
                    game.ChangeGameState(GameState_Corrupt.GetInstance(game));
                    errorCountStarted = false;
                }
            }

        }
    }
}
