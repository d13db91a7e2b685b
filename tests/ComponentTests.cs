/*
 * Tests the composite and keyed composite components, the component collection and the async
 * component. The composites must hold back a child's Initialize until they are initialized
 * themselves, initialize children added later on their next Update, and update children by
 * UpdateOrder. The collection must raise add and remove events and refuse duplicates and
 * replacement, and the async component must run one update per BeginUpdate and EndUpdate pair and
 * hand a failed update's exception to EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework;

namespace Tests
{
    public class ComponentTests
    {
        /// <summary>
        /// A child writes its Initialize and Update calls into a list shared with its siblings, so
        /// the order of the log is the order of the calls.
        /// </summary>
        private class Child : GameComponent
        {
            public readonly List<string> Log;
            public readonly string Name;

            public Child(Game game, string name, List<string> log) : base(game)
            {
                Name = name;
                Log = log;
            }

            public override void Initialize()
            {
                Log.Add("init " + Name);
                base.Initialize();
            }

            public override void Update(GameTime gameTime)
            {
                Log.Add(Name);
            }
        }

        private class Keyed : KeyedCompositeGameComponent<string, Child>
        {
            public Child Loaded;

            public Keyed(Game game) : base(game) { }

            /// <summary>
            /// Children are keyed by their name, which is how Components["x"] finds one.
            /// </summary>
            protected override string GetKeyForItem(Child item)
            {
                return item.Name;
            }

            protected override void LoadContent()
            {
                if (Loaded != null)
                    Components.Add(Loaded);
            }
        }

        [Fact]
        public void CompositeChildrenWaitForInitializeAndUpdateInOrder()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    List<string> log = new List<string>();
                    CompositeGameComponent<Child> composite = new CompositeGameComponent<Child>(game);
                    Child a = new Child(game, "a", log) { UpdateOrder = 2 };
                    Child b = new Child(game, "b", log) { UpdateOrder = 1 };
                    composite.Components.Add(a);
                    composite.Components.Add(b);
                    // Adding to a composite that is not yet initialized must not initialize the
                    // child.
                    Assert.Empty(log);

                    composite.Initialize();
                    composite.Update(TestGames.Frame(0));
                    // Children initialize in the order they were added, then update by ascending
                    // UpdateOrder: b at 1 before a at 2.
                    Assert.Equal(new[] { "init a", "init b", "b", "a" }, log);

                    log.Clear();
                    // Changing UpdateOrder after adding must still reorder the next update; a and
                    // c both end up at 0, and the expected log puts a, the earlier child, first.
                    a.UpdateOrder = 0;
                    composite.Components.Add(new Child(game, "c", log));
                    composite.Components.Remove(b);
                    composite.Update(TestGames.Frame(0));
                    // c, added after the composite was initialized, is initialized on this Update
                    // before any child updates, and the removed b neither initializes nor updates.
                    Assert.Equal(new[] { "init c", "a", "c" }, log);
                }
            });
        }

        [Fact]
        public void KeyedCompositeFindsChildrenByKeyAndDropsClearedOnes()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    List<string> log = new List<string>();
                    // A child added in LoadContent, which Initialize calls, is initialized too.
                    Keyed keyed = new Keyed(game) { Loaded = new Child(game, "w", log) { UpdateOrder = 9 } };
                    keyed.Initialize();
                    keyed.Components.Add(new Child(game, "x", log) { UpdateOrder = 5 });
                    keyed.Components.Add(new Child(game, "y", log));

                    Assert.Equal(5, keyed.Components["x"].UpdateOrder);
                    keyed.Update(TestGames.Frame(0));
                    // x and y, added after Initialize, initialize on the first Update; the updates
                    // then follow UpdateOrder: y at 0, x at 5, w at 9.
                    Assert.Equal(new[] { "init w", "init x", "init y", "y", "x", "w" }, log);

                    log.Clear();
                    // After Clear the next Update runs no child at all.
                    keyed.Components.Clear();
                    keyed.Update(TestGames.Frame(0));
                    Assert.Empty(log);
                }
            });
        }

        [Fact]
        public void CollectionsRaiseEventsAndRejectDuplicatesAndReplacement()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    GameComponentCollection<Child> children = new GameComponentCollection<Child>();
                    List<string> events = new List<string>();
                    children.ComponentAdded += (s, e) => events.Add("+" + e.Item.Name);
                    children.ComponentRemoved += (s, e) => events.Add("-" + e.Item.Name);
                    // These children get a null log, which only works because they are never
                    // initialized or updated here.
                    Child a = new Child(game, "a", null);
                    children.Add(a);
                    children.Add(new Child(game, "b", null));

                    Assert.Throws<ArgumentException>(() => children.Add(a));
                    // Replacing through the indexer is refused; neither rejected call raises an
                    // event, and Clear raises one removal for each child in the order they were
                    // added.
                    Assert.Throws<NotSupportedException>(() => children[0] = new Child(game, "c", null));
                    children.Clear();
                    Assert.Equal(new[] { "+a", "+b", "-a", "-b" }, events);
                }
            });
        }

        private class Counter : AsyncGameComponent, IAsyncUpdateCallback
        {
            public TimeSpan Elapsed;
            public int Updates;
            public int Thread;
            public readonly List<string> Log = new List<string>();
            public Exception Throw;

            public Counter(Game game) : base(game)
            {
                Callbacks.Add(this);
            }

            public override void Update(AsyncGameTime gameTime)
            {
                // Sleeping before counting means a background update is still unfinished when
                // BeginUpdate returns, so the count can be checked between begin and end.
                System.Threading.Thread.Sleep(20);
                Elapsed = gameTime.ElapsedGameTime;
                Thread = Environment.CurrentManagedThreadId;
                Updates++;
                if (Throw != null)
                    throw Throw;
            }

            public void OnUpdateStarted(AsyncGameTime gameTime) { Log.Add("started"); }

            public void OnUpdateCompleted(AsyncGameTime gameTime) { Log.Add("completed"); }
        }

        [Fact]
        public void AsyncComponentUpdatesOnceBetweenBeginAndEnd()
        {
            GameThread.Run(() =>
            {
                using (Game game = new Game())
                {
                    Counter counter = new Counter(game);
                    // An EndUpdate with no update begun must return quietly.
                    counter.EndUpdate();
                    counter.BeginUpdate(TestGames.Frame(0.25));
                    Assert.Equal(1, counter.Updates);
                    Assert.Equal(TimeSpan.FromSeconds(0.25), counter.Elapsed);
                    // With AsyncEnabled left false, BeginUpdate runs the update on the calling
                    // thread before returning, with the given elapsed time and both callbacks.
                    Assert.Equal(Environment.CurrentManagedThreadId, counter.Thread);
                    Assert.Equal(new[] { "started", "completed" }, counter.Log);

                    // The plain GameComponent Update does not run the async update; only
                    // BeginUpdate does.
                    counter.Update(TestGames.Frame(1));
                    Assert.Equal(1, counter.Updates);

                    counter.AsyncEnabled = true;
                    counter.BeginUpdate(TestGames.Frame(0.5));
                    Assert.Equal(1, counter.Updates);
                    counter.EndUpdate();
                    Assert.Equal(2, counter.Updates);
                    // EndUpdate waits for the background update, which ran on a thread other than
                    // the test's.
                    Assert.NotEqual(Environment.CurrentManagedThreadId, counter.Thread);

                    counter.Throw = new InvalidOperationException("step failed");
                    counter.BeginUpdate(TestGames.Frame(0.5));
                    // The exception thrown inside the background update comes out of EndUpdate,
                    // and a second EndUpdate does not throw it again.
                    Assert.Equal("step failed", Assert.Throws<InvalidOperationException>(() => counter.EndUpdate()).Message);
                    counter.EndUpdate();
                }
            });
        }
    }
}
