/*
 * Wraps a Task<TResult> together with its own cancellation source. Continuations can be chained
 * fluently, and disposal cancels, waits and disposes in that order. The token is passed only to
 * the Task constructor, never to the function, so it can stop a task that hasn't started yet. Once
 * the function is running, Dispose waits for it to finish.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Dalneto.Utils.Net
{
    /// <summary>
    /// Mutex制御やファイルI/Oなどを使用するとタスクがキャンセルされた際に
    /// 正常に2重のDisposeを実行できないような問題に対応したクラスです。
    /// </summary>
    public class CancelableTask<TResult> : IDisposable
    {
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public CancelableTask(Func<TResult> function)
        {
            // The task is created unstarted; Start or StartNew runs it.
            Task = new Task<TResult>(function, _tokenSource.Token);
        }

        public Task<TResult> Task { get; private set; }

        public void Start()
        {
            Task.Start();
        }

        public static CancelableTask<TResult> StartNew(Func<TResult> function)
        {
            CancelableTask<TResult> task = new CancelableTask<TResult>(function);
            task.Start();

            //タスクの処理中にcancelableTaskのDisposeを呼び出されて続ける
            //処理がDisposeされたObjectを参照する問題に対応する為、cancelableTaskを返り値とする
            return task;
        }

        public CancelableTask<TResult> ContinueWith(Action<Task<TResult>> continuationAction)
        {
            // The continuation task is discarded, and this wrapper is returned so calls can be
            // chained.
            Task.ContinueWith(continuationAction);

            return this;
        }

        public CancelableTask<TResult> ContinueWithOnCurrentThread(Action<Task<TResult>> continuationAction)
        {
            // This needs a SynchronizationContext on the calling thread; without one,
            // FromCurrentSynchronizationContext throws InvalidOperationException.
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.ContinueWith((t) => { continuationAction(t); }, scheduler);

            return this;
        }

        public void Cancel()
        {
            _tokenSource.Cancel();
        }

        public void Wait()
        {
            Task.Wait();
        }

        public void Dispose()
        {
            // The task is cancelled and waited on before Task.Dispose, because disposing a task
            // that hasn't completed throws.
            Cancel();
            try
            {
                Wait();
            }
            catch (AggregateException)
            {
                // A cancelled or faulted task has still completed and can be disposed.
            }

            // The wrapped task is disposed here, but the token source is not.
            Task.Dispose();
        }
    }
}
