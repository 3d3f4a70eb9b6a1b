/*
 * Checks IpcRemoteSyncObject's blocking requests. A request runs on its own task and waits until
 * the host either cancels it by id, which returns null, or answers it, which returns the host's
 * type and result. A client command such as Login raises the matching host event before the call
 * returns.
 */
using System.Threading;
using System.Threading.Tasks;
using GarbeLia.Two.SyncObject;
using Xunit;

namespace GarbeLia.Tests.Remoting
{
    public class SyncObjectTests
    {
        static void WaitUntilWaiting(Task task)
        {
            // The request, on its own thread, registers its wait before blocking; give it the
            // time to get there.
            Thread.Sleep(300);
            Assert.False(task.IsCompleted);
        }

        [Fact]
        public void HostNotifyReleasesTheWaitingClientAndCancelWaitReleasesItEmpty()
        {
            var sync = new IpcRemoteSyncObject();

            // LongRunning gives the blocked request a dedicated thread, so its wait holds no pool
            // thread.
            var waiting = Task.Factory.StartNew(() => sync.SyncShelfRequest(11), TaskCreationOptions.LongRunning);
            WaitUntilWaiting(waiting);
            // CancelWait takes the same id, 11, that the request was made with.
            sync.CancelWait(11);
            Assert.True(waiting.Wait(5000));
            Assert.Null(waiting.Result);

            var completed = Task.Factory.StartNew(() => sync.SyncCompletedRequest(12), TaskCreationOptions.LongRunning);
            WaitUntilWaiting(completed);
            // SyncCompleted takes no id, yet it releases the request waiting under 12 with type 2
            // and result 0.
            sync.SyncCompleted(2, 0);
            Assert.True(completed.Wait(5000));
            Assert.Equal(2, completed.Result.type);
            Assert.Equal(0, completed.Result.result);
        }

        [Fact]
        public void ClientCommandRaisesItsEventOnTheHost()
        {
            var sync = new IpcRemoteSyncObject();
            IpcRemoteSyncObject.LoginEventArgs got = null;
            sync.OnLogin += e => got = e;

            // The handler has run by the time Login returns, so got is set without waiting.
            sync.Login("member-1", true);

            Assert.Equal("member-1", got.MenberId);
            Assert.True(got.Device);
        }
    }
}
