using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using MyZalsatoGame;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Tests.GolfGameLast", "Tests")]

namespace Tests
{
    /// <summary>
    /// The golf game, made and loaded once: its screens are singletons bound to the first Game1,
    /// and closing a game shuts down SDL, so it is never closed. It is stepped frame by frame
    /// through its own Update, at 60 frames a second.
    /// </summary>
    public class GolfGame : Game1
    {
        public const string Collection = "Golf game";

        private static readonly FieldInfo currentState = typeof(Game1).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// MonoGame runs graphics work queued by other threads here; its own loop calls it after
        /// each frame.
        /// </summary>
        private static readonly MethodInfo runQueuedWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
        private static GolfGame loaded;
        private TimeSpan total;

        private GolfGame()
        {
        }

        /// <summary>
        /// The game after its background load, with saves in a folder of its own.
        /// </summary>
        public static GolfGame Loaded
        {
            get
            {
                if (loaded == null)
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "golf-tests-" + Environment.ProcessId));
                    loaded = new GolfGame();
                    loaded.RunOneFrame();
                    DateTime giveUp = DateTime.Now.AddMinutes(2);
                    while (!loaded.EverythingIsLoaded && DateTime.Now < giveUp)
                    {
                        loaded.Step();
                        System.Threading.Thread.Sleep(1);
                    }
                    loaded.Step();
                }
                return loaded;
            }
        }

        public GameState State
        {
            get { return (GameState)currentState.GetValue(this); }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                total += TimeSpan.FromSeconds(1 / 60.0);
                Update(new GameTime(total, TimeSpan.FromSeconds(1 / 60.0)));
                runQueuedWork.Invoke(null, null);
            }
        }

        /// <summary>
        /// Holds a key for the given frames, one by default, then lets go and steps through any
        /// fade that follows.
        /// </summary>
        public void Press(Microsoft.Xna.Framework.Input.Keys key, int frames = 1)
        {
            TestGames.Hold(key);
            Step(frames);
            TestGames.Hold();
            Step(60);
        }

        /// <summary>
        /// Changes screen and steps through the fade.
        /// </summary>
        public void GoTo(GameState state)
        {
            ChangeGameState(state);
            Step(60);
            Assert.Same(state, State);
        }

        /// <summary>
        /// Steps until the player's ball has dropped onto the tee and is ready to be hit.
        /// </summary>
        public void StepUntilReady(Player player)
        {
            Step(90);
            for (int i = 0; i < 300 && player.GolfBall.getGolfBallState() != GolfBallState.READY; i++)
                Step();
            Assert.Equal(GolfBallState.READY, player.GolfBall.getGolfBallState());
        }

        public void Render()
        {
            Draw(new GameTime(total, TimeSpan.FromSeconds(1 / 60.0)));
        }

        /// <summary>
        /// Puts the given players in a new round on hole one, as the join screen's Start does.
        /// </summary>
        public void NewRound(params int[] players)
        {
            for (int i = 0; i < PlayerList.Count; i++)
            {
                PlayerList[i].inGame = players.Contains(i);
                PlayerList[i].initHistory();
            }
            GameState_Playing.GetInstance(this).Reset();
            GoTo(GameState_Playing.GetInstance(this));
        }
    }

    /// <summary>
    /// Runs the golf game's tests after all others, so no other game is made or closed while it
    /// lives.
    /// </summary>
    public class GolfGameLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName == GolfGame.Collection ? 1 : 0);
        }
    }
}
