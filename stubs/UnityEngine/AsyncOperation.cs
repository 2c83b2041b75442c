// Stand-in for Unity's UnityEngine.AsyncOperation: a coroutine waits until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        public AsyncOperation()
        {
        }

        internal AsyncOperation(bool done)
        {
            _isDone = done;
            progress = done ? 1f : 0f;
        }

        public virtual bool isDone
        {
            get { return _isDone; }
        }

        public float progress { get; internal set; }

        /// <summary>
        /// Handlers added once done never run here; Unity calls them at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            _isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
