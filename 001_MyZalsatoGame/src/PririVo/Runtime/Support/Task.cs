namespace PririVo.Runtime.Support
{
    /// <summary>
    /// A piece of work handed to a ThreadPoolComponent; passed back to its TaskComplete.
    /// </summary>
    public class Task
    {
        private object state;

        internal Task(object state)
        {
            this.state = state;
        }

        /// <summary>
        /// The object given to AddTask.
        /// </summary>
        public object State
        {
            get { return state; }
        }
    }
}
