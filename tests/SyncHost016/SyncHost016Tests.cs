/*
 * Drives the sync host through the remote sync object a reader would call, with the host's
 * databases and the library file in a fresh temp folder for each test. One host and its remote
 * object are built by reflection the first time a test instance is constructed and kept in static
 * fields, so every test shares them and any state earlier tests left on them. A test that expects
 * an answer first starts a waiter on one of the object's request methods, then makes the call that
 * should answer it, and waits with a timeout. The last tests call the shelf, account, repository
 * and file-name classes directly on the same temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using GarbeLia.Two.SyncObject;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Xunit;

namespace GarbeLia.Tests.SyncHost016
{
    /// <summary>
    /// 016's sync host: a reader's calls reach IpcSyncHost through the published IpcRemoteSyncObject
    /// in-process (Mono's IPC channel refuses ensureSecurity, so the channel itself is left out);
    /// the library database is a SQLite file under a temp data folder; the store servers are 013's
    /// refusing stand-ins.
    /// </summary>
    public class SyncHost016Tests : IDisposable
    {
        /// <summary>
        /// Serialises the null check and the build below, so the host and client are created once
        /// per run however many test instances are constructed.
        /// </summary>
        private static readonly object hostLock = new object();
        private static IpcSyncHost host;
        private static IpcRemoteSyncObject client;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "h10sh" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overwrites it, so Dispose can put the variable back for
        /// later test classes.
        /// </summary>
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SyncHost016Tests()
        {
            Directory.CreateDirectory(folder);
            // AppSettings keeps the host's databases under the local application data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            lock (hostLock)
            {
                if (host == null)
                {
                    // IpcSyncHost's constructor without StartIpcServer and without the shelf
                    // presets: under Mono the account SID is not available and MachineInfo's
                    // fallback id file has a hidden name, so ReinitializeWithEmptyPresets stops.
                    const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                    // GetUninitializedObject skips the constructor and leaves every field at its
                    // default, so each field the host needs is set by hand before
                    // InitilizeRemoteObject is invoked.
                    host = (IpcSyncHost)FormatterServices.GetUninitializedObject(typeof(IpcSyncHost));
                    typeof(IpcSyncHost).GetField("mPublishedObjects", flags).SetValue(host, new Dictionary<string, MarshalByRefObject>());
                    // sInstance is static, so this host becomes the type's instance for the rest
                    // of the run.
                    typeof(IpcSyncHost).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, host);
                    typeof(IpcSyncHost).GetField("mLogonService", flags).SetValue(host, new LoginServiceWrapper());
                    typeof(IpcSyncHost).GetMethod("InitilizeRemoteObject", flags).Invoke(host, null);
                    // The remote object that InitilizeRemoteObject created is read back from the
                    // private field and kept as the client every test calls.
                    client = (IpcRemoteSyncObject)typeof(IpcSyncHost).GetField("mIpcSyncObject", flags).GetValue(host);
                }
            }
        }

        public void Dispose()
        {
            // Restores the variable even when it was unset, since SetEnvironmentVariable with a
            // null value removes it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
            // Pooled SQLite connections keep database files open; clearing them lets the folder be
            // deleted.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            // A file still locked only leaves the temp folder behind and does not fail the test.
            try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        // A reader waiting on one of the object's requests, registered before the host answers.
        private static Task<T> Wait<T>(Func<int, T> request, int pid)
        {
            // The request blocks on a thread-pool thread; the 300 ms sleep gives it time to
            // register before the caller triggers the host, and the task then completes with the
            // host's answer.
            Task<T> waiter = Task.Run(() => request(pid));
            Thread.Sleep(300);
            return waiter;
        }

        [Fact]
        public void Login_ActivatesTheMembersDatabase_ButWithoutPasswordNoSessionStarts()
        {
            // The member's database does not exist yet, so the Login below is what creates it.
            Assert.True(ShelfInitializer.IsDatabaseMissing("member-a"));

            client.Login("member-a", false);

            Assert.False(ShelfInitializer.IsDatabaseMissing("member-a"));
            Assert.Equal("member-a", host.CurrentMemberId());
            // The active path lies under folder because the constructor pointed XDG_DATA_HOME
            // there.
            Assert.StartsWith(Path.Combine(folder, "GarbeLia", "Database"), AppSettings.GetActiveDbPath());
            Assert.Null(AccountManager.GetInstance().GetSessionToken());
        }

        [Fact]
        public void RegistCloudBook_AfterDatabaseConnect_TellsTheReaderNoBookWasRegistered()
        {
            client.DatabaseConnect(Path.Combine(folder, "library.db"));
            // Each test waits under its own pid, 42 through 47.
            Task<IpcRemoteSyncObject.RegistCloudbookCompletedStatus> waiter = Wait(client.RegistCloudbookCompletRequest, 42);

            client.RegistCloudBook("P1", "S1", (int)CLI_SYNC_CONTENT_TYPE.E_CONTENT);

            Assert.True(waiter.Wait(10000));
            Assert.Equal("P1", waiter.Result.RegisteredProgramId);
            // The program id that was asked for comes back with -1 as the book id, which is how
            // the answer says no book was registered.
            Assert.Equal(-1, waiter.Result.RegisteredBookId);
        }

        [Fact]
        public void SyncRun_ReportsTheSyncServersFailureToTheReader()
        {
            client.DatabaseConnect(Path.Combine(folder, "library.db"));
            // Taken from the host's private field after DatabaseConnect so the end-of-sync event
            // can be raised directly.
            var repository = (GarbeLia.Business.GarbeLiaSyncRepository)typeof(IpcSyncHost).GetField("mBookShelfRepository", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
            Task<IpcRemoteSyncObject.SyncCompleteStatus> waiter = Wait(client.SyncCompletedRequest, 43);

            // What the end-of-sync timer calls once the readers' database updates are over.
            repository.NotifySyncEvent(15);

            Assert.True(waiter.Wait(10000));
            // The completion carries the sync server's failure code instead of a success result.
            Assert.Equal((int)CLI_API_ERRORCODE.SYNC_ERR_HOST_NOT_FOUND, waiter.Result.result);
        }

        [Fact]
        public void SyncReservation_WithoutSignedInAccount_StartsNoSync()
        {
            client.DatabaseConnect(Path.Combine(folder, "library.db"));
            AccountManager.ClearAccount();
            Task<int> waiter = Wait(client.SyncStartRequest, 44);

            client.TriggerSyncReservation();

            // No answer within 1.5 s counts as no sync started; CancelWait is then called with the
            // same pid the waiter used.
            Assert.False(waiter.Wait(1500));
            client.CancelWait(44);
        }

        [Fact]
        public void Logout_RefusedByServer_ReportsTheErrorAndSignsOutLocally()
        {
            client.DatabaseConnect(Path.Combine(folder, "library.db"));
            client.Login("member-b", false);
            // Both waiters start before Logout, so each is registered when the host reports the
            // failure and the account change.
            Task<IpcRemoteSyncObject.SyncErrorInfoStatus> error = Wait(client.SyncErrorInfoRequest, 45);
            Task<int> changed = Wait(client.SyncAccountChangedRequest, 46);

            client.Logout("request-1");

            Assert.True(error.Wait(10000));
            Assert.Equal((int)CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CONNECTION_FAILED, error.Result.ErrorCode);
            Assert.True(changed.Wait(10000));
            // A result of 0 from the account-changed request together with no current member is
            // the local sign-out.
            Assert.Equal(0, changed.Result);
            Assert.Null(host.CurrentMemberId());
        }

        [Fact]
        public void Logout_BeforeAnyDatabaseConnect_StillSignsOutAndTellsTheReader()
        {
            // The host is shared, so a repository left by an earlier test's DatabaseConnect is
            // cleared to reach the never-connected state.
            typeof(IpcSyncHost).GetField("mBookShelfRepository", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(host, null);
            client.Login("member-f", false);
            Task<int> changed = Wait(client.SyncAccountChangedRequest, 47);

            client.Logout("request-2");

            Assert.True(changed.Wait(10000));
            Assert.Equal(0, changed.Result);
            Assert.Null(host.CurrentMemberId());
        }

        [Fact]
        public void AccountRevisions_SetInANewSession_KeepTheRevisionsStoredBefore()
        {
            string file = Path.Combine(folder, "revisions.xml");
            // Each SetRevision goes through its own repository instance on the same file, as
            // separate sessions would.
            new GarbeLia.Two.Business.AccountsRevisionsDataRepository(file).SetRevision("member-r", 2, 7);

            new GarbeLia.Two.Business.AccountsRevisionsDataRepository(file).SetRevision("member-s", 0, 3);

            var reread = new GarbeLia.Two.Business.AccountsRevisionsDataRepository(file);
            // member-r's revision 7 under key 2 survives the later instance's write for member-s.
            Assert.Equal(7, reread.GetRevision("member-r", 2));
            Assert.Equal(3, reread.GetRevision("member-s", 0));
        }

        [Fact]
        public void AccountLogout_ForgetsTheMembersStoredLogin()
        {
            ShelfInitializer.ActivateDatabase("member-e");
            string memberDb = AppSettings.GetActiveDbPath();
            var password = new System.Security.SecureString();
            password.AppendChar('p');
            GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().SetLoginInfo(new AccountManager.AccountInfo { LoginId = "member-e" }, password);

            AccountManager.Logout(true);

            System.Security.SecureString stored;
            // A fresh UserRepository on the member's database finds no stored login after
            // Logout(true).
            Assert.Null(new GarbeLia.Two.Business.UserRepository(memberDb).GetLoginInfo(out stored));
        }

        [Fact]
        public void ShelfInitializer_CopiesTheTemplateOnlyForANewMember_AndSwitchesBackToTheDefault()
        {
            ShelfInitializer.ActivateDatabase("member-c");
            string memberDb = AppSettings.GetActiveDbPath();
            DateTime stamp = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A fixed old write time marks the file: had switching back to member-c copied the
            // template again, the time would change.
            File.SetLastWriteTimeUtc(memberDb, stamp);

            ShelfInitializer.ActivateDatabase("member-d");
            Assert.NotEqual(memberDb, AppSettings.GetActiveDbPath());
            ShelfInitializer.ActivateDatabase("member-c");

            Assert.Equal(memberDb, AppSettings.GetActiveDbPath());
            Assert.Equal(stamp, File.GetLastWriteTimeUtc(memberDb));
            // Applying member-c with true switches the active path to the default database, which
            // exists on disk afterwards.
            ShelfInitializer.ApplyDatabasePath("member-c", true);
            Assert.Equal(AppSettings.GetDefaultDbPath(), AppSettings.GetActiveDbPath());
            Assert.True(File.Exists(AppSettings.GetDefaultDbPath()));
        }

        [Fact]
        public void Repositories_OnOneDatabase_StoreAProgramAndItsDownloadStatus()
        {
            string db = Path.Combine(folder, "repo.db");
            var common = new CommonRepository(db);
            var library = new LibraryRepository(db);
            // The program goes on the default shelf id read through a second repository on the
            // same file.
            int shelfId = library.GetDefaultBookShelfId();
            var program = new ProgramDetailWrapper { programId = "P2", title = "T2", shelfId = shelfId, authorArray = new AuthorWrapper[0] };
            program.itemDetailArray = new[] { new ItemDetailWrapper { fileArray = new[] { new FileInformationWrapper { path = "T2.epub" } } } };

            Assert.True(common.SaveProgramDetail(program));
            int bookId = common.GetBookIdByProductId("P2");

            Assert.True(bookId > 0);
            Assert.Equal("P2", common.GetProgramId(bookId));
            Assert.True(common.UpdateDownloadStatus(bookId, CLI_DOWNLOAD_STATUS.Downloaded));
        }

        [Fact]
        public void FileNameGenerator_TakesTheNextFreeName()
        {
            // The plain name a.epub is taken, so the generator has to return a different name.
            File.WriteAllText(Path.Combine(folder, "a.epub"), string.Empty);

            string name = new FileNameGenerator().GetFileName(folder, "a", ".epub");

            // Only traits of the name are checked: it is free, in folder, and starts with a and
            // ends with .epub, whatever the generator adds between them.
            Assert.False(File.Exists(name));
            Assert.Equal(folder, Path.GetDirectoryName(name));
            Assert.StartsWith("a", Path.GetFileName(name));
            Assert.EndsWith(".epub", name);
        }
    }
}
