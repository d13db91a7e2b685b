/*
 * Tests the screen manager GameStateComponent with a scripted screen that logs its calls and asks
 * for a transition through its Next field. The first test follows a hand-over from one screen to
 * another and which screens update afterward; the second checks how services and content managers
 * divide between the game and the active screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.GameState;

namespace Tests
{
    public class GameStateTests
    {
        private interface IScore { }

        private class Score : IScore { }

        private class Screen : GameScreen
        {
            public readonly List<string> Log;
            public Screen Next;
            public bool KeepUpdating = true;
            public GameScreen EnteredFrom;

            public Screen(Game game, string name, List<string> log) : base(game, name)
            {
                Log = log;
            }

            public override void Enter(GameTime gameTime, ref GameScreen previousScreen)
            {
                EnteredFrom = previousScreen;
                Log.Add("enter " + Name);
            }

            public override void Exit(GameTime gameTime)
            {
                Log.Add("exit " + Name);
            }

            /// <summary>
            /// Next is handed over once and then cleared, so each assignment asks for one
            /// transition; the return value decides whether this screen gets updated.
            /// </summary>
            public override bool GetTransition(GameTime gameTime, ref GameScreen newScreen)
            {
                newScreen = Next;
                Next = null;
                return KeepUpdating;
            }

            public override void Update(GameTime gameTime)
            {
                Log.Add("update " + Name);
                base.Update(gameTime);
            }
        }

        [Fact]
        public void TheCurrentScreenHandsOverAndThePreviousOneKeepsUpdating()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    List<string> log = new List<string>();
                    GameStateComponent state = new GameStateComponent(game);
                    Screen menu = new Screen(game, "menu", log);
                    Screen play = new Screen(game, "play", log);
                    state.Screens.Add(menu);
                    state.Screens.Add(play);
                    // The first screen added becomes current, Initialize enters it, and the
                    // component registers itself as the game's IGameStateService.
                    state.Initialize();
                    Assert.Same(menu, state.CurrentScreen);
                    Assert.Same(state, game.GetService<IGameStateService>());

                    menu.Next = play;
                    state.Update(TestGames.Frame(1 / 60.0));
                    Assert.Same(play, state.CurrentScreen);
                    Assert.Same(menu, state.PreviousScreen);
                    Assert.Same(menu, play.EnteredFrom);
                    // The outgoing screen exits before the new one enters with it as previous, and
                    // in the hand-over frame only the new screen updates.
                    Assert.Equal(new[] { "enter menu", "exit menu", "enter play", "update play" }, log);

                    log.Clear();
                    state.Update(TestGames.Frame(1 / 60.0));
                    // On later frames the previous screen updates before the current one.
                    Assert.Equal(new[] { "update menu", "update play" }, log);

                    log.Clear();
                    play.KeepUpdating = false;
                    state.Update(TestGames.Frame(1 / 60.0));
                    // With play's GetTransition returning false, play is skipped, while menu, the
                    // previous screen, still updates.
                    Assert.Equal(new[] { "update menu" }, log);
                }
            });
        }

        [Fact]
        public void ServicesAndContentFollowTheActiveScreen()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    Score gameWide = new Score();
                    game.AddService<IScore>(gameWide);
                    // Before any screen is active, GetContent(false) gives the game's own content
                    // manager.
                    Assert.Same(game.Content, game.GetContent(false));

                    GameStateComponent state = new GameStateComponent(game);
                    Screen screen = new Screen(game, "only", new List<string>());
                    state.Screens.Add(screen);
                    state.Initialize();

                    // The screen falls back to the game's services, and its own hide them.
                    Assert.Same(gameWide, screen.Services.GetService(typeof(IScore)));
                    Assert.Same(game.Content, game.GetContent());
                    Assert.Same(screen.Content, game.GetContent(false));
                    // Once a screen is active, GetContent() still gives the game's content, while
                    // GetContent(false) and GetServiceProvider give the screen's.
                    Assert.Same(screen.Services, game.GetServiceProvider());

                    // The message names the service's type.
                    Assert.Contains(typeof(IScore).FullName, Assert.Throws<GameServiceAlreadyExistsException>(() => game.AddService<IScore>(new Score())).Message);
                    // Removing with true takes out the game-wide entry, so the next add lands only
                    // in the screen's services, as the null from game.Services shows.
                    game.RemoveService<IScore>(true);
                    Score local = new Score();
                    game.AddService<IScore>(local);
                    Assert.Same(local, screen.Services.GetService(typeof(IScore)));
                    Assert.Null(game.Services.GetService(typeof(IScore)));
                    game.RemoveService<IScore>();
                    // The plain RemoveService removes the screen's entry, leaving no IScore
                    // anywhere, so GetService throws with the type's name.
                    Assert.Contains(typeof(IScore).FullName, Assert.Throws<GameServiceNotFoundException>(() => game.GetService<IScore>()).Message);
                }
            });
        }
    }
}
