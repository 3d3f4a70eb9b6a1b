/*
 * Lets any thread queue actions that a DispatcherTimer drains on the constructing thread. Each
 * tick posts queued work to the SynchronizationContext captured at construction, or runs it inline
 * when none was captured.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Threading;

namespace GarbeLia.Viewer.Util.Windows
{
    public class AppContextDispatcher
    {
        private const int IntervalMilliseconds = 1000;

        private DispatcherTimer _timer;
        private ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private SynchronizationContext _syncContext;

        public AppContextDispatcher()
        {
            _syncContext = SynchronizationContext.Current; //ここに来る時にはSynchronizationCotextがnon nullであることが期待される
            _timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(IntervalMilliseconds),
            };
            // DispatcherTimer raises Tick on the dispatcher of the thread that created it, so Loop
            // runs on the constructor's thread.
            _timer.Tick += (sender, e) => { Loop(); };
            _timer.Start();
        }

        public void BeginInvoke(Action action)
        {
            _queue.Enqueue(action);
        }

        private void Loop()
        {
            Action action;
            // Only one action is taken per tick, so with ten actions queued the last one starts
            // about ten seconds later.
            if (_queue.TryDequeue(out action))
            {
                //アクションがある場合処理続行
                if (_syncContext != null)
                {
                    //メインスレッドで動かしたい時
                    _syncContext.Post(state => { action.Invoke(); }, null);
                }
                else
                {
                    // With no captured context, the action runs directly on the timer's thread.
                    action.Invoke();
                }
            }
        }
    }
}
