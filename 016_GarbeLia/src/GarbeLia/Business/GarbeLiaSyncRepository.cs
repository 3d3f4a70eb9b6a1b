/*
 * Connects a native sync engine wrapper to the rest of the app. The constructor plugs this
 * instance's methods into the wrapper's static callback slots. Most callbacks log and relay their
 * arguments to the IpcSyncHost singleton, while a few answer the engine's queries for the database
 * path, revision numbers and account credentials. Book and thumbnail download requests from sync
 * are relayed and also queued in static ID lists, and NotifySyncCancelled later checks which have
 * arrived and asks again for the rest. A static one-shot timer plus the SyncCount/bSyncing pair
 * decide when a sync-completed notice is sent, and since all of this state is static it is shared
 * by every instance.
 */
using Info.GarbeLia.Database;
using Info.GarbeLia.Sync;
using Dalneto.Utils.Diagnostics;
using GarbeLia.Two.Business;
using GarbeLia.Two.Model;
using GarbeLia.Two.SyncObject;
using GarbeLia.Two.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GarbeLia.Business
{
    /// <summary>
    /// 同期処理リポジトリ
    /// </summary>
    sealed partial class GarbeLiaSyncRepository : ISyncNotifier
    {
        #region field

        /// <summary>
        /// ログ出力ID
        /// </summary>
        private const int LOG_ID = 5000;

        /// <summary>
        /// 同期実行タイマー
        /// </summary>
        private static System.Timers.Timer SyncTimer = null; 

        /// <summary>
        /// 同期実行中フラグ
        /// </summary>
        static bool bSyncing = false; 
        /// <summary>
        /// 同期スキップカウンタ
        /// </summary>
        static int SyncCount = 0;
        /// <summary>
        /// ダウンロード対象のIDリスト
        /// </summary>
        static List<int> DownloadIdList = new List<int>();
        /// <summary>
        /// サムネイルダウンロード対象のIDリスト
        /// </summary>
        static List<int> DownloadThumbList = new List<int>();
        /// <summary>
        /// ダウンロード対象のリストを制御するためのオブジェクト
        /// </summary>
        static private object objDownloadLock = new object();
        /// <summary>
        /// サムネイルダウンロード対象のリストを制御するためのオブジェクト
        /// </summary>
        static private object objDownloadThumbLock = new object();
        /// <summary>
        /// 同期スキップカウンタと同期完了待ちタイマを制御するためのオブジェクト
        /// </summary>
        static private object objSyncLock = new object();
        /// <summary>
        /// サムネイルダウンロード申請を制御するためのオブジェクト
        /// </summary>
        static private object objThumbnailProcessLock = new object();
        /// <summary>
        /// ダウンロード申請を制御するためのオブジェクト
        /// </summary>
        static private object objDownloadApplyingLock = new object();
        /// <summary>
        /// サムネイル生成状態
        /// </summary>
        static bool ThumbnailProcessing = false;
        /// <summary>
        /// サムネイル生成状態を制御するためのオブジェクト
        /// </summary>
        static private Object ThumbnailMutex = new object();

        #endregion

        /// <summary>
        /// Wrapper created at the end of the constructor; ApplyGraffitiLockFolder tests it for
        /// null, and NotifySyncEvent() and CancelSync call cancel on it.
        /// </summary>
        GarbeLiaSyncWrapper _Agent;

        /// <summary>
        /// Instance fields start null, so the setup block runs on every construction. The callback
        /// slots are assigned through the type name, so building a second repository points them
        /// all at the newer instance, and the static bSyncing flag is reset for everyone.
        /// </summary>
        public GarbeLiaSyncRepository(string path)
        {
            if (_Agent == null)
            {
                bSyncing = false;
                SetSyncRepositry(path);

                // Status callbacks from the engine; slot names and handler names do not match
                // (onSyncBook goes to ForwardRemovedId, onSyncShelf to ForwardSyncBatch), so
                // follow this table when tracing a callback.
                GarbeLiaSyncWrapper.onSyncStart = new DelegateOnSyncStart(ForwardSyncedId);
                GarbeLiaSyncWrapper.onSyncShelf = new DelegateOnSyncShelf(ForwardSyncBatch);
                GarbeLiaSyncWrapper.onSyncBook = new DelegateOnSyncBook(ForwardRemovedId);
                GarbeLiaSyncWrapper.onSyncReadingInfo = new DelegateOnSyncReadingInfo(ForwardIdList);
                GarbeLiaSyncWrapper.onSyncAnnotation = new DelegateOnSyncAnnotation(ForwardAnnotationId);
                GarbeLiaSyncWrapper.onSyncProcess = new DelegateOnSyncProcess(ForwardPairIds);
                GarbeLiaSyncWrapper.onSyncCompleted = new DelegateOnSyncCompleted(CompleteSyncPair);

                // Queries the engine makes back: the database path is the folder given to the
                // constructor, and revisions are stored per library owner and bookshelf.
                GarbeLiaSyncWrapper.getDBPath = new DelegateGetDBPath(ProvideDatabasePath);
                GarbeLiaSyncWrapper.getLatestSyncRevision = new DelegateGetLatestSyncRevision(GetLatestRevision);
                GarbeLiaSyncWrapper.setLatestSyncRevision = new DelegateSetLatestSyncRevision(SetLatestRevision);

                // Credentials are read from the AccountManager singleton each time the engine
                // asks, so a re-login is picked up without rewiring.
                GarbeLiaSyncWrapper.getMemberId = new DelegateGetMemberId(GetMemberId);
                GarbeLiaSyncWrapper.getPassword = new DelegateGetPassword(GetPassword);
                GarbeLiaSyncWrapper.getAssertionId = new DelegateGetAssertionId(GetAssertionId);

                // Content callbacks; the thumbnail-upload and template-thumbnail slots go to
                // handlers that only log, the latter returning an empty string.
                GarbeLiaSyncWrapper.doDownloads = new DelegateDoDownloads(ForwardBookDownloads);
                GarbeLiaSyncWrapper.startThumbnailsDownload = new DelegateStartThumbnailsDownload(ForwardThumbnailDownloads);
                GarbeLiaSyncWrapper.startThumbnailUpload = new DelegateStartThumbnailUpload(NoteSyncEvent);
                GarbeLiaSyncWrapper.copyPreinContent = new DelegateCopyPreinContent(ForwardInfoAsync);
                GarbeLiaSyncWrapper.makeTemplateThumbnail = new DelegateMakeTemplateThumbnail(ResolveSyncKey);
                GarbeLiaSyncWrapper.onBackgroundChanged= new DelegateOnBackgroundChanged(ForwardBackgroundInfo);
                GarbeLiaSyncWrapper.onSyncStartReservationBooksDelivery = new DelegateOnSyncStartReservationBooksDelivery(ForwardIdListRemoval);

                // Built only after every slot above is assigned, so the slots are already set when
                // the wrapper is created.
                _Agent = new GarbeLiaSyncWrapper();
            }
        }

        
        /// <summary>
        /// Folder handed to the engine by ProvideDatabasePath; it is set only from the constructor
        /// argument.
        /// </summary>
        private string _SyncRepositryRoot;
        private void SetSyncRepositry(string path)
        {
            _SyncRepositryRoot = path;
        }
        private string GetSyncRepository()
        {
            return _SyncRepositryRoot;
        }

        /// <summary>
        /// 同期システムのドロワー用フォルダを設定
        /// </summary>
        /// <param name="path">フォルダパス</param>
        public void ApplyGraffitiLockFolder(string path)
        {
            // With no wrapper the folder is dropped; otherwise it goes to the wrapper's static
            // setter, so it applies process-wide rather than to this instance.
            if (_Agent == null)
            {
                return;
            }

            GarbeLiaSyncWrapper.SetGraffitiLockFolder(path);
        }

        /// <summary>
        /// ライブラリ所有者IDを取得する
        /// </summary>
        private string RetWorkingLibraryPath;
        /// <summary>
        /// Returns whatever SetLibraryOwnerId stored last, null before the first call;
        /// GetLatestRevision and SetLatestRevision use it as the account key, so it has to be set
        /// before the engine asks for revisions.
        /// </summary>
        public string GetLibraryOwnerId()
        {
            return RetWorkingLibraryPath;
        }
        public void SetLibraryOwnerId(string path)
        {
            RetWorkingLibraryPath = path;
        }

        #region 表紙関連

        /// <summary>
        /// 表紙のオリジナルサイズを設定する
        /// </summary>
        /// <param name="id">対象書誌ID</param>
        /// <param name="fp">オリジナルのファイルパス</param>
        public void NotifyThumbnailSize(int id, string fp)
        {
            // A null, empty or whitespace-only path records nothing.
            if (string.IsNullOrWhiteSpace(fp))
            {
                return;
            }
            try
            {
                // The Bitmap is never disposed, so the file may stay locked until it is collected.
                // A bad image raises ArgumentException, which is caught
                // below.
                Bitmap bmp = new Bitmap(fp);
                // The size is taken from the decoded image, then stored with the path; if the file
                // is missing or not a readable image nothing is stored and the call still returns
                // normally.
                int width = bmp.Width;
                int height = bmp.Height;
                SetOrgThumbnailSize(id, fp, width, height);
            }
            catch (FileNotFoundException)
            {
                // 何らかの理由で削除されちゃってた時は
                // 成功にしちゃってOK
            }
            catch (ArgumentException)
            {
                // 何らかの理由で壊れちゃってた時は
                // 成功にしちゃってOK
            }
        }
        /// <summary>
        /// 表紙のオリジナルサイズを設定する
        /// </summary>
        /// <param name="id">対象書誌ID</param>
        /// <param name="filePath">オリジナルのファイルパス</param>
        /// <param name="width">オリジナル表紙の幅</param>
        /// <param name="height">オリジナル表紙の高さ</param>
        private void SetOrgThumbnailSize(int id, string filePath, int width, int height)
        {
            // Pushes the book's cover path and pixel size into the common repository.
            ViewModelLocator.GetCommonRepository().UpdateThumbnail(id, filePath, width, height);
        }

        #endregion

        #region 同期実行制御

        /// <summary>
        /// 同期完了待ちタイマを停止する
        /// </summary>
        public void StopSyncTimer()
        {
            // Same as DisposeSyncTimer: the timer is thrown away, not paused, so a restart goes
            // through NotifyPleaseOnSyncTimerTimeup.
            DisposeSyncTimer();
        }

        /// <summary>
        /// 同期完了待ちタイマを破棄する
        /// </summary>
        public void DisposeSyncTimer()
        {
            Trace.Debug(LOG_ID, "ReserveNotifySyncEnd 0");
            // With no timer this only writes the trace. Setting the field to null is what allows
            // NotifyPleaseOnSyncTimerTimeup to build a new timer, since it only does so when the
            // field is null.
            if (SyncTimer != null)
            {
                SyncTimer.Dispose();
                SyncTimer = null;
            }
        }

        /// <summary>
        /// Sends a sync-completed notice unless a sync is running (bSyncing) or completion is
        /// suspended (SyncCount above zero); the work runs in SendSetSyncSucsess on a thread-pool
        /// task and the caller does not wait.
        /// </summary>
        public void NotifySyncFailed()
        {
            if (bSyncing)
            {
                // 既に処理中ならば何もしない(例外発生抑制)
                Trace.Info(LOG_ID, "SendSyncStart: already processing");
                return;

            }
            else if (SyncCount != 0)
            {
                Trace.Info(LOG_ID, "SendSyncStart: Synchronize Skip => " + SyncCount.ToString());
                return;
            }

            // 処理を開始する
            var task = new Task(SendSetSyncSucsess);
            task.Start();
        }
        /// <summary>
        /// NotifySyncFailed から起動されるスレッド
        /// </summary>
        private void SendSetSyncSucsess()
        {
            // Held on objSyncLock so it cannot interleave with ResumeSync. Disposing first keeps a
            // pending timer from sending a second notice; with no logged-in account nothing is
            // sent and the timer stays gone.
            lock (objSyncLock)
            {
                DisposeSyncTimer();

                if (AccountManager.GetInstance().GetAccountId() != null)
                {
                    // 15 is passed as wait, documented on NotifySyncEvent as the maximum wait in
                    // seconds.
                    NotifySyncEvent(15);
                }
            }
        }
        /// <summary>
        /// 同期完了待ちタイマ開始
        /// </summary>
        void NotifyPleaseOnSyncTimerTimeup()
        {
            // Nothing happens while a timer already exists, even one that has already fired, or
            // when no account is logged in.
            if (SyncTimer == null && AccountManager.GetInstance().GetAccountId() != null)
            {
                // 同期完了待ちタイマ開始
                Trace.Debug(LOG_ID, "Allday sync unlock = reserved timer start");

                // System.Timers.Timer takes the interval in milliseconds; with AutoReset false it
                // fires once, and Elapsed runs on a thread-pool thread.
                SyncTimer = new System.Timers.Timer(AppSettings.GetSyncCompleteWaitTime());
                SyncTimer.Elapsed += OnSyncTimerTimeup;
                SyncTimer.AutoReset = false;
                SyncTimer.Start();
            }
        }

        /// <summary>
        /// 同期完了待ちタイマ遮断
        /// </summary>
        public void SuspendSyncCompleteTimer()
        {
            // While completion is suspended the timer is left alone; ResumeSync starts it when the
            // count gets back to zero.
            if (0 < SyncCount)
            {
                Trace.Debug(LOG_ID, "Allday sync unlock = suspended : " + SyncCount.ToString());
                return;
            }
            // Dispose then create restarts the full wait, so of several quick calls only the last
            // timer fires. Example: a 5000 ms setting with calls at 0 and 3000 ms gives one notice
            // at about 8000 ms.
            DisposeSyncTimer();
            NotifyPleaseOnSyncTimerTimeup();
        }

        /// <summary>
        /// 同期完了待ちタイマ発生
        /// </summary>
        private void OnSyncTimerTimeup(object sender, System.EventArgs e)
        {
            // The fired timer is not cleared here, so SyncTimer stays non-null and no new timer
            // starts until DisposeSyncTimer runs.
            NotifySyncEvent(15);
        }

        /// <summary>
        /// 同期終了通知を送信する
        /// </summary>
        /// <param name="wait">最大待ち時間(秒)</param>
        public void NotifySyncEvent(int wait)
        {
            // Fire-and-forget: the caller returns at once, and an exception from
            // SendOnSyncCompleted stays inside the task.
            var task = new Task(() =>
            {
                SendOnSyncCompleted(wait);
            });
            task.Start();
        }

        #endregion

        #region Sync Callback

        /// <summary>
        /// The callbacks in this region run when the engine invokes them; each logs and passes its
        /// arguments to IpcSyncHost unchanged.
        /// </summary>
        public void ForwardSyncedId(int iLastRevision)
        {
            Trace.Debug(LOG_ID, "OnSyncStart LastRevision.{0}", iLastRevision);
            IpcSyncHost.GetInstance().NotifySyncStart(iLastRevision);
        }

        /// <summary>
        /// bookIds and orders are relayed as given; nothing here compares their lengths.
        /// </summary>
        public void ForwardSyncBatch(int id,
               int[] bookIds, int[] orders)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206076));
            IpcSyncHost.GetInstance().NotifySyncShelf(id, bookIds, orders);
        }

        public void ForwardRemovedId(int id)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206094));
            IpcSyncHost.GetInstance().NotifySyncBook(id);
        }

        public void ForwardIdList(int id,
               int[] bookIds)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206101));
            IpcSyncHost.GetInstance().NotifySyncReadingInfo(id, bookIds);
        }

        public void ForwardAnnotationId(int id)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206133));
            IpcSyncHost.GetInstance().NotifySyncAnnotation(id);
        }

        public void ForwardPairIds(int bookId, int id)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206166), bookId, id);
            IpcSyncHost.GetInstance().NotifySyncProcess(bookId, id);
        }

        /// <summary>
        /// Clearing bSyncing before relaying releases the spin loops in NotifySyncEvent() and
        /// ResumeSync and lets NotifySyncFailed act again.
        /// </summary>
        public void CompleteSyncPair(int syncStatus, int bookId)
        {
            bSyncing = false;
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206215), syncStatus, bookId);
            IpcSyncHost.GetInstance().NotifySyncCompleted(syncStatus, bookId);
        }

        public void ForwardBackgroundInfo(BackgroundInformationArrayWrapper[] infos)
        {
            Trace.Debug(LOG_ID, "OnSyncBook BackgroundChanged");

            // Runs synchronously, so local wallpaper cleanup is done before the change is relayed.
            DoOnBackgroundChanged(infos);

            // 新規＆編集情報を送信する
            IpcSyncHost.GetInstance().NotifyBackgroundChanged(infos);
        }

        public void ForwardIdListRemoval(int id, int[] bookIds)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905205805));
            IpcSyncHost.GetInstance().NotifyReservationBooksDelivery(id, bookIds);
        }

        private static void DoOnBackgroundChanged(BackgroundInformationArrayWrapper[] infos)
        {
            // A background whose URL does not start with the local wallpaper path has its stored
            // wallpaper deleted; the personal flag is true only for personal-type shelves.
            // string.StartsWith(string) compares culture-sensitively, and a null URL would throw
            // NullReferenceException.
            string localWallpaper = LibraryDatabaseWrapper.getLocalWallpaper();

            // ローカルの本棚背景のパスでない場合は
            // 本棚背景を消去する
            foreach (BackgroundInformationArrayWrapper info in infos)
            {
                if (!info.backgroundURL.StartsWith(localWallpaper))
                {
                    BookShelfInfo.DeleteWallpaper(
                        info.bookshelfId,
                        info.bsType == CLI_SYNC_BOOKSHELF_TYPE.CLI_SYNC_BOOKSHELF_TYPE_PERSONAL);
                }
            }
        }

        public string ProvideDatabasePath()
        {
            Trace.Debug(LOG_ID, "OnGetDBPath");
            // Returns the folder given to the constructor.
            return GetSyncRepository();
        }

        public long GetLatestRevision(int bookshelfId)
        {
            // Keyed by library owner ID and shelf ID; if SetLibraryOwnerId was never called, the
            // owner key is null.
            return ViewModelLocator.GetAccountsRevisionsDataRepository().GetRevision(GetLibraryOwnerId(), bookshelfId);
        }

        public void SetLatestRevision(int bookshelfId, long revno)
        {
            ViewModelLocator.GetAccountsRevisionsDataRepository().SetRevision(GetLibraryOwnerId(), bookshelfId, revno);
        }

        public string GetMemberId()
        {
            return AccountManager.GetInstance().GetAccountId();
        }

        public string GetPassword()
        {
            // An empty string is returned when there is no manager or no stored password.
            // Otherwise the SecureString is copied into an unmanaged BSTR and read into a managed
            // string, and the BSTR is zeroed and freed in finally even if the read throws.
            string password = string.Empty;
            if (AccountManager.GetInstance() != null &&
               AccountManager.GetInstance().GetPassword() != null)
            {
                var ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(AccountManager.GetInstance().GetPassword());
                try
                {
                    password =
                           System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr);
                }
            }
            return password;
        }
        public string GetAssertionId()
        {
            // The assertion ID handed to the engine is the account manager's status message.
            return AccountManager.GetInstance().GetStatusMessage();
        }

        #endregion

        #region Content Operation Callback

        private void DoDownloads(int contentVersion, string[] urls, int formatId, bool encrypt)
        {
            // The request is relayed first; the IsDownloadWhenSyncComplete check afterwards only
            // picks which trace line is written.
            IpcSyncHost.GetInstance().RequestDownload(contentVersion, urls, formatId, encrypt);
            if (!ViewModelLocator.GetUserRepository().IsDownloadWhenSyncComplete)
            {
                Trace.Debug(LOG_ID, "|SYNC| DoDownloads : check skip. download, downloading");
                return;

            }
            Trace.Debug(LOG_ID, "|SYNC| DoDownloads : check skip. download, not downloading");
        }

        public void ForwardBookDownloads(DownloadBookInfoWapper[] downloads)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905205978));
            // With the setting off, nothing is relayed or queued.
            if (!ViewModelLocator.GetUserRepository().IsDownloadWhenSyncComplete)
            {
                Trace.Debug(LOG_ID, "|SYNC| DoDownloads : check skip. download, downloading");
                return;
            }

            // 受け取ったIDを一旦蓄積しておき、まとめてダウンロードを依頼する
            lock (objDownloadApplyingLock)
            {
                // Only the first entry is sent as a single full request with its URLs; every ID is
                // queued in DownloadIdList for NotifySyncCancelled and also sent in one batch.
                // Example: IDs 7 and 9 give RequestDownload for 7, a queue that gains 7 and 9, and
                // RequestDownloads([7, 9]). An empty array makes downloadLog[0] throw
                // ArgumentOutOfRangeException before the batch call.
                bool first = true;
                List<int> downloadLog = new List<int>();
                foreach (DownloadBookInfoWapper d in downloads)
                {
                    if (first)
                    {
                        IpcSyncHost.GetInstance().RequestDownload(d.bookId, d.urls, d.formatId, d.encrypt);
                        first = false;
                    }
                    downloadLog.Add(d.bookId);
                    // The inner lock guards the shared list against NotifySyncCancelled and
                    // ClearDownloadControl; objDownloadApplyingLock only keeps whole batches from
                    // interleaving.
                    lock (objDownloadLock)
                    {
                        DownloadIdList.Add(d.bookId);
                    }
                }
                Trace.Debug(LOG_ID, $"|SYNC| DoDownloads {downloadLog.Count} {downloadLog[0]}");
                IpcSyncHost.GetInstance().RequestDownloads(downloadLog.ToArray());
            }
        }

        public void ForwardDownloadUrl(int bookId, string downloadURL, bool isNotSyncComplete, int thumbType)
        {
            Trace.Debug(LOG_ID, "|SYNC| DoThumbnailDownload");
            // Sends the book ID and URL as one thumbnail request.
            IpcSyncHost.GetInstance().RequestThumbnailDownload(bookId, downloadURL);
        }

        public void ForwardThumbnailDownloads(DownloadThumbnailInfoWapper[] thumbInfo)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206604));

            lock (objThumbnailProcessLock)
            {
                // Same pattern as ForwardBookDownloads but without the setting check: the first
                // entry goes out alone, every ID is queued in DownloadThumbList, and bookIDs and
                // downloadURLs stay index-aligned for the batch. An empty array throws at
                // bookIDs[0].
                bool bFirst = true;
                List<int> bookIDs = new List<int>();
                List<string> downloadURLs = new List<string>();
                foreach (var ti in thumbInfo)
                {
                    if (true == bFirst)
                    {
                        IpcSyncHost.GetInstance().RequestThumbnailDownload(ti.bookId, ti.downloadURL);
                        bFirst = false;
                    }
                    bookIDs.Add(ti.bookId);
                    downloadURLs.Add(ti.downloadURL);
                    lock (objDownloadThumbLock)
                    {
                        DownloadThumbList.Add(ti.bookId);
                    }
                }

                Trace.Debug(LOG_ID, $"|SYNC| DoThumbnailDownload {bookIDs.Count} {bookIDs[0]}");

                IpcSyncHost.GetInstance().RequestThumbnailsDownload(bookIDs.ToArray(), downloadURLs.ToArray());
            }
        }

        public void NoteSyncEvent(int bookId, string path)
        {
            // Registered as the thumbnail-upload callback; it only writes a trace.
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206663));
        }

        public void ForwardInfoAsync(string[] resourcePaths)
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206716));
            // MakeTemplateThumbnails runs on a background task, so the engine's callback returns
            // before the thumbnails exist.
            new Task(() => MakeTemplateThumbnails(resourcePaths)).Start();
        }

        public string ResolveSyncKey(int bookId, string source, string destination)
        {
            // Registered as the template-thumbnail callback; it logs and returns an empty string
            // without touching any file.
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206745));
            return string.Empty;
        }

        #endregion

        #region Sync Device Callback

        public void NotifySyncEvent(string primaryText, string secondaryText, int code)
        {
            // Both overloads start the handler on a new task and return at once.
            new Task(() => OnRegistCloudBook(primaryText, secondaryText, code)).Start();
        }

        public void NotifySyncEvent(List<IpcRemoteSyncObject.RegistCloudBookEventArgs> cloudBookEvents)
        {
            new Task(() => OnRegistCloudBooks(cloudBookEvents)).Start();
        }

        #endregion

        #region 処理結果チェック + 結果受信処理 callback)

        /// <summary>
        /// ダウンロード情報チェック用キック
        /// </summary>
        public void NotifySyncCancelled()
        {
            // The flag keeps a second check from starting while one is running.
            if (ThumbnailProcessing)
            {
                return;
            }

            Trace.Debug(LOG_ID, "Check Book Download Result");
            // With both queues empty there is nothing to check.
            if (DownloadIdList.Count == 0 && DownloadThumbList.Count == 0)
            {
                return;
            }

            lock (ThumbnailMutex)
            {
                ThumbnailProcessing = true;
            }

            try
            {
                // Builds the union of both queues without duplicates. Example: DownloadIdList {1,
                // 2} and DownloadThumbList {2, 3} give {1, 2, 3}.
                List<int> ackDownloadIdList = new List<int>();
                ackDownloadIdList.AddRange(DownloadIdList);

                // 書籍 or サムネイル
                // 何れかの指示を受信した書籍ＩＤ群
                foreach (int ackId in DownloadThumbList)
                {
                    if (!ackDownloadIdList.Contains(ackId))
                    {
                        ackDownloadIdList.Add(ackId);
                    }
                }

                ILibraryRepository lR = ViewModelLocator.GetLibraryRepository();
                // Every early return and the catch clear ThumbnailProcessing; if it stayed set,
                // every later check would return at the top.
                if (lR == null)
                {
                    lock (ThumbnailMutex)
                    {
                        ThumbnailProcessing = false;
                    }
                    return;
                }
                IViewerRepository vr = ViewModelLocator.GetViewerRepository();
                if (vr == null)
                {
                    lock (ThumbnailMutex)
                    {
                        ThumbnailProcessing = false;
                    }
                    return;
                }

                foreach (int id in ackDownloadIdList)
                {
                    // A book counts as received when its first page path is non-blank and it is
                    // downloaded or in one of the three increase states; only then is it removed
                    // from DownloadIdList. An empty path array throws at index 0, and the catch
                    // clears the flag and rethrows.
                    string[] orgPageImgs = vr.GetFilePaths(id);

                    OneBookInfo org = lR.GetBookInformation(id);
                    if (orgPageImgs != null && !string.IsNullOrWhiteSpace(orgPageImgs[0]))
                    {
                        // 成功
                        if (org.Downloaded ||
                            org.DownloadStatusInt == (int)eCdtContentDownloadStatus.CDT_CDS_INCREASING ||
                            org.DownloadStatusInt == (int)eCdtContentDownloadStatus.CDT_CDS_INCREASED ||
                            org.DownloadStatusInt == (int)eCdtContentDownloadStatus.CDT_CDS_INCREASE_INTERRUPTED
                            )
                        {
                            if (DownloadIdList.Contains(id))
                            {
                                lock (objDownloadLock)
                                {
                                    // 受信済みコンテンツから削除する
                                    DownloadIdList.Remove(id);
                                }
                            }
                        }
                    }

                    // The thumbnail counts as received once the book has an original thumbnail,
                    // whatever its page state.
                    if (org.HasOrgThumnail && DownloadThumbList.Contains(id))
                    {
                        // 受信済みサムネから削除する
                        lock (objDownloadThumbLock)
                        {
                            DownloadThumbList.Remove(id);
                        }
                    }
                }

                // Whatever is left is requested again. Continuing the example: if book 1 arrived
                // and book 2 has its thumbnail, downloads are re-sent for {2} and thumbnails for
                // {3}.
                if (0 < DownloadIdList.Count)
                {
                    Trace.Debug(LOG_ID, $"|SYNC| DoDownloads {DownloadIdList.Count} {DownloadIdList[0]}");

                    // もしかするとダウンロード失敗しているかもしれない
                    IpcSyncHost.GetInstance().RequestDownloads(DownloadIdList.ToArray());
                }
                if (0 < DownloadThumbList.Count)
                {
                    // new string[n] holds nulls, so the repeated thumbnail request carries IDs
                    // without URLs.
                    string[] emptyStrings = new string[DownloadThumbList.Count];

                    Trace.Debug(LOG_ID, $"|SYNC| DoThumbnailDownload {DownloadThumbList.Count} {DownloadThumbList[0]}");

                    // もしかするとダウンロード失敗しているかもしれない
                    IpcSyncHost.GetInstance().RequestThumbnailsDownload(DownloadThumbList.ToArray(), emptyStrings);
                }
            }
            catch (Exception e)
            {
                lock (ThumbnailMutex)
                {
                    ThumbnailProcessing = false;
                }
                throw e;
            }
            lock (ThumbnailMutex)
            {
                ThumbnailProcessing = false;
            }
        }

        /// <summary>
        /// ダウンロード関連依頼のリセット
        /// </summary>
        private void ClearDownloadControl()
        {
            // Each list is cleared under the same lock its producers use; afterwards
            // NotifySyncCancelled returns early until new requests arrive.
            lock (objDownloadLock)
            {
                DownloadIdList.Clear();
            }
            lock (objDownloadThumbLock)
            {
                DownloadThumbList.Clear();
            }
        }

        #endregion

        #region 後片付け

        /// <summary>
        /// Suspends completion notices and cancels the running sync, then blocks the caller until
        /// bSyncing is false. Each call raises SyncCount by one and needs a matching
        /// NotifySyncCompleted. Example: two calls give SyncCount 2; the first resume brings it to
        /// 1 with no timer, and the second brings it to 0 and starts the wait timer.
        /// </summary>
        public void NotifySyncEvent()
        {
            Trace.Debug(LOG_ID, "GarbeLiaSyncRepository.Dispose");

            DisposeSyncTimer(); // タイマの解除
            _Agent.cancel();

            // 同期処理の終了を待つ
            var task = Task.Factory.StartNew(
                                delegate
                                {
                                    lock (objSyncLock)
                                    {
                                        // Raised before the wait, so NotifySyncFailed and
                                        // SuspendSyncCompleteTimer stop acting at once.
                                        SyncCount++;
                                    }
                                    // Polls every millisecond; CompleteSyncPair and the
                                    // constructor are what clear the flag here.
                                    while (bSyncing)
                                    {
                                        System.Threading.Thread.Sleep(1);
                                    }
                                    Trace.Debug(LOG_ID, "Sync Count:" + SyncCount);
                                },
                                CancellationToken.None,
                                TaskCreationOptions.None,
                                TaskScheduler.Default);
            // Wait makes the whole method synchronous even though the loop runs on a task.
            task.Wait();
        }

        public void NotifySyncCompleted()
        {
            Trace.Debug(LOG_ID, StringDecoder.GetString(-905206360));

            // ResumeSync runs on the default scheduler, and the caller does not wait for it.
            Task.Factory.StartNew(
                                ResumeSync,
                                CancellationToken.None,
                                TaskCreationOptions.None,
                                TaskScheduler.Default);
        }

        #endregion
        #region Aldebaran align repository facade functions

        public void ClearPending()
        {
            // Drops both queued ID lists, so earlier requests are no longer re-sent by
            // NotifySyncCancelled.
            ClearDownloadControl();
        }
        public void CancelSync()
        {
            // Cancels through the wrapper without changing SyncCount or the timer.
            _Agent.cancel();
        }

        private void ResumeSync()
        {
            // The lock is held during the spin, so SendSetSyncSucsess and other resumes wait until
            // the running sync finishes.
            lock (objSyncLock)
            {
                while (bSyncing)
                {
                    System.Threading.Thread.Sleep(1);
                }
                // An unmatched resume is logged and ignored, which keeps the count from going
                // below zero.
                if (SyncCount == 0)
                {
                    Trace.Warn(LOG_ID, StringDecoder.GetString(-905206428));
                    return;
                }
                // Only the resume that brings the count to zero starts the wait timer, and only if
                // none exists and an account is logged in.
                if (--SyncCount == 0)
                {
                    NotifyPleaseOnSyncTimerTimeup();
                    Trace.Debug(LOG_ID, StringDecoder.GetString(-905206496) + SyncCount);
                }
            }
        }


        #endregion
    }
}
