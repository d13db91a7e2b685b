/*
 * Drives the whole golf game through the shared GolfGame.Loaded instance: loading, menus, pausing,
 * joining, turn order, trial limits, shots, out-of-bounds, high scores and saving, plus the custom
 * avatar animation player on its own. Input comes from TestGames key presses and holds, time
 * advances by game.Step frames, and Render draws the screen reached. Some tests put back what
 * later tests would otherwise see, such as trial mode, save files, load flags and debug drawing.
 * Save files live in the storage stub's container, reached through Container().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using MyZalsatoGame;
using PririVo.Runtime.Support;
using Xunit;
using Zalsato.Xna.Framework.Graphics;

namespace Tests
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with each other, since they
    /// share one loaded game, static screen instances and the save folder.
    /// </summary>
    [Collection(GolfGame.Collection)]
    public class GameTests
    {
        [Fact]
        public void TheGameStartsAndLoadsEveryAsset()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                // Loaded must have finished the background load: full progress, all 18 holes, the
                // four player slots and the course boundary.
                Assert.Equal(100, game.AmountLoaded);
                Assert.Equal(18, game.GolfHoleList.Count);
                Assert.Equal(4, game.PlayerList.Count);
                Assert.NotNull(game.GolfCourse.GolfCourseBoundary);
                // The trial-over screen is the last thing the background load makes.
                Assert.NotNull(typeof(GameState_TrialOver).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
                Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                game.Render();
            });
        }

        [Fact]
        public void TheBackgroundLoaderReportsWhatTheWorkThrew()
        {
            GameThread.Run(() =>
            {
                ThreadPoolComponent pool = new ThreadPoolComponent(GolfGame.Loaded);
                InvalidOperationException thrown = new InvalidOperationException("missing asset");
                List<Exception> errors = new List<Exception>();
                CountdownEvent done = new CountdownEvent(2);
                // The lock guards the shared list in case the two completions run at the same
                // time; each records its error, null on success, and counts down.
                TaskComplete complete = (task, error) => { lock (errors) errors.Add(error); done.Signal(); };

                pool.AddTask(() => { throw thrown; }, complete, "state");
                pool.AddTask(() => { }, complete, null);
                // The five-second wait fails the test instead of hanging if either completion
                // never comes.
                Assert.True(done.Wait(5000));
                Assert.Contains(thrown, errors);
                Assert.Contains(null, errors);
            });
        }

        [Fact]
        public void TheMenuLeadsToTheHighScoresAndTheCreditsAndBack()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                GameState_Menu menu = GameState_Menu.GetInstance(game);
                game.GoTo(menu);
                // Setting the selection directly fixes the starting row whatever an earlier test
                // left on the shared menu.
                menu.itemSelected = 1;

                // The press that opens a screen, held on past the fade, does not leave it.
                game.Press(Keys.Down);
                // Space is held for 120 frames, past the fade into the next screen.
                game.Press(Keys.Space, 120);
                Assert.Same(GameState_HiScores.GetInstance(game), game.State);
                game.Render();
                game.Press(Keys.Space);
                Assert.Same(menu, game.State);

                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Space, 120);
                Assert.Same(GameState_Credits.GetInstance(game), game.State);
                game.Render();
                game.Press(Keys.Space);
                Assert.Same(menu, game.State);

                // In trial mode the top row buys the game; with nobody signed in, it cannot.
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                Assert.Equal(0, menu.itemSelected);
                // The GamerServices stub answers null for every pad's signed-in gamer and keeps
                // IsTrialMode true, which these asserts rely on.
                game.Press(Keys.Space);
                Assert.Same(menu, game.State);
                Assert.True(Guide.IsTrialMode);
                game.Render();
            });
        }

        [Fact]
        public void StartPausesAndQuitLeavesForTheMenu()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0);
                game.StepUntilReady(game.PlayerList[0]);

                // Enter, held past the fade, opens the pause screen; Down then Space picks the row
                // that returns to the menu.
                game.Press(Keys.Enter, 120);
                Assert.Same(GameState_Paused.GetInstance(game), game.State);
                game.Render();
                game.Press(Keys.Down);
                game.Press(Keys.Space);
                Assert.Same(GameState_Menu.GetInstance(game), game.State);
            });
        }

        [Fact]
        public void TheLastHoleEndsTheRoundAndItsScoreIsSaved()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0);
                // Deleting the AMPC save first means its existence afterward proves this round
                // wrote it.
                File.Delete(Path.Combine(Container().Path, "AMPC"));
                // Marking the eighteenth hole, index 17, completed is enough for the round to end
                // within 60 frames.
                game.PlayerList[0].GolfHistoryList[17].PlayerState = Player.State.COMPLETED;
                game.Step(60);
                Assert.Same(GameState_Complete.GetInstance(game), game.State);
                game.Render();

                game.Press(Keys.Space);
                Assert.Same(GameState_HiScores.GetInstance(game), game.State);
                Assert.True(File.Exists(Path.Combine(Container().Path, "AMPC")));
            });
        }

        [Fact]
        public void PlayersJoinFromTheirPadsAndStartARound()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.GoTo(GameState_PreGame.GetInstance(game));
                foreach (Player player in game.PlayerList)
                    player.inGame = false;

                // The keyboard is player one's pad, then, after 2, player two's.
                TestGames.Hold(Keys.Space);
                game.Step();
                TestGames.Hold(Keys.D2);
                game.Step();
                TestGames.Hold(Keys.Space);
                game.Step();
                TestGames.Hold(Keys.Enter);
                game.Step();
                TestGames.Hold(Keys.D1);
                // The final input is held for 60 frames before Hold() with no keys releases
                // everything.
                game.Step(60);
                TestGames.Hold();

                Assert.Same(GameState_Playing.GetInstance(game), game.State);
                // Exactly the first two players have joined, and the round begins on hole 0.
                Assert.Equal(new[] { true, true, false, false }, game.PlayerList.ConvertAll(p => p.inGame).ToArray());
                Assert.Equal(0, GameState_Playing.GetInstance(game).CurrentHoleNumber);
            });
        }

        [Fact]
        public void TheNextPlayerIsTheFirstWithFewerStrokesThanTheMost()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0, 1, 2);
                List<Player> players = game.PlayerList;
                players[0].GolfHistoryList[0].StrokeCount = 3;
                players[0].GolfHistoryList[0].PlayerState = Player.State.COMPLETED;
                players[1].GolfHistoryList[0].StrokeCount = 2;
                players[2].GolfHistoryList[0].StrokeCount = 2;

                // The most strokes on hole 0 is player 0's 3; player 1 is the first with fewer, 2,
                // so stopping player 0's ball hands the turn to player 1 and readies its ball,
                // even though player 2 also has 2.
                players[0].GolfBall.DesiredGolfBallState = GolfBallState.STOPPED;
                game.Step(40);
                Assert.Same(players[1], GameState_Playing.GetInstance(game).ActivePlayer);
                Assert.Equal(GolfBallState.READY, players[1].GolfBall.getGolfBallState());
            });
        }

        [Fact]
        public void AFinishedRoundTakesItsPlaceInTheHighScores()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                SaveGameData[] table = { Round(-2, "A"), Round(0, "B"), Round(3, "C"), Round(5, "D") };
                // The game gets a copy of the array so table keeps the original entries to compare
                // against.
                game.HighScores = (SaveGameData[])table.Clone();
                Player player = game.PlayerList[0];
                player.inGame = true;
                player.initHistory();
                // Every hole counts, played or not: strokes less par, here level par.
                foreach (GolfHistory hole in player.GolfHistoryList)
                    hole.StrokeCount = hole.ParCount;

                // Level par totals 0: it ties B and goes after it, C's 3 moves down to slot 3, and
                // D's 5 drops out of the four-entry table.
                game.RefreshHighScores(player);
                // A tie does not beat the older entry.
                Assert.Equal(new[] { table[0], table[1] }, new[] { game.HighScores[0], game.HighScores[1] });
                Assert.Same(player.GolfHistoryList, game.HighScores[2].GolfHistoryList);
                Assert.Same(table[2], game.HighScores[3]);

                game.PlayerList[1].inGame = false;
                // A player who is not in the game leaves the table unchanged.
                game.RefreshHighScores(game.PlayerList[1]);
                Assert.Same(table[2], game.HighScores[3]);
            });
        }

        [Fact]
        public void HighScoresAreSavedAndLoadedBack()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0);
                SaveGameData[] saved = { Round(-4, "Player1"), Round(1, "B"), Round(2, "C"), Round(3, "D") };
                game.HighScores = saved;
                // Clearing the flag first makes its being set proof that this Save finished before
                // returning.
                GameState_Complete.GetInstance(game).SavingCompleted = false;

                game.SaveGame.Save();
                Assert.True(GameState_Complete.GetInstance(game).SavingCompleted);
                // Besides the table, Save writes a file named after the top entry's player.
                Assert.True(File.Exists(Path.Combine(Container().Path, "Player1")));

                game.HighScores = new[] { Round(9, "X"), Round(9, "X"), Round(9, "X"), Round(9, "X") };
                GameState_PressStart.GetInstance(game).LoadingCompleted = false;
                game.SaveGame.Load();
                Assert.True(GameState_PressStart.GetInstance(game).LoadingCompleted);
                // Totals come back in order, the top name survives, and the high-score screen has
                // a picture under that name.
                Assert.Equal(new[] { -4, 1, 2, 3 }, Array.ConvertAll(game.HighScores, s => Total(s.GolfHistoryList)));
                Assert.Equal("Player1", game.HighScores[0].GolfHistoryList[0].PlayerName);
                Assert.NotNull(GameState_HiScores.GetInstance(game).getTextureFrom_hiScoresPictures("Player1"));
                // The flag is cleared again so later tests on the shared game do not start with it
                // set.
                GameState_PressStart.GetInstance(game).LoadingCompleted = false;
            });
        }

        [Fact]
        public void FiveFailedLoadsShowTheCorruptSave()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.GoTo(GameState_PressStart.GetInstance(game));
                string file = Path.Combine(Container().Path, "AMPC");
                File.WriteAllText(file, "not a save");
                try
                {
                    // Four failed loads of the unreadable file are not enough: the game stays on
                    // PressStart with loading not completed.
                    for (int i = 0; i < 4; i++)
                        game.SaveGame.Load();
                    game.Step(60);
                    Assert.Same(GameState_PressStart.GetInstance(game), game.State);
                    Assert.False(GameState_PressStart.GetInstance(game).LoadingCompleted);

                    // The fifth failed load switches to the corrupt-save screen.
                    game.SaveGame.Load();
                    game.Step(60);
                    Assert.Same(GameState_Corrupt.GetInstance(game), game.State);
                    game.Render();
                }
                finally
                {
                    // The unreadable file is removed and the flag cleared so later tests on the
                    // shared game find neither.
                    File.Delete(file);
                    GameState_PressStart.GetInstance(game).LoadingCompleted = false;
                }
            });
        }

        [Fact]
        public void ATrialRoundEndsAfterFiveHolesAndABoughtGameGoesOnToHoleSix()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                GameState_Playing playing = GameState_Playing.GetInstance(game);
                game.NewRound(0);
                try
                {
                    for (int hole = 0; hole < 5; hole++)
                    {
                        Assert.Equal(hole, playing.CurrentHoleNumber);
                        game.PlayerList[0].GolfHistoryList[hole].PlayerState = Player.State.COMPLETED;
                        game.Step(60);
                        // After each of the first four holes the between-holes screen appears, and
                        // Space returns to the same Playing screen.
                        if (hole < 4)
                        {
                            Assert.Same(GameState_BetweenHoles.GetInstance(game), game.State);
                            game.Press(Keys.Space);
                            Assert.Same(playing, game.State);
                        }
                    }
                    // After the fifth hole, trial mode ends the round on the trial-over screen
                    // with its first item selected.
                    Assert.Same(GameState_TrialOver.GetInstance(game), game.State);
                    Assert.Equal(0, GameState_TrialOver.GetInstance(game).selectedItem);
                    game.Render();

                    // The test assembly may set the internal IsTrialMode; once bought, the waiting
                    // trial-over screen moves on to hole six, index 5.
                    Guide.IsTrialMode = false;
                    game.Step(60);
                    Assert.Same(GameState_BetweenHoles.GetInstance(game), game.State);
                    Assert.Equal(5, playing.CurrentHoleNumber);
                }
                finally
                {
                    // Guide is static, so trial mode is restored for the other tests even when an
                    // assert fails.
                    Guide.IsTrialMode = true;
                }
            });
        }

        [Fact]
        public void AShotAtTheCupOnHoleOneCompletesTheHole()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0);
                Player player = game.PlayerList[0];
                game.StepUntilReady(player);

                Vector3 toCup = game.GolfHoleList[0].GolfCup.Position - player.GolfBall.Position;
                toCup.Y = 0;
                player.Shoot(25, Vector3.Normalize(toCup));
                // Up to 900 frames are allowed for the putt to drop; the loop stops as soon as the
                // hole is completed.
                for (int i = 0; i < 900 && player.PlayerState(0) != Player.State.COMPLETED; i++)
                    game.Step();

                Assert.Equal(Player.State.COMPLETED, player.PlayerState(0));
                Assert.Equal(1, player.StrokeCount(0));
                game.Step(60);
                Assert.Same(GameState_BetweenHoles.GetInstance(game), game.State);
                game.Render();
            });
        }

        [Fact]
        public void AShotOffTheCourseIsOutOfPlayAndGoesBackToTheTee()
        {
            GameThread.Run(() =>
            {
                GolfGame game = GolfGame.Loaded;
                game.NewRound(0);
                Player player = game.PlayerList[0];
                game.StepUntilReady(player);
                Vector3 tee = player.GolfBall.Position;

                // The enclosure of hole one ends 34 to the right of the tee.
                player.Shoot(30, Vector3.Right);
                // After five frames the ball must already be more than 5 units right of the tee,
                // so it really left in that direction.
                game.Step(5);
                Assert.True(player.GolfBall.Position.X > tee.X + 5);
                game.Step(120);

                // Out of play puts the ball back within 2 units of the tee, counts the shot as one
                // stroke and keeps the hole in play.
                Assert.InRange(Vector3.Distance(tee, player.GolfBall.Position), 0, 2);
                Assert.Equal(1, player.StrokeCount(0));
                Assert.Equal(Player.State.PLAYING, player.PlayerState(0));

                // Left Shift with B shows the physics boxes; the screens see the keys a frame late.
                TestGames.Hold(Keys.LeftShift, Keys.B);
                game.Step();
                TestGames.Hold();
                game.Step();
                Assert.True(game.Physics.DrawAABBs);
                game.Step();
                game.Render();
                // Debug drawing is turned off again so the shared game draws normally in later
                // tests.
                game.Physics.DrawAABBs = false;
            });
        }

        [Fact]
        public void TheAnimationPlayerLoopsOrStopsAtTheEnd()
        {
            // This test needs no game: the animation player runs on its keyframes alone.
            Matrix raised = Matrix.CreateTranslation(0, 1, 0);
            List<Keyframe> keyframes = new List<Keyframe> { new Keyframe(3, TimeSpan.Zero, Matrix.Identity), new Keyframe(3, TimeSpan.FromSeconds(0.5), raised) };
            CustomAvatarAnimationPlayer player = new CustomAvatarAnimationPlayer("lift", TimeSpan.FromSeconds(1), keyframes);

            // 0.6 s is past the bone-3 keyframe at 0.5 s, so the raised pose shows.
            player.Update(TimeSpan.FromSeconds(0.6), true);
            Assert.Equal(raised, player.BoneTransforms[3]);
            // Looping, 0.6 + 0.5 = 1.1 s wraps past the 1 s length to 0.1 s, before the 0.5 s
            // keyframe, so bone 3 is back at identity.
            player.Update(TimeSpan.FromSeconds(0.5), true);
            Assert.Equal(TimeSpan.FromSeconds(0.1), player.CurrentPosition);
            Assert.Equal(Matrix.Identity, player.BoneTransforms[3]);

            // Without looping, 3 s past the end is held at the length, on the last keyframe's
            // pose.
            player.Update(TimeSpan.FromSeconds(3), false);
            Assert.Equal(player.Length, player.CurrentPosition);
            Assert.Equal(raised, player.BoneTransforms[3]);
        }

        private static StorageContainer Container()
        {
            // The stub selector completes before returning, and OpenContainer creates the folder
            // when missing, so Path names a folder that exists.
            return Guide.EndShowStorageDeviceSelector(Guide.BeginShowStorageDeviceSelector(null, null)).OpenContainer("Avatar Mini-Putt Challenge Save Data");
        }

        /// <summary>
        /// A round of 18 holes, par 2 each, scoring total against par, under one name.
        /// </summary>
        private static SaveGameData Round(int total, string name)
        {
            SaveGameData round = new SaveGameData();
            // Hole 0 carries the whole difference: Round(-2, ...) gives 0 strokes there and 2 on
            // every other par-2 hole, a total of -2.
            for (int i = 0; i < 18; i++)
                round.GolfHistoryList.Add(new GolfHistory { Number = i, PlayerState = Player.State.COMPLETED, ParCount = 2, StrokeCount = 2 + (i == 0 ? total : 0), PlayerName = name });
            return round;
        }

        private static int Total(List<GolfHistory> holes)
        {
            int total = 0;
            // FinalScore is summed per hole; the save-and-load test expects these sums to match
            // the totals given to Round.
            foreach (GolfHistory hole in holes)
                total += hole.FinalScore;
            return total;
        }
    }
}
