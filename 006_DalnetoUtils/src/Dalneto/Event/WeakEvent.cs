namespace Dalneto.Event
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An event that holds its handlers only weakly, so raising it never keeps a listener alive.
    /// A listener keeps its handlers reachable through a WeakEventListenerLinger for as long as it
    /// lives; once the listener is collected its handlers are dropped.
    /// </summary>
    public class WeakEvent
    {
        private readonly List<WeakReference<EventHandler>> _handlers = new List<WeakReference<EventHandler>>();

        internal void Add(EventHandler handler)
        {
            lock (_handlers)
            {
                _handlers.Add(new WeakReference<EventHandler>(handler));
            }
        }

        internal void Remove(EventHandler handler)
        {
            lock (_handlers)
            {
                EventHandler target;
                _handlers.RemoveAll(w => !w.TryGetTarget(out target) || target == handler);
            }
        }

        /// <summary>
        /// Calls every live handler, outside the lock, and forgets the collected ones.
        /// </summary>
        public void Raise(object sender, EventArgs e)
        {
            var live = new List<EventHandler>();
            lock (_handlers)
            {
                _handlers.RemoveAll(w =>
                {
                    EventHandler target;
                    if (!w.TryGetTarget(out target))
                    {
                        return true;
                    }
                    live.Add(target);
                    return false;
                });
            }
            foreach (var handler in live)
            {
                handler(sender, e);
            }
        }
    }

    /// <summary>
    /// Holds the handlers a listener added to weak events, keeping them alive as long as the
    /// listener holds this object. Dispose removes them from their events.
    /// </summary>
    public sealed class WeakEventListenerLinger : IDisposable
    {
        private readonly List<KeyValuePair<WeakEvent, EventHandler>> _listeners = new List<KeyValuePair<WeakEvent, EventHandler>>();

        public void Add(WeakEvent weakEvent, EventHandler handler)
        {
            weakEvent.Add(handler);
            lock (_listeners)
            {
                _listeners.Add(new KeyValuePair<WeakEvent, EventHandler>(weakEvent, handler));
            }
        }

        public void Dispose()
        {
            lock (_listeners)
            {
                foreach (var listener in _listeners)
                {
                    listener.Key.Remove(listener.Value);
                }
                _listeners.Clear();
            }
        }
    }
}
