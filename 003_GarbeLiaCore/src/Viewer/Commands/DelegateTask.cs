using System;
using System.Threading;
using System.Threading.Tasks;

namespace GarbeLia.Core.Viewer.Commands
{
    /// <summary>
    /// Runs an action with a parameter on a pool thread. Starting again cancels the run in
    /// progress, and every run ends in the completion callback, whether done, faulted or cancelled.
    /// </summary>
    internal class DelegateTask<T>
    {
        private readonly Action<T, CancellationTokenSource> _action;
        private readonly Action<Task> _completed;
        private readonly object _lock = new object();
        private CancellationTokenSource _ts;

        public DelegateTask(Action<T, CancellationTokenSource> action, Action<Task> completed)
        {
            this._action = action;
            this._completed = completed;
        }

        public Task Start(T param)
        {
            lock (this._lock)
            {
                this.Cancel();
                var ts = this._ts = new CancellationTokenSource();
                var task = Task.Factory.StartNew(() => this._action(param, ts), ts.Token, TaskCreationOptions.None, TaskScheduler.Default);
                if (this._completed != null)
                {
                    task.ContinueWith(this._completed, TaskScheduler.Default);
                }
                return task;
            }
        }

        public void Cancel()
        {
            lock (this._lock)
            {
                if (this._ts == null) return;
                this._ts.Cancel();
                this._ts = null;
            }
        }
    }
}
