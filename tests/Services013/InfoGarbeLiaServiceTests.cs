using System.Collections.Generic;
using System.Threading;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Info.GarbeLia.Sync;
using Xunit;

namespace GarbeLia.Tests.Services013
{
    /// <summary>013's service and sync wrappers as the sync host and the viewers call them; the store's servers can't be reached.</summary>
    public class InfoGarbeLiaServiceTests
    {
        [Fact]
        public void Login_ServerUnreachable_FailsWithNetworkErrorAndNoSession()
        {
            var login = new LoginServiceWrapper();
            Assert.False(login.login("member", "encrypted", false));
            string message = null;
            Assert.Equal(CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CONNECTION_FAILED, login.getLastError(ref message));
            Assert.Equal(string.Empty, message);
            Assert.Null(LoginServiceWrapper.getAssertionId());
            // 016's AccountManager reads -2 as a network failure, not as signed out.
            Assert.Equal(-2, (int)login.checkLogin(true, "encrypted"));
        }

        [Fact]
        public void Sync_ServerUnreachable_ReportsStartThenHostNotFound()
        {
            // As 016's GarbeLiaSyncRepository: callbacks first, then the wrapper; the result comes on the synchronizer's thread.
            var calls = new List<string>();
            var done = new ManualResetEventSlim();
            GarbeLiaSyncWrapper.onSyncStart = type => calls.Add("start");
            GarbeLiaSyncWrapper.onSyncCompleted = (type, result) => { calls.Add("completed " + (CLI_API_ERRORCODE)result); done.Set(); };
            new GarbeLiaSyncWrapper().sync(15);
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "start", "completed " + CLI_API_ERRORCODE.SYNC_ERR_HOST_NOT_FOUND }, calls);
        }
    }
}
