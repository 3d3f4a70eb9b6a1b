using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Dalneto.Event;
using Xunit;

namespace GarbeLia.Tests.Controls
{
    // The EPUB engine listens to its library's reflow events this way: handlers added through a
    // WeakEventListenerLinger that the engine holds, raised by the library.
    public class DalnetoWeakEventTests
    {
        [Fact]
        public void RaiseReachesALiveListenerUntilItIsDisposed()
        {
            var reflowCompleted = new WeakEvent();
            var listeners = new WeakEventListenerLinger();
            object seenSender = null;
            int calls = 0;
            listeners.Add(reflowCompleted, (s, e) => { seenSender = s; calls++; });

            GC.Collect();
            GC.WaitForPendingFinalizers();
            reflowCompleted.Raise(this, EventArgs.Empty);
            Assert.Equal(1, calls);
            Assert.Same(this, seenSender);

            listeners.Dispose();
            reflowCompleted.Raise(this, EventArgs.Empty);
            Assert.Equal(1, calls);
            GC.KeepAlive(listeners);
        }

        [Fact]
        public void RaiseDropsTheHandlersOfACollectedListener()
        {
            var reflowUpdated = new WeakEvent();
            var calls = new int[1];
            // Made on another thread so that no stack slot of this one keeps the listener alive.
            var thread = new Thread(() => AddListener(reflowUpdated, calls));
            thread.Start();
            thread.Join();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            reflowUpdated.Raise(this, EventArgs.Empty);

            Assert.Equal(0, calls[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddListener(WeakEvent weakEvent, int[] calls)
        {
            new WeakEventListenerLinger().Add(weakEvent, (s, e) => calls[0]++);
        }
    }
}
