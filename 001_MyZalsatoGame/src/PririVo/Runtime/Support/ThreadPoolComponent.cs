using System;
using System.Threading;
using Microsoft.Xna.Framework;

namespace PririVo.Runtime.Support
{
    /// <summary>
    /// Runs work on the thread pool, away from the game loop.
    /// </summary>
    public class ThreadPoolComponent : GameComponent
    {
        public ThreadPoolComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Queues the work. When it ends, complete is called on the pool thread with the task and
        /// the exception the work threw, or null.
        /// </summary>
        public Task AddTask(TaskFunction work, TaskComplete complete, object state)
        {
            Task task = new Task(state);
            ThreadPool.QueueUserWorkItem(delegate
            {
                Exception error = null;
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    error = e;
                }
                if (complete != null)
                    complete(task, error);
            });
            return task;
        }
    }
}
