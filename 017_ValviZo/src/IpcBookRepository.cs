/*
 * Client side of a two-process design: obtains a .NET Remoting proxy to a separate server process,
 * forwards login, database, sync and cloud-book requests to it, and holds typed delegate fields,
 * wired to an IBookshelfOperations, for notifications. Most requests go through Connect, which
 * uses a named system mutex to see whether the server is alive. If the server is gone, Connect
 * restarts it through StartHost and RestartServer, then takes a new proxy, re-attaches the
 * bookshelf handlers and re-registers the remote-event tasks. Teardown runs through
 * NotifyDisplayState, which cancels those tasks, optionally drops the proxy and detaches the
 * handlers. The static MUTEX, _serverStarting and _closing are shared by every instance in the
 * process, so a restart or teardown in one instance affects Connect and NotifyDisplayState in all
 * of them. Remoting failures are mostly swallowed, so a failed request simply does nothing.
 */
using GarbeLia.Two.Business;
using GarbeLia.Two.SyncObject;
using GarbeLia.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

// IPC通信を行うリポジトリ
internal sealed partial class IpcBookRepository : IIpcRepository {
    /// <summary>
    /// Remote proxy to the server. It is null until a GetRemoteObject call succeeds, or after
    /// NotifyDisplayState releases it. The constructor, Connect and RestartServer reassign it while
    /// holding MUTEX.
    /// </summary>
    private IpcRemoteSyncObject ipcSyncObj;
    /// <summary>
    /// One delegate field per notification type, eighteen in all. Each is changed only through its
    /// AddHandler and RemoveHandler compare-and-swap loops, so no lock is taken to subscribe or
    /// unsubscribe.
    /// </summary>
    private StatusChangedHandler statusChangedEvent;
    private BookChangesHandler bookChangesEvent;
    private DownloadCountChangedHandler downloadCountChangedEvent;
    private ShelfItemsChangedHandler shelfItemsChangedEvent;
    private ProgressChangedHandler progressChangedEvent;
    private RangeChangedHandler rangeChangedEvent;
    private TextPairChangedHandler textPairChangedEvent;
    private BookItemChangedHandler bookItemChangedEvent;
    private BookListChangedHandler bookListChangedEvent;
    private SyncCompletedHandler syncCompletedEvent;
    private IdChangedHandler idChangedEvent;
    private FileListChangedHandler fileListChangedEvent;
    private IdsChangedHandler idsChangedEvent;
    private NamedValueChangedHandler namedValueChangedEvent;
    private IdNameChangedHandler idNameChangedEvent;
    private BookshelfChangedHandler bookshelfChangedEvent;
    private IdListChangedHandler idListChangedEvent;
    /// <summary>
    /// Besides any server-side use, LoginCore and NotifyDisplayState invoke this field directly
    /// with error code -100 and a resource message.
    /// </summary>
    private ErrorOccurredHandler errorOccurredEvent;
    /// <summary>
    /// Set true at the end of SyncObjEventSetting's wait and false by NotifyDisplayState. While it
    /// is true, Connect returns at once without checking the server or the proxy.
    /// </summary>
    private bool isConnected;
    /// <summary>
    /// Target of every handler attached by SubscribeSyncSource and removed by DetachSyncSource.
    /// When null, SyncObjEventSetting returns before registering remote events, so isConnected
    /// stays false.
    /// </summary>
    private IBookshelfOperations bookshelfOperations;
    /// <summary>
    /// Single token source shared by every task started in RegistEvent. It is created lazily there,
    /// and NotifyDisplayState cancels it and sets it to null so the next registration round gets a
    /// fresh source.
    /// </summary>
    protected CancellationTokenSource cancelSource;
    /// <summary>
    /// Set true whenever LoginCore starts and cleared only by NotifyMessage. While true,
    /// NotifyDisplayState with isRunning false reports a login failure, and SyncObjEventSetting
    /// does not wait for an in-progress teardown.
    /// </summary>
    private bool _loginMustFailedFlag;
    /// <summary>
    /// Passed unchanged to the server's DatabaseConnect on every ConnectDatabaseCore call.
    /// </summary>
    private string databaseName = string.Empty;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="databaseName"></param>
    /// <param name="bookshelfOperations"></param>
    public IpcBookRepository(string databaseName, IBookshelfOperations bookshelfOperations) {
        // A RemotingException here is tolerated. The instance is then built with ipcSyncObj still
        // null, and the first Connect takes the proxy later. In that case no handlers are attached
        // yet.
        try {
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "コンストラクタ");
            this.databaseName = databaseName;
            this.bookshelfOperations = bookshelfOperations;
            // Uses the same static lock as Connect and RestartServer, so this instance's proxy
            // acquisition and event registration cannot overlap a restart or reconnection in
            // another instance. SyncObjEventSetting's Monitor.Wait also requires this lock to be
            // held.
            lock (MUTEX) {
                ipcSyncObj = IpcClientConnection.GetRemoteObject(ResourceStrings.GetString(1043349790), typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;

                // The bookshelf delegates are attached before SyncObjEventSetting starts the
                // remote-event tasks, so they are already in place when those tasks run.
                SubscribeSyncSource(bookshelfOperations);
                //イベント設定
                SyncObjEventSetting();
            }
        } catch (System.Runtime.Remoting.RemotingException) {
            // Reached when the server process is not running yet.
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "サーバ実行前。接続に失敗した場合はここの通過で問題ないです。");
        }
    }

    // 起動中のサーバプロセス
    static readonly Process _serverProcess = new Process();

    /// <summary>
    /// Static lock shared by every instance. It guards proxy acquisition, server restart,
    /// server-existence checks and remote-event registration, and it is the monitor that
    /// SyncObjEventSetting waits on.
    /// </summary>
    static object MUTEX = new object();

    /// <summary>
    /// True only for the duration of a RestartServer call. It is set before MUTEX is taken, so
    /// threads that find no proxy in Connect throw instead of queueing behind the restart, and
    /// NotifyDisplayState skips its teardown.
    /// </summary>
    static bool _serverStarting = false;//サーバ起動中を表すフラグ

    static object _connectSyncObject = new object();

    /// <summary>
    /// Serialises the cancel-and-null of cancelSource in NotifyDisplayState.
    /// </summary>
    static object _cancelSyncObject = new object();

    /// <summary>
    /// Marks a teardown in progress. Concurrent NotifyDisplayState calls return at once, and
    /// SyncObjEventSetting waits until it clears.
    /// </summary>
    static bool _closing = false;

    /// <summary>
    /// 開いたプロセスを待機させる
    /// </summary>
    public static void StartHost() {
        // The server executable is looked for in the same folder as the running client executable.
        _serverProcess.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), AppConstants.GetServerExeName());
        _serverProcess.Start();
        // Blocks until the new process's message loop goes idle. Process.WaitForInputIdle needs
        // the target to have a GUI message loop.
        _serverProcess.WaitForInputIdle();
    }

    /// <summary>
    /// Each public Subscribe/Unsubscribe overload picks its AddHandler/RemoveHandler twin by
    /// delegate type. There is one pair for each of the eighteen fields.
    /// </summary>
    public void Subscribe(StatusChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(StatusChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Lock-free add. It snapshots the field, builds the combined delegate, and CompareExchange
    /// installs it only if the field still equals the snapshot. If another thread changed the field
    /// in between, the loop retries with the new value. Example: threads adding A and B to a null
    /// field. The first installs A; the second's exchange returns A, not null, so it retries and
    /// installs A+B.
    /// </summary>
    private void AddHandler(StatusChangedHandler handler) {
        StatusChangedHandler executed, entry;
        executed = this.statusChangedEvent;
        do {
            entry = executed;
            // Delegate.Combine with a null entry returns the handler itself. Combining a handler
            // already present appends a second copy, which is then invoked twice.
            StatusChangedHandler value = (StatusChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.statusChangedEvent, value, entry);
        } while (executed != entry);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddHandler, but Delegate.Remove drops the last occurrence of
    /// the handler. Removing the only handler yields null, and removing one that is absent leaves
    /// the field unchanged.
    /// </summary>
    private void RemoveHandler(StatusChangedHandler handler) {
        StatusChangedHandler executed, entry;
        executed = this.statusChangedEvent;
        do {
            entry = executed;
            // Delegate.Remove matches on target and method, not on the delegate instance. This is
            // why DetachSyncSource can remove handlers using freshly constructed delegates.
            StatusChangedHandler value = (StatusChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.statusChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(BookChangesHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(BookChangesHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for bookChangesEvent. SubscribeSyncSource attaches an UpdateBookshelf
    /// overload here.
    /// </summary>
    private void AddHandler(BookChangesHandler handler) {
        BookChangesHandler executed, entry;
        executed = this.bookChangesEvent;
        do {
            entry = executed;
            BookChangesHandler value = (BookChangesHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookChangesEvent, value, entry);
        } while (executed != entry);
    }

    /// <summary>
    /// Compare-and-swap removal from bookChangesEvent.
    /// </summary>
    private void RemoveHandler(BookChangesHandler handler) {
        BookChangesHandler executed, entry;
        executed = this.bookChangesEvent;
        do {
            entry = executed;
            BookChangesHandler value = (BookChangesHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookChangesEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(DownloadCountChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(DownloadCountChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for downloadCountChangedEvent. SubscribeSyncSource attaches
    /// MoveBookshelfItem here, not UpdateBookshelf.
    /// </summary>
    private void AddHandler(DownloadCountChangedHandler handler) {
        DownloadCountChangedHandler executed, entry;
        executed = this.downloadCountChangedEvent;
        do {
            entry = executed;
            DownloadCountChangedHandler value = (DownloadCountChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.downloadCountChangedEvent, value, entry);
        } while (executed != entry);
    }

    /// <summary>
    /// Compare-and-swap removal from downloadCountChangedEvent.
    /// </summary>
    private void RemoveHandler(DownloadCountChangedHandler handler) {
        DownloadCountChangedHandler executed, entry;
        executed = this.downloadCountChangedEvent;
        do {
            entry = executed;
            DownloadCountChangedHandler value = (DownloadCountChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.downloadCountChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(ShelfItemsChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(ShelfItemsChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for shelfItemsChangedEvent, which receives UpdateBookshelf from
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(ShelfItemsChangedHandler handler) {
        ShelfItemsChangedHandler executed, entry;
        executed = this.shelfItemsChangedEvent;
        do {
            entry = executed;
            ShelfItemsChangedHandler value = (ShelfItemsChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.shelfItemsChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(ShelfItemsChangedHandler handler) {
        ShelfItemsChangedHandler executed, entry;
        executed = this.shelfItemsChangedEvent;
        do {
            entry = executed;
            ShelfItemsChangedHandler value = (ShelfItemsChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.shelfItemsChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(ProgressChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(ProgressChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for progressChangedEvent. SubscribeSyncSource attaches ReportProgress
    /// here.
    /// </summary>
    private void AddHandler(ProgressChangedHandler handler) {
        ProgressChangedHandler executed, entry;
        executed = this.progressChangedEvent;
        do {
            entry = executed;
            ProgressChangedHandler value = (ProgressChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.progressChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(ProgressChangedHandler handler) {
        ProgressChangedHandler executed, entry;
        executed = this.progressChangedEvent;
        do {
            entry = executed;
            ProgressChangedHandler value = (ProgressChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.progressChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(RangeChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(RangeChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for rangeChangedEvent, bound to UpdateBookshelf by SubscribeSyncSource.
    /// </summary>
    private void AddHandler(RangeChangedHandler handler) {
        RangeChangedHandler executed, entry;
        executed = this.rangeChangedEvent;
        do {
            entry = executed;
            RangeChangedHandler value = (RangeChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.rangeChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(RangeChangedHandler handler) {
        RangeChangedHandler executed, entry;
        executed = this.rangeChangedEvent;
        do {
            entry = executed;
            RangeChangedHandler value = (RangeChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.rangeChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(TextPairChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(TextPairChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for textPairChangedEvent. SubscribeSyncSource attaches nothing here, so
    /// in this class it is filled only through the public Subscribe overload.
    /// </summary>
    private void AddHandler(TextPairChangedHandler handler) {
        TextPairChangedHandler executed, entry;
        executed = this.textPairChangedEvent;
        do {
            entry = executed;
            TextPairChangedHandler value = (TextPairChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.textPairChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(TextPairChangedHandler handler) {
        TextPairChangedHandler executed, entry;
        executed = this.textPairChangedEvent;
        do {
            entry = executed;
            TextPairChangedHandler value = (TextPairChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.textPairChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(BookItemChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(BookItemChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for bookItemChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(BookItemChangedHandler handler) {
        BookItemChangedHandler executed, entry;
        executed = this.bookItemChangedEvent;
        do {
            entry = executed;
            BookItemChangedHandler value = (BookItemChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookItemChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(BookItemChangedHandler handler) {
        BookItemChangedHandler executed, entry;
        executed = this.bookItemChangedEvent;
        do {
            entry = executed;
            BookItemChangedHandler value = (BookItemChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookItemChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(BookListChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(BookListChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for bookListChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(BookListChangedHandler handler) {
        BookListChangedHandler executed, entry;
        executed = this.bookListChangedEvent;
        do {
            entry = executed;
            BookListChangedHandler value = (BookListChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookListChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(BookListChangedHandler handler) {
        BookListChangedHandler executed, entry;
        executed = this.bookListChangedEvent;
        do {
            entry = executed;
            BookListChangedHandler value = (BookListChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookListChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(SyncCompletedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(SyncCompletedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for syncCompletedEvent. Like textPairChangedEvent, it is not attached
    /// by SubscribeSyncSource.
    /// </summary>
    private void AddHandler(SyncCompletedHandler handler) {
        SyncCompletedHandler executed, entry;
        executed = this.syncCompletedEvent;
        do {
            entry = executed;
            SyncCompletedHandler value = (SyncCompletedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.syncCompletedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(SyncCompletedHandler handler) {
        SyncCompletedHandler executed, entry;
        executed = this.syncCompletedEvent;
        do {
            entry = executed;
            SyncCompletedHandler value = (SyncCompletedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.syncCompletedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(IdChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(IdChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for idChangedEvent. SubscribeSyncSource attaches RemoveBookshelfItem
    /// here.
    /// </summary>
    private void AddHandler(IdChangedHandler handler) {
        IdChangedHandler executed, entry;
        executed = this.idChangedEvent;
        do {
            entry = executed;
            IdChangedHandler value = (IdChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(IdChangedHandler handler) {
        IdChangedHandler executed, entry;
        executed = this.idChangedEvent;
        do {
            entry = executed;
            IdChangedHandler value = (IdChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(FileListChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(FileListChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for fileListChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(FileListChangedHandler handler) {
        FileListChangedHandler executed, entry;
        executed = this.fileListChangedEvent;
        do {
            entry = executed;
            FileListChangedHandler value = (FileListChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.fileListChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(FileListChangedHandler handler) {
        FileListChangedHandler executed, entry;
        executed = this.fileListChangedEvent;
        do {
            entry = executed;
            FileListChangedHandler value = (FileListChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.fileListChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(IdsChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(IdsChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for idsChangedEvent, bound to UpdateBookshelf by SubscribeSyncSource.
    /// </summary>
    private void AddHandler(IdsChangedHandler handler) {
        IdsChangedHandler executed, entry;
        executed = this.idsChangedEvent;
        do {
            entry = executed;
            IdsChangedHandler value = (IdsChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idsChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(IdsChangedHandler handler) {
        IdsChangedHandler executed, entry;
        executed = this.idsChangedEvent;
        do {
            entry = executed;
            IdsChangedHandler value = (IdsChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idsChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(NamedValueChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(NamedValueChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for namedValueChangedEvent. SubscribeSyncSource attaches
    /// MoveBookshelfItem here.
    /// </summary>
    private void AddHandler(NamedValueChangedHandler handler) {
        NamedValueChangedHandler executed, entry;
        executed = this.namedValueChangedEvent;
        do {
            entry = executed;
            NamedValueChangedHandler value = (NamedValueChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.namedValueChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(NamedValueChangedHandler handler) {
        NamedValueChangedHandler executed, entry;
        executed = this.namedValueChangedEvent;
        do {
            entry = executed;
            NamedValueChangedHandler value = (NamedValueChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.namedValueChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(IdNameChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(IdNameChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for idNameChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(IdNameChangedHandler handler) {
        IdNameChangedHandler executed, entry;
        executed = this.idNameChangedEvent;
        do {
            entry = executed;
            IdNameChangedHandler value = (IdNameChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idNameChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(IdNameChangedHandler handler) {
        IdNameChangedHandler executed, entry;
        executed = this.idNameChangedEvent;
        do {
            entry = executed;
            IdNameChangedHandler value = (IdNameChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idNameChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(BookshelfChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(BookshelfChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for bookshelfChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(BookshelfChangedHandler handler) {
        BookshelfChangedHandler executed, entry;
        executed = this.bookshelfChangedEvent;
        do {
            entry = executed;
            BookshelfChangedHandler value = (BookshelfChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookshelfChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(BookshelfChangedHandler handler) {
        BookshelfChangedHandler executed, entry;
        executed = this.bookshelfChangedEvent;
        do {
            entry = executed;
            BookshelfChangedHandler value = (BookshelfChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.bookshelfChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(IdListChangedHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(IdListChangedHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for idListChangedEvent, bound to UpdateBookshelf by
    /// SubscribeSyncSource.
    /// </summary>
    private void AddHandler(IdListChangedHandler handler) {
        IdListChangedHandler executed, entry;
        executed = this.idListChangedEvent;
        do {
            entry = executed;
            IdListChangedHandler value = (IdListChangedHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idListChangedEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(IdListChangedHandler handler) {
        IdListChangedHandler executed, entry;
        executed = this.idListChangedEvent;
        do {
            entry = executed;
            IdListChangedHandler value = (IdListChangedHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.idListChangedEvent, value, entry);
        } while (executed != entry);
    }

    public void Subscribe(ErrorOccurredHandler handler) {
        AddHandler(handler);
    }

    public void Unsubscribe(ErrorOccurredHandler handler) {
        RemoveHandler(handler);
    }

    /// <summary>
    /// Compare-and-swap add for errorOccurredEvent. LoginCore and NotifyDisplayState invoke this
    /// field directly.
    /// </summary>
    private void AddHandler(ErrorOccurredHandler handler) {
        ErrorOccurredHandler executed, entry;
        executed = this.errorOccurredEvent;
        do {
            entry = executed;
            ErrorOccurredHandler value = (ErrorOccurredHandler)Delegate.Combine(entry, handler);
            executed = Interlocked.CompareExchange(ref this.errorOccurredEvent, value, entry);
        } while (executed != entry);
    }

    private void RemoveHandler(ErrorOccurredHandler handler) {
        ErrorOccurredHandler executed, entry;
        executed = this.errorOccurredEvent;
        do {
            entry = executed;
            ErrorOccurredHandler value = (ErrorOccurredHandler)Delegate.Remove(entry, handler);
            executed = Interlocked.CompareExchange(ref this.errorOccurredEvent, value, entry);
        } while (executed != entry);
    }

    /// <summary>
    /// Attaches sixteen handlers, one per delegate type except TextPairChangedHandler and
    /// SyncCompletedHandler. Overload resolution picks the UpdateBookshelf, MoveBookshelfItem or
    /// other method whose parameters match each delegate. A null argument does nothing. Each call
    /// adds another copy of every handler, and one DetachSyncSource removes one copy of each.
    /// </summary>
    public void SubscribeSyncSource(IBookshelfOperations operations) {
        if (operations == null) {
            return;
        }
        Subscribe(new StatusChangedHandler(operations.UpdateBookshelf));
        Subscribe(new BookChangesHandler(operations.UpdateBookshelf));
        Subscribe(new DownloadCountChangedHandler(operations.MoveBookshelfItem));
        Subscribe(new ShelfItemsChangedHandler(operations.UpdateBookshelf));
        Subscribe(new ProgressChangedHandler(operations.ReportProgress));
        Subscribe(new RangeChangedHandler(operations.UpdateBookshelf));
        Subscribe(new IdChangedHandler(operations.RemoveBookshelfItem));
        Subscribe(new ErrorOccurredHandler(operations.UpdateBookshelf));
        Subscribe(new FileListChangedHandler(operations.UpdateBookshelf));
        Subscribe(new NamedValueChangedHandler(operations.MoveBookshelfItem));
        Subscribe(new IdsChangedHandler(operations.UpdateBookshelf));
        Subscribe(new IdNameChangedHandler(operations.UpdateBookshelf));
        Subscribe(new BookItemChangedHandler(operations.UpdateBookshelf));
        Subscribe(new BookListChangedHandler(operations.UpdateBookshelf));
        Subscribe(new BookshelfChangedHandler(operations.UpdateBookshelf));
        Subscribe(new IdListChangedHandler(operations.UpdateBookshelf));
    }

    /// <summary>
    /// Mirrors SubscribeSyncSource line for line, but uses the stored bookshelfOperations field
    /// rather than a parameter. Handlers attached from a different operations object are therefore
    /// not removed.
    /// </summary>
    public void DetachSyncSource() {
        if (bookshelfOperations == null) {
            return;
        }
        Unsubscribe(new StatusChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new BookChangesHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new DownloadCountChangedHandler(bookshelfOperations.MoveBookshelfItem));
        Unsubscribe(new ShelfItemsChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new ProgressChangedHandler(bookshelfOperations.ReportProgress));
        Unsubscribe(new RangeChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new IdChangedHandler(bookshelfOperations.RemoveBookshelfItem));
        Unsubscribe(new ErrorOccurredHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new FileListChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new NamedValueChangedHandler(bookshelfOperations.MoveBookshelfItem));
        Unsubscribe(new IdsChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new IdNameChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new BookItemChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new BookListChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new BookshelfChangedHandler(bookshelfOperations.UpdateBookshelf));
        Unsubscribe(new IdListChangedHandler(bookshelfOperations.UpdateBookshelf));
    }

    /// <summary>
    /// サーバ再起動用の関数
    /// </summary>
    private void RestartServer() {
        // Sets _serverStarting before taking MUTEX, so other threads see the restart even while
        // they wait for the lock.
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "RestartServer in" + ipcSyncObj);
        _serverStarting = true;
        lock (MUTEX) {
            try {
                // A failed release is ignored so the restart still proceeds.
                IpcClientConnection.ReleaseChannel();
            } catch (System.Runtime.Remoting.RemotingException) {
            }
            StartHost();
            const int TIMEOUT_MILISEC = 30000;
            const int RETRY_SLEEP = 200;
            // Polls every 200 ms until the server's named mutex exists, for at most 150 tries (150
            // × 200 = 30000 ms). If the mutex never appears, the loop simply ends and proxy
            // acquisition below decides the outcome.
            for (int i = 0; i * RETRY_SLEEP < TIMEOUT_MILISEC; i++) {
                Thread.Sleep(RETRY_SLEEP);
                if (IsExistServerProcessInternal()) {
                    break;
                }
            }
            ipcSyncObj = IpcClientConnection.GetRemoteObject(ResourceStrings.GetString(1043349790), typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;
            // On failure, the flag is cleared and the method returns with ipcSyncObj null. Connect
            // turns that into a RemotingException.
            if (ipcSyncObj == null) {
                Dalneto.Utils.Diagnostics.Trace.Error(0, "サーバと接続できず。");
                _serverStarting = false;
                return;
            }
            SubscribeSyncSource(bookshelfOperations);
            SyncObjEventSetting();
            // 直前のトークンがあれば、それを使って凍結解除する
            Thread.Sleep(RETRY_SLEEP);
            if (SessionHost.GetInstance().IsHolding()) {
                // isCheck is false, so LoginCore and ConnectDatabaseCore use the proxy just
                // obtained instead of calling Connect again. The refresh token goes in the userId
                // position, with isOnline false.
                LoginCore(SessionHost.GetInstance().RefreshToken(), false, false);
            }
        }
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "RestartServer out" + ipcSyncObj);
        // Cleared only after MUTEX is released, so Connect callers keep throwing until the whole
        // restart, including the re-login, is done.
        _serverStarting = false;
    }

    /// <summary>
    /// サーバ接続処理
    /// </summary>
    private void Connect() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "Connect");
        // Once connected, no server or proxy check is made. A dead server is noticed only after
        // NotifyDisplayState has cleared isConnected.
        if (isConnected) {
            return;
        }
        // Server-dead branch. If ipcSyncObj still holds a proxy from before, the loop body never
        // runs and Connect returns with that proxy.
        if (!IsExistServerProcess()) {
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "IsExistServerProcess 終了してる時 ②");
            // When the server process has gone, this restarts it; a restart that gets no proxy is
            // reported to the caller as a RemotingException.
            while (ipcSyncObj == null) {
                RestartServer();
                if (ipcSyncObj == null) {
                    throw new System.Runtime.Remoting.RemotingException("サーバと接続できず。");
                }
                // After a successful restart, ipcSyncObj is non-null, so the loop ends after this
                // pause.
                Thread.Sleep(200);
            }
            return;
        }
        // Server alive but no proxy and no restart running. The proxy is taken directly, without
        // restarting, then handlers, event tasks and any held session are restored as in
        // RestartServer.
        if (ipcSyncObj == null && !_serverStarting) {
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "IsExistServerProcess ②記録対応前はこちらで止まっていた。");
            lock (MUTEX) {
                const int RETRY_SLEEP = 200;
                ipcSyncObj = IpcClientConnection.GetRemoteObject(ResourceStrings.GetString(1043349790), typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;
                if (ipcSyncObj == null) {
                    Dalneto.Utils.Diagnostics.Trace.Error(0, "サーバとの接続に失敗");//呼び出し元のRemotingException処理に委ねる
                    throw new System.Runtime.Remoting.RemotingException("サーバとの接続に失敗");
                }
                SubscribeSyncSource(bookshelfOperations);
                SyncObjEventSetting();
                // Same 200 ms pause as RestartServer before re-logging in with the refresh token.
                Thread.Sleep(RETRY_SLEEP);
                if (SessionHost.GetInstance().IsHolding()) {
                    LoginCore(SessionHost.GetInstance().RefreshToken(), false, false);
                }
            }
        } else if (ipcSyncObj == null) {
            // Another thread is restarting the server and has no proxy yet.
            throw new System.Runtime.Remoting.RemotingException("サーバとの接続に失敗");
        }
    }

    /// <summary>
    /// Takes MUTEX so the check does not run in the middle of a restart. RestartServer, which
    /// already holds MUTEX, calls the internal form directly.
    /// </summary>
    private bool IsExistServerProcess() {
        lock (MUTEX) {
            return IsExistServerProcessInternal();
        }
    }

    private bool IsExistServerProcessInternal() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "IsExistServerProcess");
        bool ret = false;
        try {
            // The server's liveness is inferred only from whether its named system mutex exists.
            // The handle is closed at once because only its existence matters.
            Mutex mutex = Mutex.OpenExisting(AppConstants.GetServerMutexName());

            ret = true;
            mutex.Close();
        } catch (WaitHandleCannotBeOpenedException) {
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "Mutexがみつからない(サーバプロセスが終了しているとき)");
            //サーバプロセスが終了しているとき
        } catch (UnauthorizedAccessException ex) {
            Dalneto.Utils.Diagnostics.Trace.Debug(0, "アプリケーションによって、既存の Mutex オブジェクトを開くことはできませんでした。   " + ex.Message);
        }
        return ret;
    }

    /// <summary>
    /// Stores the user id in SessionHost before logging in, with Connect enabled through isCheck
    /// true.
    /// </summary>
    public void NotifyStatus(string userId, bool isOnline) {
        SessionHost.GetInstance().SetUserId(userId);
        LoginCore(userId, isOnline, true);
    }

    /// <summary>
    /// With isCheck false, the caller must already have a live proxy, as RestartServer and Connect
    /// do. A RemotingException is swallowed, and an ArgumentNullException is turned into error
    /// -100. In both cases, and on success, ConnectDatabaseCore runs next with the same isCheck.
    /// </summary>
    public void LoginCore(string userId, bool isOnline, bool isCheck) {
        _loginMustFailedFlag = true;
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "Login()");
        try {
            if (isCheck)
                Connect();
            ipcSyncObj.Login(userId, isOnline);
        } catch (System.Runtime.Remoting.RemotingException) {
        } catch (ArgumentNullException) {
            errorOccurredEvent.Invoke(-100, Resources.InternalErrorPleaseRetryLogin);
        }
        ConnectDatabaseCore(isCheck);
    }

    public void ConnectDatabase() {
        ConnectDatabaseCore(true);
    }

    /// <summary>
    /// Also called from LoginCore. A RemotingException during Connect or DatabaseConnect leaves the
    /// database unconnected without any notice.
    /// </summary>
    public void ConnectDatabaseCore(bool isCheck) {
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            "DatabaseConnect()");
        try {
            if (isCheck)
                Connect();
            ipcSyncObj.DatabaseConnect(databaseName);
        } catch (System.Runtime.Remoting.RemotingException) {
            // アプリケーション閉じるとき呼ばれる
        }
    }


    /// <summary>
    /// Connects, then calls BeginDBUpdate on the server.
    /// </summary>
    public void ReloadSettings() {
        try {
            Connect();
            ipcSyncObj.BeginDBUpdate();
        } catch (System.Runtime.Remoting.RemotingException) {
            // アプリケーション閉じるとき呼ばれる
        }
    }
    /// <summary>
    /// Connects, then calls EndDBUpdate on the server.
    /// </summary>
    public void StartSync() {
        try {
            Connect();
            ipcSyncObj.EndDBUpdate();
        } catch (System.Runtime.Remoting.RemotingException) {
            // アプリケーション閉じるとき呼ばれる
        }
    }

    public void NotifyMessage(string userId) {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "Logout");
        try {
            // Cleared before connecting, so a teardown after this point no longer reports a failed
            // login, even if the Logout call itself fails.
            _loginMustFailedFlag = false;
            Connect();
            ipcSyncObj.Logout(userId);
        } catch (System.Runtime.Remoting.RemotingException) {
            // アプリケーション閉じるとき呼ばれる
        }
    }

    public void NotifyRefresh() {
        // Runs ForceSyncStart on a thread-pool task, so the caller does not block on Connect or a
        // possible 30-second server restart.
        Task.Factory.StartNew(ForceSyncStart, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// Connects and asks the server to cancel its sync.
    /// </summary>
    public void ClearCache() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "Logout");
        try {
            Connect();
            ipcSyncObj.SyncCancel();
        } catch (System.Runtime.Remoting.RemotingException) {
            // アプリケーション閉じるとき呼ばれる
        }
    }

    public void ShutdownHost() {
        // Does nothing unless SessionHost reports a held session. Otherwise TriggerSyncReservation
        // runs on a thread-pool task.
        if (!SessionHost.GetInstance().IsHolding()) return;
        Task.Factory.StartNew(TriggerSyncReservation, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    public void Disconnect() {
        // releaseSyncObject is false, so the proxy survives teardown and CancelWait can still
        // reach the server with this client's process id. isRunning false means a login still
        // pending raises error -100.
        NotifyDisplayState(false, false);
        int pid = Process.GetCurrentProcess().Id;
        ipcSyncObj?.CancelWait(pid);
    }

    /// <summary>
    /// イベント設定
    /// </summary>
    private void SyncObjEventSetting() {
        // The HostProcessState carries this instance and the client process id into the
        // RegisterRemoteEvent methods below.
        const string THIS_CLASS_NAME = "IpcRepository";
        HostProcessState state = new HostProcessState();
        state.owner = this;
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            THIS_CLASS_NAME + "#SyncObjEventSetting() in");
        if (bookshelfOperations == null) {
            return;
        }
        // Waits while another teardown is in progress, unless a login is pending. Monitor.Wait
        // releases MUTEX during each 200 ms wait, which lets NotifyDisplayState take the lock and
        // clear _closing. Every caller shown here holds MUTEX, as Monitor.Wait requires.
        while (_closing && !_loginMustFailedFlag) {
            Monitor.Wait(MUTEX, 200);
        }
        // Set before the tasks start. A NotifyDisplayState running concurrently therefore finds
        // the instance connected and can cancel them.
        isConnected = true;
        state.processId = Process.GetCurrentProcess().Id;
        lock (MUTEX) {
            // Sixteen registration methods, each started by RegistEvent as its own long-running
            // task sharing the current cancellation token.
            RegistEvent(state.RegisterRemoteEvent1);
            RegistEvent(state.RegisterRemoteEvent2);
            RegistEvent(state.RegisterRemoteEvent3);
            RegistEvent(state.RegisterRemoteEvent4);
            RegistEvent(state.RegisterRemoteEvent5);
            RegistEvent(state.RegisterRemoteEvent6);
            RegistEvent(state.RegisterRemoteEvent7);
            RegistEvent(state.RegisterRemoteEvent8);
            RegistEvent(state.RegisterRemoteEvent9);
            RegistEvent(state.RegisterRemoteEvent10);
            RegistEvent(state.RegisterRemoteEvent11);
            RegistEvent(state.RegisterRemoteEvent12);
            RegistEvent(state.RegisterRemoteEvent13);
            RegistEvent(state.RegisterRemoteEvent14);
            RegistEvent(state.RegisterRemoteEvent15);
            RegistEvent(state.RegisterRemoteEvent16);
        }
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            THIS_CLASS_NAME + "#SyncObjEventSetting() out");
    }

    /// <summary>
    /// コールバック対処
    /// </summary>
    /// <param name="callback"></param>
    private void RegistEvent(Action callback) {
        // Wraps the callback with this instance and the shared token, then starts it with
        // LongRunning, which asks the default scheduler for a dedicated thread. If the token is
        // already cancelled before the task starts, StartNew marks the task cancelled and the
        // callback does not run.
        BackgroundTaskState state = new BackgroundTaskState();
        state.owner = this;
        state.action = callback;
        // Lazily replaces the source that NotifyDisplayState nulled, so a later registration round
        // runs under a new, uncancelled token.
        if (cancelSource == null) {
            cancelSource = new CancellationTokenSource();
        }
        state.token = cancelSource.Token;
        Task.Factory.StartNew(state.Run, state.token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    /// <summary>
    /// 接続を閉じる
    /// </summary>
    public void NotifyDisplayState(bool isRunning = false, bool releaseSyncObject = true) {
        // Skips teardown if one is already running, if a restart is in progress, or if
        // SyncObjEventSetting never completed. _closing is raised before any lock, so concurrent
        // calls see it at once.
        if (_closing || _serverStarting || !isConnected) {
            return;
        }
        _closing = true;
        lock (_cancelSyncObject) {
            if (cancelSource != null) {
                // Cancelling stops tasks not yet started. Running tasks see the cancellation only
                // if their callbacks observe the token.
                cancelSource.Cancel();
                cancelSource = null;
            }
        }
        lock (MUTEX) {
            // Re-checked under MUTEX because another thread may have cleared it between the first
            // check and taking the lock.
            if (isConnected) {
                if (releaseSyncObject)
                    ipcSyncObj = null;//通信用オブジェクトをリリース（サーバとの通信を行うと、状態を再構築できる）
                // Reports a login failure only when the client is not still running, a LoginCore
                // call has not been followed by NotifyMessage, and someone is subscribed.
                if (isRunning == false && _loginMustFailedFlag && errorOccurredEvent != null) {
                    Dalneto.Utils.Diagnostics.Trace.Info(0,
                        "★★CLientプロセスがログイン中に終了した為、InvokeLoginFailedAction内包');");
                    errorOccurredEvent.Invoke(-100, Resources.InternalErrorPleaseRetryLogin);
                }
                // Handlers are detached before isConnected drops, so the next SyncObjEventSetting
                // starts from a clean handler list. _closing is cleared while MUTEX is still held,
                // which releases any SyncObjEventSetting waiting on it.
                DetachSyncSource();
                isConnected = false;
            }
            _closing = false;
        }
    }

    /// <summary>
    /// ClientプロセスからServerプロセスに対して、つぎに見る本を登録する。
    /// </summary>
    /// <param name="applicationKey"></param>
    /// <param name="blowserText"></param>
    /// <param name="brandId"></param>
    public void NotifyBookUpdated(string applicationKey, string blowserText, int brandId) {
        // Registers one cloud book. It then starts TriggerSyncReservation through ShutdownHost
        // (only when a session is held) and schedules a delayed ReThrowDownloadRequest. A
        // RemotingException at any step skips the remaining steps silently.
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            "★カバー配信 : RegistCloudBook（申請キー）" + applicationKey + "　（ブラウザテキスト）" + blowserText);
        try {
            Connect();
            ipcSyncObj.RegistCloudBook(applicationKey, blowserText, brandId);
            ShutdownHost();
            DownloadRequestTask();
        } catch (System.Runtime.Remoting.RemotingException) {
        }
    }

    /// <summary>
    /// Batch form of NotifyBookUpdated. It sends all registrations in one call and schedules the
    /// delayed re-throw, but does not call ShutdownHost.
    /// </summary>
    public void NotifyCloudBooksRegistered(List<IpcRemoteSyncObject.RegistCloudBookEventArgs> registCloudBookEventArgsList) {
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            "★カバー配信複数登録");
        try {
            Connect();
            ipcSyncObj.RegistCloudBookMulti(registCloudBookEventArgsList);
            DownloadRequestTask();
        } catch (System.Runtime.Remoting.RemotingException) {
        }
    }

    /// <summary>
    /// Connects and asks the server to re-send its pending download request. Called directly or
    /// after WaitTimer's delay.
    /// </summary>
    public void ReThrowDownloadRequest() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0,
            "★カバー配信再スロー");
        try {
            Connect();
            ipcSyncObj.ReThrowDownloadRequest();
        } catch (System.Runtime.Remoting.RemotingException) {
        }
    }

    private void DownloadRequestTask() {
        // Runs WaitTimer on a thread-pool task so the calling registration returns without waiting
        // out the delay.
        Task.Factory.StartNew(WaitTimer, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// Task body started by NotifyRefresh. Connect failures are swallowed, so the refresh is
    /// silently dropped.
    /// </summary>
    private void ForceSyncStart() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "ForceSyncStart Client側");
        try {
            Connect();
            ipcSyncObj.ForceSyncStart();
        } catch (System.Runtime.Remoting.RemotingException) {
        }
    }
    /// <summary>
    /// Task body started by ShutdownHost. It follows the same connect-then-call pattern as
    /// ForceSyncStart.
    /// </summary>
    private void TriggerSyncReservation() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "TriggerSyncReservation Client側");
        try {
            Connect();
            ipcSyncObj.TriggerSyncReservation();
        } catch (System.Runtime.Remoting.RemotingException) {
        }
    }

    /// <summary>
    /// ディレーを入れてカバー配信
    /// </summary>
    private void WaitTimer() {
        Dalneto.Utils.Diagnostics.Trace.Debug(0, "★カバー配信 ディレー入れる");
        // Fixed 500 ms pause on the pool thread before the re-throw. For example,
        // NotifyBookUpdated at time t leads to ReThrowDownloadRequest at about t + 500 ms.
        Thread.Sleep(500);
        ReThrowDownloadRequest();
    }

    private sealed partial class HostProcessState {
        /// <summary>
        /// State object whose RegisterRemoteEvent1 to RegisterRemoteEvent16 methods
        /// SyncObjEventSetting hands to RegistEvent. processId is filled from the current process
        /// before registration.
        /// </summary>
        public int processId;
        public IpcBookRepository owner;
    }

    private sealed partial class BackgroundTaskState {
        /// <summary>
        /// Per-task state built by RegistEvent. Run is the task body, and token is the same token
        /// passed to StartNew, taken from the shared cancelSource.
        /// </summary>
        public Action action;
        public CancellationToken token;
        public IpcBookRepository owner;
    }

    /// <summary>
    /// Notification signatures. SubscribeSyncSource binds each one except TextPairChangedHandler
    /// and SyncCompletedHandler to an IBookshelfOperations method with matching parameters.
    /// </summary>
    public delegate void BookshelfChangedHandler(List<BackgroundChangedBookshelf> bookshelves);
    public delegate void IdNameChangedHandler(int[] ids, string[] names);
    public delegate void IdsChangedHandler(int[] ids);
    public delegate void TextPairChangedHandler(string brandId, string radParId);
    public delegate void BookItemChangedHandler(SelectionState selection);
    public delegate void BookListChangedHandler(List<SelectionState> selections);
    public delegate void IdListChangedHandler(int bookId, List<int> orders);
    /// <summary>
    /// Takes no arguments. No handler is attached to it by SubscribeSyncSource.
    /// </summary>
    public delegate void SyncCompletedHandler();
    public delegate void NamedValueChangedHandler(int downloadType, string currentBufferSize);
    public delegate void FileListChangedHandler(int brandId, string[] bookUniqueIds, int viewerStatus, bool autoOpenViewer);
    public delegate void IdChangedHandler(int id);
    public delegate void ProgressChangedHandler(int progress);
    public delegate void DownloadCountChangedHandler(int count);
    public delegate void RangeChangedHandler(int brandId, int bookId);
    /// <summary>
    /// LoginCore and NotifyDisplayState invoke this with code -100 and
    /// Resources.InternalErrorPleaseRetryLogin.
    /// </summary>
    public delegate void ErrorOccurredHandler(int errorCode, string message);
    public delegate void BookChangesHandler(int brandId, int[] bookIds, int[] ridPids);
    public delegate void ShelfItemsChangedHandler(int brandId, int[] bookIds);
    /// <summary>
    /// Bound to UpdateBookshelf by SubscribeSyncSource, so UpdateBookshelf needs an overload taking
    /// a single int.
    /// </summary>
    public delegate void StatusChangedHandler(int brandId);
}
