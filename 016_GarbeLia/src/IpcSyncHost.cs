/*
 * Hosts the server end of a .NET Remoting IPC link: a lazily created singleton registers an IPC
 * server channel, publishes an IpcRemoteSyncObject under a fixed URI and subscribes private
 * handlers to its events. Calls from a client process arrive as those events and are routed either
 * to login and logout through LoginServiceWrapper and AccountManager, or to the
 * GarbeLiaSyncRepository. That repository is created only when a database-connect event supplies a
 * path, so handlers that use it skip that work until then. The public Notify and Request methods
 * go the other way, passing each call straight to the same remote object. ShutdownIpc disconnects
 * the published objects and unregisters the channel.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using GalaSoft.MvvmLight.Messaging;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;
using GarbeLia.Business;
using GarbeLia.Two.SyncObject;
using Info.GarbeLia.Service;


/// <summary>
/// 同期管理クラス.
/// </summary>
internal sealed class IpcSyncHost
{
    #region フィールド

    /// <summary>
    /// IPCリモートオブジェクトクラス
    /// </summary>
    IpcRemoteSyncObject mIpcSyncObject = new IpcRemoteSyncObject();
    
    /// <summary>
    /// IPCサーバーチャンネル
    /// </summary>
    private IpcServerChannel mIpcServer = null;

    /// <summary>
    /// 公開されているリモートオブジェクトのリスト
    /// </summary>
    private Dictionary<string, System.MarshalByRefObject> mPublishedObjects = new Dictionary<string, MarshalByRefObject>();

    /// <summary>
    /// 本棚リポジトリ
    /// </summary>
    private GarbeLiaSyncRepository mBookShelfRepository = null;

    /// <summary>
    /// ログインサービス
    /// </summary>
    private LoginServiceWrapper mLogonService = null;

    /// <summary>
    /// IpcSyncHostのシングルトンインスタンス
    /// </summary>
    private static IpcSyncHost sInstance = null;

    /// <summary>
    /// ログインユーザのメンバーID
    /// </summary>
    private string mLogonMenberId = null;

    #endregion

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private IpcSyncHost()
    {
        // The steps run in this order: presets are reset, then the login service is created, the
        // channel registered and the remote object published. InitilizeRemoteObject replaces the
        // instance made by the field initializer, so the object published is a new one.
        ShelfInitializer.ReinitializeWithEmptyPresets();

        //サービス初期化
        mLogonService = new LoginServiceWrapper();

        //IPCチャンネル初期化
        StartIpcServer(RemotingConstant.IPC_SERVER_CHANNEL);

        //リモートオブジェクト初期化
        InitilizeRemoteObject();
    }

    #endregion

    #region メンバーID

    /// <summary>
    /// ログインユーザのメンバーIDを取得します。
    /// </summary>
    public string CurrentMemberId()
    {
        // Null until a login event stores an ID, and null again after logout; SendLogin compares
        // against it to tell whether the account changed.
        return mLogonMenberId;
    }

    /// <summary>
    /// ログインユーザのメンバーIDを設定します。
    /// </summary>
    public void SetCurrentMemberId(string memberId)
    {
        // No checks are made; passing null clears the stored ID, which the logout paths do.
        mLogonMenberId = memberId;
    }

    #endregion

    #region メソッド

    /// <summary>
    /// シングルトンインスタンスを生成、取得します。
    /// </summary>
    /// <returns>シングルトンインスタンス</returns>
    public static IpcSyncHost GetInstance()
    {
        // The first call runs the constructor, which registers the IPC channel and publishes the
        // remote object; later calls return the same instance without repeating that setup.
        return sInstance ?? (sInstance = new IpcSyncHost());
    }

    /// <summary>
    /// 本の更新(ダウンロード)開始通知を送信します。
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    public void NotifySyncStart(int bookShelfId)
    {
        // This and each Notify or Request method below pass their arguments unchanged to the
        // matching call on the published remote object and add no logic of their own.
        mIpcSyncObject.SyncStart(bookShelfId);
    }

    /// <summary>
    /// 本の更新(ダウンロード)終了通知を送信します。
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="refcode">Result code</param>
    public void NotifySyncCompleted(int bookShelfId, int refcode)
    {
        mIpcSyncObject.SyncCompleted(bookShelfId, refcode);
    }

    /// <summary>
    /// 本の更新(ダウンロード)の棚同期処理終了通知を送信します。
    /// </summary>
    /// <param name="bookShelfId"></param>
    public void NotifySyncShelf(int bookShelfId, int[] syncBookIds, int[] syncBookshelfIds)
    {
        mIpcSyncObject.SyncShelf(bookShelfId, syncBookIds, syncBookshelfIds);
    }

    /// <summary>
    /// 本の同期を送信します。
    /// </summary>
    /// <param name="bookShelfId"></param>
    public void NotifySyncBook(int bookShelfId)
    {
        mIpcSyncObject.SyncBook(bookShelfId);
    }

    /// <summary>
    /// しおり等同期実行を送信します。
    /// </summary>
    /// <param name="bookMarkId"></param>
    /// <param name="bookShelfId"></param>
    public void NotifySyncReadingInfo(int bookShelfId, int[] bookMarkId)
    {
        // The shelf ID comes first here, then the bookmark ID array, in the order the remote call
        // expects.
        mIpcSyncObject.SyncReadingInfo(bookShelfId, bookMarkId);
    }

    /// <summary>
    /// ファイルのダウンロードを送信します。
    /// </summary>
    public void RequestDownload(int bookShelfId, string[] uriList, int syncBookId, bool firstLoadButton)
    {
        mIpcSyncObject.StartDownload(bookShelfId, uriList, syncBookId, firstLoadButton);
    }

    /// <summary>
    /// ファイルのダウンロードを送信します。
    /// </summary>
    public void RequestDownloads(int[] bookShelfIdList)
    {
        mIpcSyncObject.DoDownloads(bookShelfIdList);
    }

    /// <summary>
    /// サムネイルのダウンロードを送信します。
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <param name="uri"></param>
    public void RequestThumbnailDownload(int bookShelfId, string uri)
    {
        mIpcSyncObject.StartThumbnailDownload(bookShelfId, uri);
    }

    /// <summary>
    /// The two arrays are forwarded as a pair; their lengths are not compared here.
    /// </summary>
    public void RequestThumbnailsDownload(int[] bookShelfIdList, string[] posiumKeyList)
    {
        mIpcSyncObject.DoThumbnailsDownload(bookShelfIdList, posiumKeyList);
    }

    /// <summary>
    /// アノテーション情報更新通知
    /// </summary>
    public void NotifySyncAnnotation(int bookShelfId)
    {
        mIpcSyncObject.SyncAnnotation(bookShelfId);
    }

    /// <summary>
    /// クラウドブックの登録完了通知.
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="bookSyncId"></param>
    /// <param name="bookId">the registered book's id, -1 when none</param>
    public void NotifyCloudbookRegistered(string programId, string bookSyncId, int bookId)
    {
        mIpcSyncObject.RegistCloudbookCompleted(programId, bookSyncId, bookId);
    }

    /// <summary>
    /// クラウドブックの複数登録完了通知
    /// </summary>
    /// <param name="registStatuses"></param>
    public void NotifyMultiCloudbookRegistered(List<IpcRemoteSyncObject.RegistCloudbookCompletedStatus> registStatuses)
    {
        mIpcSyncObject.RegistMultiCloudbookCompleted(registStatuses);
    }

    /// <summary>
    /// 処理状態を表す同期実行を送信します
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <param name="processType"></param>
    public void NotifySyncProcess(int bookShelfId, int processType)
    {
        mIpcSyncObject.SyncProcess(bookShelfId, processType);
    }

    /// <summary>
    /// バックグラウンド通知
    /// </summary>
    /// <param name="backgrounds"></param>
    public void NotifyBackgroundChanged(Info.GarbeLia.Sync.BackgroundInformationArrayWrapper[] backgrounds)
    {
        // Each wrapper becomes a BackgroundChangedBookshelf, with list capacity preset to the
        // array length. An empty array sends an empty list; a null array throws at .Length before
        // anything is sent.
        List<BackgroundChangedBookshelf> extend = new List<BackgroundChangedBookshelf>(backgrounds.Length);
        foreach (Info.GarbeLia.Sync.BackgroundInformationArrayWrapper background in backgrounds)
        {
            BackgroundChangedBookshelf extendedBackground = new BackgroundChangedBookshelf();
            extendedBackground.BookshelfID   = background.bookshelfId;
            // True only when bsType equals the SMART value; every other bookshelf type gives
            // false.
            extendedBackground.Smartbookshelf = Info.GarbeLia.Sync.CLI_SYNC_BOOKSHELF_TYPE.CLI_SYNC_BOOKSHELF_TYPE_SMART == background.bsType;
            extend.Add(extendedBackground);
        }

        mIpcSyncObject.BackgroundChanged(extend);
    }

    /// <summary>
    /// 予約本配信通知
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <param name="deliveryBookIds"></param>
    public void NotifyReservationBooksDelivery(int bookShelfId, int[] deliveryBookIds)
    {
        mIpcSyncObject.ReservationBooksDelivery(bookShelfId, deliveryBookIds);
    }

    /// <summary>
    /// IPCチャンネルを初期化します
    /// </summary>
    /// <param name="portName">ポート名</param>
    public void StartIpcServer(string portName)
    {
        // While a channel is held, repeated calls do nothing. The true argument to RegisterChannel
        // asks for a secured channel.
        if (mIpcServer == null)
        {
            mIpcServer = new IpcServerChannel(portName);
            ChannelServices.RegisterChannel(mIpcServer, true);
        }
    }

    /// <summary>
    /// リモートオブジェクトを初期化します
    /// </summary>
    private void InitilizeRemoteObject()
    {
        // Event subscriptions and publication below apply to this new instance, which is the
        // object clients reach under the published URI.
        mIpcSyncObject = new IpcRemoteSyncObject();

        //クライアントからのイベントを処理します
        mIpcSyncObject.OnBeginDBUpdate += HandleBeginDBUpdateEvent;
        mIpcSyncObject.OnEndDBUpdate += HandleEndDBUpdateEvent;
        mIpcSyncObject.OnLogin += SendLogin;
        mIpcSyncObject.OnLogout += HandleLogoutEvent;
        // This database-connect event is the only place mBookShelfRepository is created, so
        // repository-based handlers depend on it having arrived first.
        mIpcSyncObject.OnDatabaseConnect += SendDatabaseConnect;
        mIpcSyncObject.OnRegistCloudBook += HandleRegistCloudBookEvent;
        mIpcSyncObject.OnRegistCloudBookMulti += HandleRegistCloudBookMultiEvent;
        mIpcSyncObject.OnReThrowDownloadRequest += HandleReThrowDownloadRequest;
        mIpcSyncObject.OnForceSyncStart += HandleForceSyncStartEvent;
        mIpcSyncObject.OnTriggerSyncReservation += HandleTriggerSyncReservationEvent;
        mIpcSyncObject.OnSyncCancel += HandleSyncCancelEvent;

        //コンテナにリモートオブジェクトを登録します
        PublishRemoteObject(mIpcSyncObject, RemotingConstant.IPC_SERVER_OBJECT_UUID, typeof(IpcRemoteSyncObject));
    }

    /// <summary>
    /// 登録クラウドブックイベントのハンドラ（の本体）
    /// </summary>
    /// <param name="e"></param>
    private void HandleRegistCloudBookEvent(IpcRemoteSyncObject.RegistCloudBookEventArgs e)
    {
        // The specific event is bracketed by NotifySyncEvent and NotifySyncCompleted, the same
        // pair the begin and end DB update events trigger. With no repository the request is
        // dropped silently.
        if (mBookShelfRepository != null)
        {
            mBookShelfRepository.NotifySyncEvent();

            mBookShelfRepository.NotifySyncEvent(e.ProgramId, e.BookSyncID, e.ContentType);

            mBookShelfRepository.NotifySyncCompleted();
        }
    }

    /// <summary>
    /// 登録クラウドブックイベントのハンドラ（の本体）複数登録.
    /// </summary>
    /// <param name="e"></param>
    private void HandleRegistCloudBookMultiEvent(IpcRemoteSyncObject.RegistCloudBookMultiEventArgs e)
    {
       // Same begin, event, completed bracket as the single registration, but handing over the
       // whole registBooks collection in one call.
       if (mBookShelfRepository != null)
       {
            mBookShelfRepository.NotifySyncEvent();

            mBookShelfRepository.NotifySyncEvent(e.registBooks);
            
            mBookShelfRepository.NotifySyncCompleted();
       }
    }
    /// <summary>
    /// ダウンロードリクエスト書き出しのイベントハンドラ
    /// </summary>
    /// <param name="e"></param>
    public void HandleReThrowDownloadRequest( IpcRemoteSyncObject.ReThrowDownloadRequestEventArgs e )
    {
       // The event arguments are not read; the handler only calls NotifySyncCancelled on the
       // repository, if one exists.
       if (mBookShelfRepository != null)
       {
           mBookShelfRepository.NotifySyncCancelled( );
       }
    }

    /// <summary>
    /// リモートオブジェクトを登録します
    /// </summary>
    /// <param name="obj">登録対象のオブジェクト</param>
    /// <param name="uuid">uuid</param>
    /// <param name="type">オブジェクトの型</param>
    public void PublishRemoteObject(MarshalByRefObject obj, string uuid, Type type)
    {
        // Keyed by URI: a second object for an existing URI is ignored rather than replacing the
        // first. Marshal runs before Add, so if Marshal throws the URI stays unrecorded and a
        // later call can try again.
        if (!mPublishedObjects.ContainsKey(uuid))
        {
            RemotingServices.Marshal(obj, uuid, type);
            mPublishedObjects.Add(uuid, obj);
        }
    }

    /// <summary>
    /// サインイン処理
    /// </summary>
    /// <param name="args"></param>
    private void SendLogin(IpcRemoteSyncObject.LoginEventArgs args)
    {
        Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "クライアントからサインイン通知を受信:" + args.MenberId);
        // Returns before the member ID is stored or the database activated.
        if (mLogonService == null)
        {
            return;
        }

        // Uses string value equality. Example: current null, incoming "A" gives true; a repeated
        // "A" gives false, so a re-login by the same member sends no account-changed notice.
        bool loginStatusChanged = true; 
        if (CurrentMemberId() == args.MenberId)
        {
            loginStatusChanged = false;
        }

        // The member ID is stored and its database activated before the server login, so both stay
        // set even when the login below fails.
        SetCurrentMemberId(args.MenberId);

        ShelfInitializer.ActivateDatabase(args.MenberId);

        // The account is refreshed before the password is read, so the password checked and
        // encrypted below is the refreshed one.
        AccountManager.RefreshAccount(false);

        bool loginResult=false;
        if (AccountManager.GetInstance().GetPassword() == null)
        {
            Trace.Info((int)EBOOK_LOG_CODE.ERROR_NECESAARY_PARAM, "password is null!!");
        }
        else
        {
            loginResult = mLogonService.login(args.MenberId, CryptoHelper.Encrypt(AccountManager.GetInstance().GetPassword()), args.Device);
        }
        // A null password also lands here. Returning skips the session token and the
        // account-changed notice.
        if (loginResult == false)
        {
            Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "サーバへのログインに失敗しました。");
            return;
        }

        //セッションIDを設定
        AccountManager.GetInstance().SetSessionToken(LoginServiceWrapper.getAssertionId());

        if (loginStatusChanged)
        {
            // 1 signals a successful login by a different member; the logout paths send 0.
            mIpcSyncObject.SyncAccountChanged(1);
        }
    }

    /// <summary>
    /// サインアウト通知のイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleLogoutEvent(IpcRemoteSyncObject.LogoutEventArgs args)
    {
        Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "クライアントからサインアウト通知を受信:" + (CurrentMemberId() ?? "null"));

        // With no member or no cloud book repository, the server logout is skipped: local sync is
        // stopped and cancelled and the client is told 0.
        if (CurrentMemberId() == null || AppSettings.GetCloudBookRepository() == null)
        {
            if (mBookShelfRepository != null)
            {
                mBookShelfRepository.DisposeSyncTimer();
                mBookShelfRepository.SetLibraryOwnerId(null);
                mBookShelfRepository.CancelSync();
            }
            mIpcSyncObject.SyncAccountChanged(0);
            return;
        }

        //サインアウト処理実行.
        SendLogout(args.RequestId);

        // Runs after SendLogout, which has already cancelled sync and cleared pending work; this
        // only stops the timer and clears the owner.
        if (mBookShelfRepository != null)
        {
            mBookShelfRepository.DisposeSyncTimer();
            mBookShelfRepository.SetLibraryOwnerId(null);
        }

        // Stored credentials are cleared after the server logout, since SendLogout does not read
        // them.
        AccountManager.ClearAccount();

        //サインアウト処理
        SetCurrentMemberId(null);
        
        // Clients receive 0 on both logout paths, whether or not the server logout succeeded.
        mIpcSyncObject.SyncAccountChanged(0);
    }

    /// <summary>
    /// サインアウト処理
    /// </summary>
    /// <param name="requestId"></param>
    private void SendLogout(string requestId)
    {
        // ログアウトをサーバに通知する.
        if (mLogonService == null)
        {
            // Returning here leaves the member ID set, but HandleLogoutEvent clears it afterwards
            // anyway.
            return;
        }

        //サーバへサインアウトのメッセージを送る
        if (mBookShelfRepository != null)
        {
            // Sync is cancelled before the server logout, and pending work is cleared after it.
            mBookShelfRepository.CancelSync();
        }

        // The client's request ID is passed through makeRequestId before it reaches the logout
        // call.
        bool logoutResult = mLogonService.logout(NetUtilityWrapper.makeRequestId(requestId));

        if (mBookShelfRepository != null)
        {
            mBookShelfRepository.ClearPending();
        }

        // Cleared whatever the logout result is.
        SetCurrentMemberId(null);

        if (logoutResult == false)
        {
            // getLastError fills innerMassage through the ref parameter; the error code is cast to
            // int and both are sent to the client.
            string innerMassage = string.Empty;
            CLI_API_ERRORCODE retval = mLogonService.getLastError(ref innerMassage);
            mIpcSyncObject.SyncErrorInfo((int)retval, innerMassage);
        }
    }

    /// <summary>
    /// データベース再接続処理
    /// </summary>
    /// <param name="args"></param>
    private void SendDatabaseConnect(IpcRemoteSyncObject.DatabaseConnectEventArgs args)
    {
        // The old repository's timer is disposed and its owner cleared before the field is
        // replaced by one for the new path.
        if (mBookShelfRepository != null)
        {
            mBookShelfRepository.DisposeSyncTimer();
            mBookShelfRepository.SetLibraryOwnerId(null);
        }

        mBookShelfRepository = new GarbeLiaSyncRepository(args.DatabasePath);
        // If this connect arrives before any login, the owner is set to null.
        mBookShelfRepository.SetLibraryOwnerId(CurrentMemberId());

        // The ADB path and member ID below are read from the user repository only after
        // ReregisterRepositories has run for the new path.
        AppSettings.SetDatabasePath(args.DatabasePath);
        ViewModelLocator.ReregisterRepositories();
        //削除を許可するディレクトリを登録します
        NativeInitializerWrapper.OverwriteDeletePermitDir(ViewModelLocator.GetUserRepository().GetADBPath());
        mBookShelfRepository.ApplyGraffitiLockFolder(ViewModelLocator.GetUserRepository().GetGcaMemberId());
    }

    /// <summary>
    /// DB更新開始のイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleBeginDBUpdateEvent(IpcRemoteSyncObject.BeginDBUpdateEventArgs args)
    {
        // Without a repository the begin is dropped, and the matching end is dropped at the same
        // check in HandleEndDBUpdateEvent.
        if (mBookShelfRepository == null)
        {
            return;
        }
        mBookShelfRepository.NotifySyncEvent();
    }

    /// <summary>
    /// DB更新終了のイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleEndDBUpdateEvent(IpcRemoteSyncObject.EndDBUpdateEventArgs args)
    {
        if (mBookShelfRepository == null)
        {
            return;
        }
        mBookShelfRepository.NotifySyncCompleted();
    }

    /// <summary>
    /// 強制同期処理開始のイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleForceSyncStartEvent(IpcRemoteSyncObject.ForceSyncStartEventArgs args)
    {
        Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "強制同期処理開始を受け取りました。");

        // A login is attempted only when no local account ID exists, after refreshing the account;
        // the device flag is fixed to false.
        if (AccountManager.GetInstance().GetAccountId() == null)
        {
            Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "localでのログインメンバが取得できませんでした");
            AccountManager.RefreshAccount(false);
            if (AccountManager.GetInstance().GetPassword() != null)
            {
                // The result is only logged; unlike SendLogin, no session token or member ID is
                // stored here.
                bool loginResult = mLogonService.login(AccountManager.GetInstance().GetAccountId(), CryptoHelper.Encrypt(AccountManager.GetInstance().GetPassword()), false);
                Trace.Info((int)EBOOK_LOG_CODE.SYNC_CONNECT, "login result = " + loginResult.ToString());
            }
            else
            {
                Trace.Error((int)EBOOK_LOG_CODE.SYNC_CONNECT, "失敗 : password is null");
            }
        }
        
        if (mBookShelfRepository != null)
        {
            // Reached whether or not the login above ran or succeeded.
            mBookShelfRepository.NotifySyncFailed();
        }
    }

    /// <summary>
    /// 予約同期実行のイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleTriggerSyncReservationEvent(IpcRemoteSyncObject.TriggerSyncReservationEventArgs args)
    {
        if (mBookShelfRepository != null)
        {
            // Sync is triggered at once through the repository; without a repository nothing
            // happens.
            mBookShelfRepository.ForceSyncAtOnce();
        }
    }

    /// <summary>
    /// 同期キャンセルのイベントハンドラ
    /// </summary>
    /// <param name="args"></param>
    private void HandleSyncCancelEvent(IpcRemoteSyncObject.SyncCancelEventArgs args)
    {
        if (mBookShelfRepository != null)
        {
            // The timer is stopped before the running sync is cancelled; the timer is stopped, not
            // disposed, unlike on logout or database switch.
            mBookShelfRepository.StopSyncTimer();
            mBookShelfRepository.CancelSync();
        }
    }
    #endregion


    #region 終了処理

    /// <summary>
    /// データベースの利用を終了します
    /// </summary>
    public void EndDatabaseUse()
    {
        if (mBookShelfRepository != null)
        {
            // Only the sync timer is disposed; the repository, member ID and IPC channel stay in
            // place.
            mBookShelfRepository.DisposeSyncTimer();
        }
    }

    /// <summary>
    /// リモートオブジェクトを終了します
    /// </summary>
    public void ShutdownIpc()
    {
        // Nothing happens if the channel was never started or was already shut down.
        if (mIpcServer != null)
        {
            String errorLog = String.Empty;

            //リモートオブジェクトを終了する
            try
            {
                // The first Disconnect that throws ends the loop, so later objects are skipped,
                // but the finally block still empties the dictionary.
                foreach (MarshalByRefObject irb in mPublishedObjects.Values)
                {
                    RemotingServices.Disconnect(irb);
                }
            }
            catch (Exception e)
            {
                errorLog += e.Message + System.Environment.NewLine;
            }
            finally
            {
                // 公開したリモートオブジェクトを解放します
                mPublishedObjects.Clear();
            }

            //チャネルの登録を解除します
            try
            {
                // Runs even when disconnecting failed, so a failure in one step does not block the
                // other.
                ChannelServices.UnregisterChannel(mIpcServer);
            }
            catch (Exception e)
            {
                errorLog += e.Message + System.Environment.NewLine;
            }
            finally
            {
                // Reset so a second ShutdownIpc does nothing and StartIpcServer can register a new
                // channel.
                mIpcServer = null;
            }

            //エラーメッセージが有れば例外発生
            if (string.IsNullOrEmpty(errorLog) == false)
            {
                // Thrown only after both steps have run, with one line of message text per caught
                // exception.
                throw new Exception(errorLog);
            }
        }
    }

    #endregion
}
