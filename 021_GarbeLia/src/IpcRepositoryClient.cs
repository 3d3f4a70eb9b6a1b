/*
 * Acts as the client side of a .NET Remoting IPC link to a separate sync engine process, and
 * forwards engine callbacks to a host bookshelf command object. The constructor fetches the remote
 * object under the static createMutex lock. It then subscribes the host's methods to the private
 * events and starts one long-running task per info callback, all sharing one cancellation source.
 * Most remote operations first call CheckMethopdCallInstance, which rebuilds the connection if
 * needed, then call the remote object and swallow any RemotingException. A full reconnect restarts
 * the engine, polls its named mutex for up to 30 seconds, fetches the object again, resubscribes,
 * and logs in again if a device id exists. SetFlags undoes the watch state: it cancels the tasks,
 * may drop the remote reference, raises the retry-login error, and unsubscribes the host.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GarbeLia;
using GarbeLia.Properties;
using GarbeLia.Two.Business;
using GarbeLia.Two.SyncObject;
using Trace = Dalneto.Utils.Diagnostics.Trace;

internal sealed partial class IpcRepositoryClient : IIpcRepository
{
    //通信IF
    private IpcRemoteSyncObject remoteSyncObject = null;


    //コールバック受取
    private event ResultCodeHandler ResultCodeCallbackEvent;
    /// <summary>
    /// Like the event above, these are filled only through the Subscribe overloads;
    /// SubscribeHostEvents wires each of them except StringPairCallbackEvent and
    /// NotifyCallbackEvent, and ErrorCallbackEvent is raised by LoginInternal and SetFlags with
    /// code -100.
    /// </summary>
    private event IdChangesHandler IdChangesCallbackEvent;
    private event ProgressHandler ProgressCallbackEvent;
    private event IdListHandler IdListCallbackEvent;
    private event StatusHandler StatusCallbackEvent;
    private event IntPairHandler IntPairCallbackEvent;
    private event StringPairHandler StringPairCallbackEvent;
    private event ItemHandler ItemCallbackEvent;
    private event ItemListHandler ItemListCallbackEvent;
    private event NotifyHandler NotifyCallbackEvent;
    private event CountHandler CountCallbackEvent;
    private event SyncStatusHandler SyncStatusCallbackEvent;
    private event IdsHandler IdsCallbackEvent;
    private event IntStringHandler IntStringCallbackEvent;
    private event IdsAndNamesHandler IdsAndNamesCallbackEvent;
    private event BookshelfChangedHandler BookshelfChangedCallbackEvent;
    private event IntListHandler IntListCallbackEvent;
    private event ErrorHandler ErrorCallbackEvent;
    /// <summary>
    /// Set true by RegistInfoReceiveCallbackEvent and false by SetFlags; while true,
    /// CheckMethopdCallInstance returns at once and SetFlags is allowed to run.
    /// </summary>
    private bool _isWatching;
    /// <summary>
    /// Host object whose methods are subscribed and later unsubscribed; when null, no handlers are
    /// wired and no info callbacks are started.
    /// </summary>
    private IBookshelfCommands bookshelfCommands;
    /// <summary>
    /// One source shared by every task started in RegistInfoReceiveCallback; created lazily there,
    /// and cancelled then set to null by SetFlags so the next registration gets a fresh one.
    /// </summary>
    protected CancellationTokenSource cancellationSource;
    /// <summary>
    /// Set true at the start of every LoginInternal call and false by SendNotice; SetFlags raises
    /// the retry-login error only while it is true.
    /// </summary>
    private bool _isLoggedIn;
    /// <summary>
    /// Sent to the engine by ConnectDatabase on every connect.
    /// </summary>
    private string _dbFilePath = string.Empty;
    /// <summary>
    /// A RemotingException during setup is only logged, so construction succeeds even when the
    /// engine is not up yet; later calls then reconnect through CheckMethopdCallInstance.
    /// </summary>
    public IpcRepositoryClient(string dbFilePath, IBookshelfCommands bookshelfCommands)
    {
        try
        {
            Trace.Debug(0, StringTable.Get(1605477169));
            this._dbFilePath = dbFilePath;
            this.bookshelfCommands = bookshelfCommands;

            // createMutex is static, so this setup cannot interleave with a reconnect or a
            // SetFlags run on any instance; RegistInfoReceiveCallbackEvent relies on the lock
            // being held here.
            lock (createMutex)
            {
                this.remoteSyncObject = IpcRemotingClient.GetRemoteObject(StringTable.Get(1605477331),
                                                             typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;

                // 共通のイベントをリスト内インスタンスから登録
                SubscribeHostEvents(bookshelfCommands);

                // ビューワ用のイベントを登録
                RegistInfoReceiveCallbackEvent();
            }
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
            // 起動直後にサービスが存在しなかった場合
            Trace.Debug(0, StringTable.Get(1605477316));
        }
    }

    /// <summary>
    /// 同期エンジンプロセス
    /// </summary>
    private static System.Diagnostics.Process syncProcess = new System.Diagnostics.Process();

    /// <summary>
    /// 接続用オブジェクト排他用ロックオブジェクト
    /// </summary>
    private static object createMutex = new object();
    /// <summary>
    /// True while ReloadMethodCallInstance runs; it makes SetFlags a no-op, and
    /// CheckMethopdCallInstance throws instead of fetching when the object is still null.
    /// </summary>
    private static bool _isReConnecting = false;

    /// <summary>
    /// Taken only by SetFlags around cancelling and clearing cancellationSource.
    /// </summary>
    private static object doLock = new object();
    /// <summary>
    /// True while SetFlags runs; a second SetFlags returns early, and
    /// RegistInfoReceiveCallbackEvent waits while it is set and no login has happened.
    /// </summary>
    private static bool _isCancelling = false;

    /// <summary>
    /// Starts the sync service executable from the application's own directory and blocks until its
    /// message loop is idle; WaitForInputIdle throws InvalidOperationException if that process has
    /// no graphical interface.
    /// </summary>
    public static void StartServerProcess()
    {
        syncProcess.StartInfo.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), AppInfo.GetSyncServiceName());
        syncProcess.Start();
        syncProcess.WaitForInputIdle();
    }

    /// <summary>
    /// Each overload adds or removes a delegate on its matching event, with no duplicate check, so
    /// subscribing the same method twice makes it run twice per raise.
    /// </summary>
    public void Subscribe(ResultCodeHandler handler)
    {
        ResultCodeCallbackEvent += handler;
    }

    public void Unsubscribe(ResultCodeHandler handler)
    {
        ResultCodeCallbackEvent -= handler;
    }

    public void Subscribe(IdChangesHandler handler)
    {
        IdChangesCallbackEvent += handler;
    }

    public void Unsubscribe(IdChangesHandler handler)
    {
        IdChangesCallbackEvent -= handler;
    }

    public void Subscribe(ProgressHandler handler)
    {
        ProgressCallbackEvent += handler;
    }

    public void Unsubscribe(ProgressHandler handler)
    {
        ProgressCallbackEvent -= handler;
    }

    public void Subscribe(IdListHandler handler)
    {
        IdListCallbackEvent += handler;
    }

    public void Unsubscribe(IdListHandler handler)
    {
        IdListCallbackEvent -= handler;
    }

    public void Subscribe(StatusHandler handler)
    {
        StatusCallbackEvent += handler;
    }

    public void Unsubscribe(StatusHandler handler)
    {
        StatusCallbackEvent -= handler;
    }

    public void Subscribe(IntPairHandler handler)
    {
        IntPairCallbackEvent += handler;
    }

    public void Unsubscribe(IntPairHandler handler)
    {
        IntPairCallbackEvent -= handler;
    }

    public void Subscribe(StringPairHandler handler)
    {
        StringPairCallbackEvent += handler;
    }

    public void Unsubscribe(StringPairHandler handler)
    {
        StringPairCallbackEvent -= handler;
    }

    public void Subscribe(ItemHandler handler)
    {
        ItemCallbackEvent += handler;
    }

    public void Unsubscribe(ItemHandler handler)
    {
        ItemCallbackEvent -= handler;
    }

    public void Subscribe(ItemListHandler handler)
    {
        ItemListCallbackEvent += handler;
    }

    public void Unsubscribe(ItemListHandler handler)
    {
        ItemListCallbackEvent -= handler;
    }

    public void Subscribe(NotifyHandler handler)
    {
        NotifyCallbackEvent += handler;
    }

    public void Unsubscribe(NotifyHandler handler)
    {
        NotifyCallbackEvent -= handler;
    }

    public void Subscribe(CountHandler handler)
    {
        CountCallbackEvent += handler;
    }

    public void Unsubscribe(CountHandler handler)
    {
        CountCallbackEvent -= handler;
    }

    public void Subscribe(SyncStatusHandler handler)
    {
        SyncStatusCallbackEvent += handler;
    }

    public void Unsubscribe(SyncStatusHandler handler)
    {
        SyncStatusCallbackEvent -= handler;
    }

    public void Subscribe(IdsHandler handler)
    {
        IdsCallbackEvent += handler;
    }

    public void Unsubscribe(IdsHandler handler)
    {
        IdsCallbackEvent -= handler;
    }

    public void Subscribe(IntStringHandler handler)
    {
        IntStringCallbackEvent += handler;
    }

    public void Unsubscribe(IntStringHandler handler)
    {
        IntStringCallbackEvent -= handler;
    }

    public void Subscribe(IdsAndNamesHandler handler)
    {
        IdsAndNamesCallbackEvent += handler;
    }

    public void Unsubscribe(IdsAndNamesHandler handler)
    {
        IdsAndNamesCallbackEvent -= handler;
    }

    public void Subscribe(BookshelfChangedHandler handler)
    {
        BookshelfChangedCallbackEvent += handler;
    }

    public void Unsubscribe(BookshelfChangedHandler handler)
    {
        BookshelfChangedCallbackEvent -= handler;
    }

    public void Subscribe(IntListHandler handler)
    {
        IntListCallbackEvent += handler;
    }

    public void Unsubscribe(IntListHandler handler)
    {
        IntListCallbackEvent -= handler;
    }

    public void Subscribe(ErrorHandler handler)
    {
        ErrorCallbackEvent += handler;
    }

    public void Unsubscribe(ErrorHandler handler)
    {
        ErrorCallbackEvent -= handler;
    }

    /// <summary>
    /// 上記の共通イベント(他スレッドから呼び出されて実行)をインスタンス内に登録する
    /// </summary>
    /// <param name="commands">登録先インスタンス</param>
    public void SubscribeHostEvents(IBookshelfCommands commands)
    {
        // A null commands object leaves every event unchanged.
        if (commands == null)
        {
            return;
        }
        // Every call adds one more copy of each handler, including calls from a reconnect;
        // SetFlags removes one copy per call through UnsubscribeHostEvents.
        Subscribe(new ResultCodeHandler(commands.DeleteBook));
        Subscribe(new IdChangesHandler(commands.UpdateSortOrder));
        Subscribe(new ProgressHandler(commands.ClearBookmarks));
        Subscribe(new IdListHandler(commands.MoveBooks));
        Subscribe(new StatusHandler(commands.ArchiveBook));
        Subscribe(new IntPairHandler(commands.SetSortOrder));
        Subscribe(new CountHandler(commands.RefreshBook));
        Subscribe(new ErrorHandler(commands.RenameBook));
        Subscribe(new SyncStatusHandler(commands.AddBooks));
        Subscribe(new IntStringHandler(commands.SetBookLabel));
        Subscribe(new IdsHandler(commands.DeleteBooks));
        Subscribe(new IdsAndNamesHandler(commands.UpdateBookTitles));
        Subscribe(new ItemHandler(commands.SaveBook));
        Subscribe(new ItemListHandler(commands.SaveBooks));
        Subscribe(new BookshelfChangedHandler(commands.ApplyBackgroundChanges));
        Subscribe(new IntListHandler(commands.SetBookItems));
    }

    /// <summary>
    /// 上記の共通イベントを登録解除する
    /// </summary>
    public void UnsubscribeHostEvents()
    {
        // Works from the stored field rather than a parameter, so only handlers built from the
        // constructor's commands object are removed.
        if (this.bookshelfCommands == null)
        {
            return;
        }
        // A fresh delegate matches the one added earlier because delegate equality compares target
        // and method; removing a handler that is not present does nothing.
        Unsubscribe(new ResultCodeHandler(this.bookshelfCommands.DeleteBook));
        Unsubscribe(new IdChangesHandler(this.bookshelfCommands.UpdateSortOrder));
        Unsubscribe(new ProgressHandler(this.bookshelfCommands.ClearBookmarks));
        Unsubscribe(new IdListHandler(this.bookshelfCommands.MoveBooks));
        Unsubscribe(new StatusHandler(this.bookshelfCommands.ArchiveBook));
        Unsubscribe(new IntPairHandler(this.bookshelfCommands.SetSortOrder));
        Unsubscribe(new CountHandler(this.bookshelfCommands.RefreshBook));
        Unsubscribe(new ErrorHandler(this.bookshelfCommands.RenameBook));
        Unsubscribe(new SyncStatusHandler(this.bookshelfCommands.AddBooks));
        Unsubscribe(new IntStringHandler(this.bookshelfCommands.SetBookLabel));
        Unsubscribe(new IdsHandler(this.bookshelfCommands.DeleteBooks));
        Unsubscribe(new IdsAndNamesHandler(this.bookshelfCommands.UpdateBookTitles));
        Unsubscribe(new ItemHandler(this.bookshelfCommands.SaveBook));
        Unsubscribe(new ItemListHandler(this.bookshelfCommands.SaveBooks));
        Unsubscribe(new BookshelfChangedHandler(this.bookshelfCommands.ApplyBackgroundChanges));
        Unsubscribe(new IntListHandler(this.bookshelfCommands.SetBookItems));
    }

    /// <summary>
    /// 通信用オブジェクトの再生成
    /// </summary>
    private void ReloadMethodCallInstance()
    {
        // Shuts down the channel, restarts the engine, waits for it, and then redoes the
        // constructor's wiring plus a login, all inside createMutex.
        Trace.Debug(0, StringTable.Get(1605477309) + this.remoteSyncObject);
        // Set before taking the lock, so other threads see the reconnect at once; the finally
        // block clears it even when a step throws.
        _isReConnecting = true;
        try
        {
        lock (createMutex)
        {
            try
            {
                // A failed channel shutdown must not stop the restart that follows.
                IpcRemotingClient.ShutdownChannel();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                // チャンネル開放に失敗しても気にしない
            }
            // 同期サービスを起動する
            IpcRepositoryClient.StartServerProcess();

            // プロセスが起動して、名前空間が登録されるまで待機する
            int remoteCheckWaitMilliSec = 30000; // 30秒プロセス起動待機
            // The loop runs while i * 200 < 30000, that is at most 150 rounds of 200 ms; it exits
            // early once the engine's named mutex exists, and if it never appears the object fetch
            // is still tried.
            int sleepIntervalMilliSec = 200; // プロセス起動チェックの監視間隔

            // プロセスの起動を監視間隔ごとにチェック。リモートインスタンスを取得できたら終了。
            for (int i = 0; i * sleepIntervalMilliSec < remoteCheckWaitMilliSec; i++)
            {
                System.Threading.Thread.Sleep(sleepIntervalMilliSec);
                if (IsSyncServiceExecuting())
                {
                    break;
                }
            }
            // オブジェクトの取得とイベント登録
            this.remoteSyncObject = IpcRemotingClient.GetRemoteObject(StringTable.Get(1605477331),
                                                             typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;
            // On a failed fetch the object stays null; CheckMethopdCallInstance turns that into a
            // RemotingException for its caller.
            if (this.remoteSyncObject == null)
            {
                Trace.Error(0, StringTable.Get(1605476983));
                _isReConnecting = false;
                return;
            }
            SubscribeHostEvents(this.bookshelfCommands);

            RegistInfoReceiveCallbackEvent();

            // Short pause after the callback tasks start, so the login below runs after
            // registration, as the following comment requires.
            System.Threading.Thread.Sleep(sleepIntervalMilliSec);

            // ※※※イベント登録後に実行する※※※
            if (AccountSession.Instance.HasDeviceId())
            {
                // ifReload is false, so LoginInternal and its ConnectDatabase call skip
                // CheckMethopdCallInstance and do not start another reconnect inside this one.
                LoginInternal(AccountSession.Instance.SessionKey, false, false);
            }
        }
        Trace.Debug(0, StringTable.Get(1605477046) + this.remoteSyncObject);
        }
        finally
        {
            _isReConnecting = false;
        }
    }

    /// <summary>
    /// リモートインスタンスの再接続を試行する
    /// </summary>
    private void CheckMethopdCallInstance()
    {
        // Three outcomes: return at once while watching, restart the engine if it is down, or
        // fetch the object again if it is up but the reference is null; every failure surfaces as
        // RemotingException.
        Trace.Debug(0, StringTable.Get(1605476680));
        // 監視登録済みならば終了
        if (_isWatching)
        {
            return;
        }

        if (!IsSyncServiceRunning())
        {
            Trace.Debug(0, StringTable.Get(1605476719));
            // The engine is not running, so this keeps restarting it until a remote object is
            // obtained. ReloadMethodCallInstance returns with the object still null when the
            // lookup fails, and that case is reported to the caller as a RemotingException.
            while (this.remoteSyncObject == null)
            {
                ReloadMethodCallInstance();
                if (this.remoteSyncObject == null)
                {
                    throw new System.Runtime.Remoting.RemotingException();
                }
                // Reached only after a successful reload, so it runs once before the loop
                // condition ends the loop.
                System.Threading.Thread.Sleep(200);
            }
            return;
        }

        // Skipped while another thread is inside ReloadMethodCallInstance; in that case a still
        // null object is reported to the caller as a RemotingException.
        if (this.remoteSyncObject == null && !_isReConnecting)
        {
            // The engine is running, so only the remote object is fetched again; the process is
            // not restarted.
            Trace.Debug(0, StringTable.Get(1605476652));
            lock (createMutex)
            {
                // Same 200 ms pause that the reload path waits between callback registration and
                // login.
                int name = 200;
                this.remoteSyncObject = IpcRemotingClient.GetRemoteObject(StringTable.Get(1605477331),
                                                                 typeof(IpcRemoteSyncObject)) as IpcRemoteSyncObject;
                if (this.remoteSyncObject == null)
                {
                    Trace.Error(0, StringTable.Get(1605476838));
                    throw new System.Runtime.Remoting.RemotingException();
                }

                // コールバックの登録をやりなおす
                SubscribeHostEvents(this.bookshelfCommands);

                RegistInfoReceiveCallbackEvent();

                System.Threading.Thread.Sleep(name);

                // ※※※イベント登録後に実行する※※※
                if (AccountSession.Instance.HasDeviceId())
                {
                    // ifReload is false for the same reason as in ReloadMethodCallInstance: no
                    // nested connection check.
                    LoginInternal(AccountSession.Instance.SessionKey, false, false);
                }
            }
        }
        else if (this.remoteSyncObject == null)
        {
            // Reached when the object is null while another thread is reconnecting; the caller
            // gets an exception instead of waiting.
            throw new System.Runtime.Remoting.RemotingException();
        }
    }

    /// <summary>
    /// 同期エンジンがシャットダウンしているか確認
    /// </summary>
    /// <returns>false:シャットダウンした true:稼働中</returns>
    private bool IsSyncServiceRunning()
    {
        // Holding createMutex makes the check wait for any construction or reconnect that is in
        // progress.
        lock (createMutex)
        {
            return IsSyncServiceExecuting();
        }
    }

    /// <summary>
    /// 同期エンジンが動いているか確認
    /// </summary>
    /// <returns>false:シャットダウンした true:稼働中</returns>
    private bool IsSyncServiceExecuting()
    {
        // The engine counts as running only if its named system mutex can be opened; the handle is
        // closed right away so this client never keeps it.
        Trace.Debug(0, StringTable.Get(1605476387));

        bool rt = false;

        try
        {
            // 振りと実態のチェック
            System.Threading.Mutex mutex = System.Threading.Mutex.OpenExisting(AppInfo.GetMutexName());

            // 実態
            rt = true;
            mutex.Close();
        }
        catch (System.Threading.WaitHandleCannotBeOpenedException)
        {
            // 止まってるはず
            Trace.Debug(0, StringTable.Get(1605476551));
        }
        catch (System.UnauthorizedAccessException uae)
        {
            // 動いてるとも止まってるともいえないが
            Trace.Debug(0, StringTable.Get(1605476603) + uae.Message);
        }
        // UnauthorizedAccessException means the mutex exists but cannot be opened, and it is still
        // reported as false; any other exception propagates.
        return rt;
    }

    /// <summary>
    /// Public login entry; ifReload true lets the connection be checked and rebuilt first.
    /// </summary>
    public void SendCommand(string groupId, bool ifCheck)
    {
        this.LoginInternal(groupId, ifCheck, true);
    }

    /// <summary>
    /// ログイン
    /// </summary>
    public void LoginInternal(string groupId, bool ifCheck, bool ifReload)
    {
        // Set before the remote call and kept even if the login fails.
        _isLoggedIn = true;
        Trace.Debug(0, StringTable.Get(1605476511));

        // Whatever happens in this block, ConnectDatabase runs afterwards with the same ifReload
        // value.
        try
        {
            if (ifReload)
            {
                CheckMethopdCallInstance();
            }
            this.remoteSyncObject.Login(groupId, ifCheck);
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
        catch (ArgumentNullException)
        {
            // ArgumentNullException from the login is reported to the host as code -100 with the
            // retry-login message, while RemotingException is ignored.
            ErrorCallbackEvent?.Invoke(-100, Resources.InternalErrorPleaseRetryLogin);
        }
        // 起動時にDB接続を行う
        ConnectDatabase(ifReload);
    }

    /// <summary>
    /// DB接続
    /// </summary>
    public void Connect2()
    {
        // Database connect that always checks or rebuilds the connection first.
        ConnectDatabase(true);
    }

    /// <summary>
    /// DB接続
    /// </summary>
    public void ConnectDatabase(bool ifReload)
    {
        Trace.Debug(0, StringTable.Get(1605476529));
        try
        {
            if (ifReload)
            {
                CheckMethopdCallInstance();
            }
            // Sends the path given to the constructor; a RemotingException leaves the engine
            // without a database connect, with nothing reported.
            this.remoteSyncObject.DatabaseConnect(_dbFilePath);
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// データベースの更新排他開始
    /// </summary>
    public void RefreshBooks()
    {
        // Starts the engine's exclusive database update; UploadChanges ends it, and a swallowed
        // RemotingException in either call is not reported.
        try
        {
            CheckMethopdCallInstance();
            // データベース排他ロック
            this.remoteSyncObject.BeginDBUpdate();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// データベースの更新排他終了
    /// </summary>
    public void UploadChanges()
    {
        try
        {
            CheckMethopdCallInstance();
            // データベース排他解除
            this.remoteSyncObject.EndDBUpdate();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    // ログアウト
    public void SendNotice(string groupId)
    {
        Trace.Debug(0, StringTable.Get(1605480285));
        try
        {
            // Cleared before the remote logout, even if that call fails, so a later SetFlags
            // raises no retry-login error.
            _isLoggedIn = false;
            CheckMethopdCallInstance();
            this.remoteSyncObject.Logout(groupId);
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }


    /// <summary>
    /// 強制同期開始
    /// </summary>
    public void ClearPending()
    {
        // Runs ForceSyncStart on a thread-pool task and returns at once; no failure reaches the
        // caller.
        System.Threading.Tasks.Task.Factory.StartNew(new Action(this.ForceSyncStart), System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None,
                                                     System.Threading.Tasks.TaskScheduler.Default);
    }

    /// <summary>
    /// 同期中断
    /// </summary>
    public void StopSync()
    {
        Trace.Debug(0, StringTable.Get(1605480285));
        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.SyncCancel();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// 同期予約
    /// </summary>
    public void StartSync()
    {
        // Without a device id no sync reservation is made; otherwise TriggerSyncReservation runs
        // on a background task.
        if (!AccountSession.Instance.HasDeviceId())
        {
            return;
        }

        System.Threading.Tasks.Task.Factory.StartNew(new Action(this.TriggerSyncReservation), System.Threading.CancellationToken.None,
                                                     System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default);
    }

    public void Connect()
    {
        // Tears down watching but keeps the remote reference (clearRemote false), so the
        // CancelWait call below can still reach the engine with this process id.
        SetFlags(false, false);

        int pId = System.Diagnostics.Process.GetCurrentProcess().Id;
        // When no remote object exists the call is skipped.
        remoteSyncObject?.CancelWait(pId);
    }

    /// <summary>
    /// 情報取得のためのメソッドコール用コールバックインスタンスの登録
    /// </summary>
    private void RegistInfoReceiveCallbackEvent()
    {
        // Starts sixteen info callbacks, each on its own long-running task sharing one token, with
        // state carrying this client and the process id.
        WatchState state = new WatchState();
        state.owner = this;
        Trace.Debug(0, StringTable.Get(1605480310));
        // Returning here leaves _isWatching false, so SetFlags stays a no-op and
        // CheckMethopdCallInstance keeps checking.
        if (this.bookshelfCommands == null)
        {
            return;
        }
        while (_isCancelling && !_isLoggedIn)
        {
            // Monitor.Wait releases createMutex for up to 200 ms per round, so a SetFlags blocked
            // on that lock can finish and clear _isCancelling; all three callers hold createMutex
            // at this point.
            Monitor.Wait(createMutex, 200);
        }
        // Set before the tasks start, so a SetFlags from now on can cancel them.
        _isWatching = true;
        state.processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        lock (createMutex)
        {
            this.RegistInfoReceiveCallback(state.RegistGetUserListCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBookInfoByBookIdCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBookInfoByGroupIdCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBooksByBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistReviseBooksByBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetMyBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetMyBookshelfChangedCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetGroupBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetGroupBookshelfChangedCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetSharedBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetSharedBookshelfChangedCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBooksBackgroundChangedBookshelfCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBooksWhichServerAllocationKindChangedCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBookStoreCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetBookListCallBack);
            this.RegistInfoReceiveCallback(state.RegistGetRecomDisplayCountCallBack);
        }
        Trace.Debug(0, StringTable.Get(1605480218));
    }

    private void RegistInfoReceiveCallback(Action action)
    {
        TaskState state = new TaskState();
        state.owner = this;
        state.work = action;

        // Creating the source lazily lets SetFlags null it and have the next registration start a
        // new one.
        if (cancellationSource == null)
        {
            CancellationTokenSource syncCancel = new CancellationTokenSource();
            cancellationSource = syncCancel;
        }
        state.token = cancellationSource.Token;
        // If the token is already cancelled when StartNew runs, the delegate never starts;
        // LongRunning asks the scheduler for a dedicated thread rather than a pool thread.
        System.Threading.Tasks.Task.Factory.StartNew(new Action(state.Run), state.token, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);
    }

    public void SetFlags(bool suppressNotify = false, bool clearRemote = true)
    {
        // Returns when a teardown or reconnect is already running, or when nothing is being
        // watched; the defaults notify the host and drop the remote reference.
        if (_isCancelling || _isReConnecting || !_isWatching)
        {
            return;
        }
        // Set before the locks, so a RegistInfoReceiveCallbackEvent waiting in its loop keeps
        // waiting until this run finishes.
        _isCancelling = true;
        lock (doLock)
        {
            if (cancellationSource != null)
            {
                // Cancels every callback task started with the current token, then nulls the
                // source so later registrations do not reuse a cancelled token.
                cancellationSource.Cancel();
                cancellationSource = null;
            }
        }
        lock (createMutex)
        {
            // Checked again under createMutex because another thread may have changed it after the
            // first test.
            if (_isWatching)
            {
                if (clearRemote)
                {
                    this.remoteSyncObject = null;
                }
                // The host hears about the lost connection only when a login is active and
                // suppressNotify is false.
                if (!suppressNotify && _isLoggedIn && ErrorCallbackEvent != null)
                {
                    Trace.Info(0, StringTable.Get(1605480405));
                    ErrorCallbackEvent(-100, Resources.InternalErrorPleaseRetryLogin);
                }
                UnsubscribeHostEvents();
                _isWatching = false;
            }
            // Cleared inside the lock, even when _isWatching was already false, so a later
            // SetFlags can run again.
            _isCancelling = false;
        }
    }

    /// <summary>
    /// Registers one cloud book, reserves a sync, and about 500 ms later resends download requests
    /// on a background task.
    /// </summary>
    public void SendRequest(string isbn, string base_dir, int displayMode)
    {
        Trace.Debug(0, StringTable.Get(1605480428) + isbn + StringTable.Get(1605480380) + base_dir);

        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.RegistCloudBook(isbn, base_dir, displayMode);

            StartSync();

            // スレッドでキャンセルチェックを実行
            RunSelectBookDetailCancleCheck();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }


    /// <summary>
    /// Same as SendRequest for many books, but without the sync reservation.
    /// </summary>
    public void PushRegisteredBooks(List<IpcRemoteSyncObject.RegistCloudBookEventArgs> ebooks)
    {
        Trace.Debug(0, StringTable.Get(1605480362));
        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.RegistCloudBookMulti(ebooks);

            // スレッドでキャンセルチェックを実行
            RunSelectBookDetailCancleCheck();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// Asks the engine to resend its download requests, through the usual connection check.
    /// </summary>
    public void Disconnect()
    {
        Trace.Debug(0, StringTable.Get(1605480061));
        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.ReThrowDownloadRequest();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// スレッドで同期キャンセルチェックを実行
    /// </summary>
    private void RunSelectBookDetailCancleCheck()
    {
        // Fire-and-forget: the caller does not wait, and failures inside are swallowed by
        // Disconnect.
        System.Threading.Tasks.Task.Factory.StartNew(new Action(this.SelectBookDetailCancleCheck), System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None,
                                                 System.Threading.Tasks.TaskScheduler.Default);
    }

    /// <summary>
    /// 強制同期開始
    /// </summary>
    private void ForceSyncStart()
    {
        // Runs on a task started by ClearPending, so the connection check, including a possible
        // 30-second reconnect, does not block the caller.
        Trace.Debug(0, StringTable.Get(1605479951));
        // 到達確認処理
        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.ForceSyncStart();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// 同期予約
    /// </summary>
    private void TriggerSyncReservation()
    {
        // Runs on a task started by StartSync; a failure is silently dropped.
        Trace.Debug(0, StringTable.Get(1605479976));
        // 到達確認処理
        try
        {
            CheckMethopdCallInstance();
            this.remoteSyncObject.TriggerSyncReservation();
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
        }
    }

    /// <summary>
    /// 書籍選択時の同期キャンセルチェックを行う
    /// </summary>
    private void SelectBookDetailCancleCheck()
    {
        Trace.Debug(0, StringTable.Get(1605480189));
        // Waits 500 ms after a registration before resending download requests.
        Thread.Sleep(500);

        // ダウンロード要求を再送する
        Disconnect();
    }

    private sealed partial class WatchState
    {
        /// <summary>
        /// Per-registration state holding the owner and the current process id.
        /// </summary>
        public int processId;
        public IpcRepositoryClient owner;
    }

    private sealed partial class TaskState
    {
        /// <summary>
        /// Work item, cancellation token and owner for one task started by
        /// RegistInfoReceiveCallback.
        /// </summary>
        public Action work;
        public CancellationToken token;
        public IpcRepositoryClient owner;
    }

    /// <summary>
    /// Callback signatures for the private events; SubscribeHostEvents pairs each type with one
    /// host command method.
    /// </summary>
    public delegate void BookshelfChangedHandler(List<BackgroundChangedBookshelf> bookshelves);
    public delegate void IdsAndNamesHandler(int[] ids, string[] names);
    public delegate void IdsHandler(int[] ids);
    public delegate void StringPairHandler(string first, string second);
    public delegate void ItemHandler(SyncCursor item);
    public delegate void ItemListHandler(List<SyncCursor> items);
    public delegate void IntListHandler(int id, List<int> values);
    public delegate void NotifyHandler();
    public delegate void IntStringHandler(int id, string value);
    public delegate void SyncStatusHandler(int id, string[] values, int count, bool flag);
    public delegate void CountHandler(int count);
    public delegate void StatusHandler(int status);
    public delegate void ProgressHandler(int progress);
    public delegate void IntPairHandler(int first, int second);
    public delegate void ErrorHandler(int code, string message);
    public delegate void IdChangesHandler(int id, int[] added, int[] removed);
    public delegate void IdListHandler(int id, int[] ids);
    public delegate void ResultCodeHandler(int code);
}
