using System;
using System.Diagnostics;
using GarbeLia.Viewer.Register.Models;
using Xunit;

namespace GarbeLia.Tests.Remoting
{
    /// <summary>
    /// The registry server object as the viewers' calls reach it. Mono's IPC channel cannot be
    /// registered with ensureSecurity, so the calls are made in-process.
    /// </summary>
    public class ViewerRegisterTests
    {
        [Fact]
        public void ViewersRegisterActivateAndUnregisterTheirBooks()
        {
            var server = new ViewerRegisterRemotingServer();
            int self = Process.GetCurrentProcess().Id;
            int unregistered = 0;
            EventHandler onAll = (s, e) => unregistered++;
            ViewerRegisterRemotingServer.AllViewerUnregistered += onAll;
            try
            {
                server.Register("/books/a.book", self);
                server.Register("/books/b.book", self);
                Assert.True(server.Activate("/books/a.book"));
                Assert.False(server.Activate("/books/never.book"));

                // Another viewer cannot take a's entry away.
                server.Unregister("/books/a.book", self + 1);
                Assert.True(server.Activate("/books/a.book"));
                server.Unregister("/books/a.book", self);
                Assert.False(server.Activate("/books/a.book"));
                Assert.Equal(0, unregistered);

                // An entry whose viewer process is gone is dropped on activation.
                var dead = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false });
                dead.WaitForExit();
                server.Register("/books/c.book", dead.Id);
                Assert.False(server.Activate("/books/c.book"));

                server.Unregister("/books/b.book", self);
                Assert.Equal(1, unregistered);
            }
            finally
            {
                ViewerRegisterRemotingServer.AllViewerUnregistered -= onAll;
            }
        }
    }
}
