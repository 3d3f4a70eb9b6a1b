/*
 * Links two sides of the program through one shared remoting object, which derives from
 * MarshalByRefObject and has an infinite lifetime, so every caller reaches the same instance.
 * Methods such as Login, DatabaseConnect or SyncCancel raise a matching event at once,
 * synchronously. For each other kind of notification, a listener identified by a pid calls a
 * ...Request method, which registers a fresh AutoResetEvent in that kind's dictionary and blocks.
 * The matching notifying method stores one shared payload field, sets every registered event and
 * empties the dictionary, and each woken listener returns that field. CancelWait frees one pid
 * from all seventeen dictionaries, and every registration, notification and cancel locks on the
 * instance itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GarbeLia.Two.SyncObject
{
    /// <summary>
    /// Serializable record for one bookshelf affected by a background change; BackgroundChanged
    /// stores a list of these, and RegistBackgroundChangedRequest hands that list to each waiting
    /// pid.
    /// </summary>
    [Serializable]
    public class BackgroundChangedBookshelf
    {
        /// <summary>
        /// BookshelfID starts at -1, so an instance built without arguments carries no usable id;
        /// Smartbookshelf keeps its default of false.
        /// </summary>
        public BackgroundChangedBookshelf() { BookshelfID = -1; }

        /// <summary>
        /// Fills both fields at once, e.g. (12, true) gives BookshelfID 12 with Smartbookshelf set.
        /// </summary>
        public BackgroundChangedBookshelf(int bsId, bool isSmart)
        {
            BookshelfID     = bsId;
            Smartbookshelf  = isSmart;
        }

        public int BookshelfID { get; set; }
        public bool Smartbookshelf { get; set; }
    }

    /// <summary>
    /// 同期モジュールとやり取りを行うためのRemoteObject
    /// </summary>
    public class IpcRemoteSyncObject : MarshalByRefObject
    {
        #region Eventクラス
        /// <summary>
        /// イベント用Delegateクラスの定義
        /// </summary>
        public delegate void DatabaseConnectEventHandler(DatabaseConnectEventArgs e);
        /// <summary>
        /// Every handler delegate takes only its args object and no sender, and each is invoked
        /// synchronously by the public method of the same name below, so an exception thrown by a
        /// handler reaches that method's caller.
        /// </summary>
        public delegate void LoginEventHandler(LoginEventArgs e);
        public delegate void LogoutEventHandler(LogoutEventArgs e);
        public delegate void RegistCloudBookEventHandler(RegistCloudBookEventArgs e);
        public delegate void RegistCloudBookMultiEventHandler(RegistCloudBookMultiEventArgs e);
        public delegate void ReThrowDownloadRequestEventHandler(ReThrowDownloadRequestEventArgs e);

        /// <summary>
        /// Raised by BeginDBUpdate and EndDBUpdate; nothing in this class pairs the two, so their
        /// order is up to the callers.
        /// </summary>
        public delegate void BeginDBUpdateEventHandler(BeginDBUpdateEventArgs e);
        public delegate void EndDBUpdateEventHandler(EndDBUpdateEventArgs e);

        /// <summary>
        /// Raised by ForceSyncStart with an empty args object.
        /// </summary>
        public delegate void ForceSyncStartEventHandler(ForceSyncStartEventArgs e);

        /// <summary>
        /// Raised by TriggerSyncReservation; like ForceSyncStart it carries no data.
        /// </summary>
        public delegate void TriggerSyncReservationEventHandler(TriggerSyncReservationEventArgs e);

        /// <summary>
        /// Raised by SyncCancel, which carries no data either.
        /// </summary>
        public delegate void SyncCancelEventHandler(SyncCancelEventArgs e);

        /// <summary>
        /// Used by OnAccountChanged; the integer passed to SyncAccountChanged reaches waiters
        /// through SyncAccountChangedRequest, not through this event.
        /// </summary>
        public delegate void AccountChangedEventHandler(AccountChangedEventArgs e);

        #region LoginEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class LoginEventArgs : EventArgs
        {
            /// <summary>
            /// Set from Login's memberId argument.
            /// </summary>
            public string MenberId { get; set; }
            /// <summary>
            /// Set from Login's device flag.
            /// </summary>
            public bool Device { get; set; }
        }
        #endregion

        #region LogoutEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class LogoutEventArgs : EventArgs
        {
            /// <summary>
            /// Set from Logout's requestId argument.
            /// </summary>
            public string RequestId { get; set; }
        }
        #endregion

        #region MergeEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class BeginDBUpdateEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Carries no data; raising the event is itself the signal, as with BeginDBUpdateEventArgs.
        /// </summary>
        public class EndDBUpdateEventArgs : EventArgs
        {
        }
        #endregion

        #region DatabaseConnectEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class DatabaseConnectEventArgs : EventArgs
        {
            /// <summary>
            /// Set from DatabaseConnect's databasePath argument, unchanged.
            /// </summary>
            public string DatabasePath { get; set; }
        }
        #endregion

        #region RegistCloudBookEventArgs
        /// <summary>
        /// Serializable and not derived from EventArgs, so instances can pass by value between
        /// processes, as RegistCloudBookMulti's list argument must.
        /// </summary>
        [Serializable]
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class RegistCloudBookEventArgs
        {
            /// <summary>
            /// From RegistCloudBook's programId, or filled in by the caller when building entries
            /// for a list.
            /// </summary>
            public string ProgramId { get; set; }
            public string BookSyncID { get; set; }
            /// <summary>
            /// An integer passed through unchanged; this class gives it no meaning.
            /// </summary>
            public int ContentType { get; set; }
        }
        #endregion

        #region RegistCloudBookMultiEventArgs
        /// <summary>
        /// Wraps the list given to RegistCloudBookMulti, so OnRegistCloudBookMulti handlers receive
        /// every book in one call.
        /// </summary>
        [Serializable]
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class RegistCloudBookMultiEventArgs
        {
            /// <summary>
            /// Holds the list reference exactly as received; an empty or null list is passed on
            /// unchanged.
            /// </summary>
            public List<RegistCloudBookEventArgs> registBooks { get; set; }
        }
        #endregion

        #region ReThrowDownloadRequestEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class ReThrowDownloadRequestEventArgs : EventArgs
        {
        }
        #endregion

        #region ForceSyncStartEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class ForceSyncStartEventArgs : EventArgs
        {
        }
        #endregion

        #region TriggerSyncReservationEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class TriggerSyncReservationEventArgs : EventArgs
        {
        }
        #endregion

        #region SyncCancelEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class SyncCancelEventArgs : EventArgs
        {
        }
        #endregion

        #region AccountChangedEventArgs
        /// <summary>
        /// EventArgsクラス
        /// </summary>
        public class AccountChangedEventArgs : EventArgs
        {
        }
        #endregion
        #endregion

        #region Statusクラス

        #region SyncCompleteStatus
        /// <summary>
        /// Payload kept in syncCompleteStatus by SyncCompleted and returned to every pid waiting in
        /// SyncCompletedRequest; this class defines no meaning for either integer.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 同期完了通知で通信をするstatusクラス
        /// </summary>
        public class SyncCompleteStatus
        {
            /// <summary>
            /// The only constructor, so a status always carries both values, e.g. (1, 0) gives type
            /// 1 and result 0.
            /// </summary>
            public SyncCompleteStatus(int type, int result)
            {
                this.type   = type;
                this.result = result;
            }
            /// <summary> 同期種別  /// </summary>
            public int type { get; set; }
            /// <summary> 同期結果  /// </summary>
            public int result { get; set; }
        }

        #endregion SyncCompleteStatus

        #region SyncShelfStatus
        /// <summary>
        /// Payload stored by SyncShelf and returned from SyncShelfRequest to each waiter.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 同期した本棚情報を同期モジュールからアプリケーションに伝えるstatusクラス
        /// </summary>
        public class SyncShelfStatus
        {
            /// <summary>
            /// Keeps both array references as passed; a null array stays null and an empty one
            /// stays empty.
            /// </summary>
            public SyncShelfStatus(int result, int[] updatedBookShelfIds, int[] updatedSmartShelfId)
            {
                Result              = result;
                UpdatedBookShelfIds = updatedBookShelfIds;
                UpdatedSmartShelfId = updatedSmartShelfId;
            }
            /// <summary>
            /// 同期結果
            /// </summary>
            public int Result { get; set; }
            /// <summary>
            /// うち、更新した本棚のIDの配列。（プロバイダ上に追加した行IDは含まれない）
            /// </summary>
            public Int32[] UpdatedBookShelfIds { get; set; }
            /// <summary>
            /// 更新したスマート本棚のIDの配列。（プロバイダ上に追加した行IDは含まれない）
            /// </summary>
            public Int32[] UpdatedSmartShelfId { get; set; }
        }
        #endregion SyncShelfStatus

        #region SyncReadingInfoStatus
        /// <summary>
        /// Payload stored by SyncReadingInfo and returned from SyncReadingInfoRequest.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 同期した読書情報を同期モジュールからアプリケーションに伝えるstatusクラス
        /// </summary>
        public class SyncReadingInfoStatus
        {
            /// <summary>
            /// Stores the array reference as given; null remains null.
            /// </summary>
            public SyncReadingInfoStatus(int result, int[] updatedReadingBooks)
            {
                Result             = result;
                UpdatedReadingBooks = updatedReadingBooks;
            }
            /// <summary>
            /// 同期結果
            /// </summary>
            public int Result { get; set; }
            /// <summary>
            /// うち、更新した本棚情報のテキーの配列。（プロバイダ上に追加した行IDは含まれない）
            /// </summary>
            public Int32[] UpdatedReadingBooks { get; set; }
        }
        #endregion SyncReadingInfoStatus

        #region RegistSyncProcessStatus
        /// <summary>
        /// Payload stored by SyncProcess and returned from SyncProcessRequest, holding a type and a
        /// progress value.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 進捗情報を伝えるstatusクラス
        /// </summary>
        public class RegistSyncProcessStatus
        {
            /// <summary>
            /// Leaves Type and Process at 0.
            /// </summary>
            public RegistSyncProcessStatus()
            {
            }

            /// <summary>
            /// Used by SyncProcess, e.g. (2, 50) gives Type 2 and Process 50.
            /// </summary>
            public RegistSyncProcessStatus(int type, int process)
            {
                Type    = type;
                Process = process;
            }
            /// <summary>
            /// 同期種別
            /// </summary>
            public int Type { get; set; }
            /// <summary>
            /// 進捗情報
            /// </summary>
            public int Process { get; set; }
        }
        #endregion RegistSyncProcessStatus

        #region RegistCloudbookCompletedStatus
        /// <summary>
        /// Payload stored by RegistCloudbookCompleted for RegistCloudbookCompletRequest, and also
        /// the element type of the list inside RegistMultiCloudbookCompletedStatus.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 進捗情報を伝えるstatusクラス
        /// </summary>
        public class RegistCloudbookCompletedStatus
        {
            /// <summary>
            /// RegisteredProgramId stays null with this constructor.
            /// </summary>
            public RegistCloudbookCompletedStatus()
            {
                RegisteredBookId = -1;      // 登録失敗時に備えてあらじめ不正な値を設定
            }

            /// <summary>
            /// The overload RegistCloudbookCompleted uses; both values are copied in as given.
            /// </summary>
            public RegistCloudbookCompletedStatus(string programId, int bookId)
            {
                RegisteredProgramId = programId;
                RegisteredBookId    = bookId;
            }
            /// <summary>
            /// 登録したクラウド本のプログラムID
            /// </summary>
            public string RegisteredProgramId { get; set; }
            /// <summary>
            /// 登録したクラウド本のID
            /// </summary>
            public int RegisteredBookId { get; set; }
        }

        /// <summary>
        /// Payload stored by RegistMultiCloudbookCompleted and returned from
        /// RegistMultiCloudbookCompletRequest, wrapping a list of single-book results.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 進捗情報を伝えるstatusクラス
        /// </summary>
        public class RegistMultiCloudbookCompletedStatus
        {
            /// <summary>
            /// Public field rather than property; holds whatever list the constructor received.
            /// </summary>
            public List<RegistCloudbookCompletedStatus> _registCompletedList = null;

            public RegistMultiCloudbookCompletedStatus(List<RegistCloudbookCompletedStatus> list)
            {
                _registCompletedList = list;
            }
        }
        #endregion RegistCloudbookCompletedStatus

        #region DeliveryStartBooksData
        /// <summary>
        /// Payload stored by ReservationBooksDelivery and returned from
        /// RegistReservationBooksDeliveryRequest.
        /// </summary>
        [Serializable]
        /// <summary>
        /// まもなく購入可能商品の配信開始通知のstatusクラス
        /// </summary>
        public class DeliveryStartBooksData
        {
            /// <summary>
            /// BookIdList stays null with this constructor, so readers of such an instance must
            /// expect no list.
            /// </summary>
            public DeliveryStartBooksData()
            {
                BookDeliveryResult = -1;      // 失敗時に備えてあらじめ不正な値を設定
            }

            public DeliveryStartBooksData(int result, int[] deliveryStartBooks)
            {
                BookDeliveryResult = result;
                // Copies the array into a new list, e.g. {7, 9} becomes a list holding 7 and 9; a
                // null array makes the List constructor throw ArgumentNullException.
                BookIdList = new List<int>(deliveryStartBooks);
            }
            /// <summary>
            /// アプリケーションに送る配信成功/失敗コード
            /// </summary>
            public int BookDeliveryResult { get; set; }
            /// <summary>
            /// アプリケーションに送る配信開始商品のBookIDのリスト
            /// </summary>
            public List<int> BookIdList { get; set; }
        }

        #endregion DeliveryStartBooksData

        #region SyncErrorInfoStatus
        /// <summary>
        /// Payload stored by SyncErrorInfo and returned from SyncErrorInfoRequest.
        /// </summary>
        [Serializable]
        /// <summary>
        /// 同期処理中に発生したエラーのエラーコードとエラーメッセージを伝えるstatusクラス
        /// </summary>
        public class SyncErrorInfoStatus
        {
            /// <summary>
            /// Both values are required; the message is kept as given, null included.
            /// </summary>
            public SyncErrorInfoStatus(int errorCode, string errorMessage)
            {
                ErrorCode       = errorCode;
                ErrorMessage    = errorMessage;
            }
            /// <summary>
            /// エラーコード
            /// </summary>
            public int ErrorCode { get; set; }
            /// <summary>
            /// エラーメッセージ（プログラム組み込み用）
            /// </summary>
            public string ErrorMessage { get; set; }
        }
        #endregion SyncErrorInfoStatus

        #region StartDownloadStatus
        /// <summary>
        /// Payload of StartDownload for StartDownloadRequest, using public fields instead of
        /// properties.
        /// </summary>
        [Serializable]
        public class StartDownloadStatus
        {
            public int      bookId;
            /// <summary>
            /// An array, so one download entry can carry several URLs; the reference is stored as
            /// passed.
            /// </summary>
            public string[] url;
            public int      formatId;
            public bool     encrypt;

            /// <summary>
            /// Takes the four StartDownload arguments in the same order.
            /// </summary>
            public StartDownloadStatus(int bookId, string[] url, int formatId, bool encrypt)
            {
                this.bookId     = bookId;
                this.url        = url;
                this.formatId   = formatId;
                this.encrypt    = encrypt;
            }
        }
        #endregion StartDownloadStatus

        #region DoDownloadsStatus
        /// <summary>
        /// Payload of DoDownloads, returned from DoDownloadsRequest.
        /// </summary>
        [Serializable]
        public class DoDownloadsStatus
        {
            /// <summary>
            /// Book ids in the order DoDownloads received them.
            /// </summary>
            public int[] BookIds;
            public DoDownloadsStatus(int[] bookIds)
            {
                BookIds = bookIds;
            }
        }
        #endregion DoDownloadsStatus


        #region StartThumbnailDownloadStatus
        /// <summary>
        /// Payload of StartThumbnailDownload: one book id and one URL.
        /// </summary>
        [Serializable]
        public class StartThumbnailDownloadStatus
        {
            public int      bookId;
            public string   url;

            public StartThumbnailDownloadStatus(int bookId, string url)
            {
                this.bookId = bookId;
                this.url = url;
            }
        }
        #endregion StartThumbnailDownloadStatus

        #region DoThumbnailsDownloadStatus
        /// <summary>
        /// Payload of DoThumbnailsDownload, holding two arrays side by side.
        /// </summary>
        [Serializable]
        public class DoThumbnailsDownloadStatus
        {
            public int[]    BookIds;
            public string[] urls;

            /// <summary>
            /// Stores both arrays as given; pairing BookIds[i] with urls[i] by position is left to
            /// the caller.
            /// </summary>
            public DoThumbnailsDownloadStatus(int[] bookIds, string[] urls)
            {
                BookIds         = bookIds;
                this.urls       = urls;
            }
        }
        #endregion DoThumbnailsDownloadStatus

        #endregion Statusクラス

        #region #Eventインスタンス
        /// <summary>
        /// DBコネクト要求時に発生するイベント
        /// </summary>
        public event DatabaseConnectEventHandler OnDatabaseConnect;
        /// <summary>
        /// ログイン時に発生するイベント
        /// </summary>
        public event LoginEventHandler OnLogin;
        /// <summary>
        /// ログアウト時に発生するイベント
        /// </summary>
        public event LogoutEventHandler OnLogout;
        /// <summary>
        /// クラウド本検知時登録要求発生時に発生するイベント
        /// </summary>
        public event RegistCloudBookEventHandler OnRegistCloudBook;
        /// <summary>
        /// クラウド本検知時登録要求発生時に発生するイベント
        /// </summary>
        public event RegistCloudBookMultiEventHandler OnRegistCloudBookMulti;
        /// <summary>
        /// ダウンロード状態再送信要求発生時に発生するイベント
        /// </summary>
        public event ReThrowDownloadRequestEventHandler OnReThrowDownloadRequest;

        /// <summary>
        /// DB更新開始通知時に発生するイベント
        /// </summary>
        public event BeginDBUpdateEventHandler OnBeginDBUpdate;
        /// <summary>
        /// DB更新終了通知時に発生するイベント
        /// </summary>
        public event EndDBUpdateEventHandler OnEndDBUpdate;

        /// <summary>
        /// Raised by ForceSyncStart; like the other events, a handler has to be attached before the
        /// raising method is called, since each is invoked directly.
        /// </summary>
        public event ForceSyncStartEventHandler OnForceSyncStart;

        /// <summary>
        /// データベース移行が完了した際に同期開始を促すイベント
        /// </summary>
        public event TriggerSyncReservationEventHandler OnTriggerSyncReservation;

        /// <summary>
        /// 同期キャンセルが配信された時に発生するイベント
        /// </summary>
        public event SyncCancelEventHandler OnSyncCancel;

        /// <summary>
        /// 商品が付与された時に発生するイベント
        /// </summary>
        public event AccountChangedEventHandler OnAccountChanged;
        #endregion
        #region # AutoResetEvent対象クラスインスタンス
        /// <summary>
        /// One dictionary per notification kind, mapping a pid to the AutoResetEvent its current
        /// waiter blocks on. Entries are added only by the ...Request methods and removed by the
        /// matching notifier or by CancelWait, all under lock(this); registration assigns through
        /// the indexer, so a pid holds at most one entry per dictionary.
        /// </summary>
        private Dictionary<int, AutoResetEvent> autoResetListSyncCompleted = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncStartRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncShelfCompleted = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncBookRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncReadingInfoCompleted = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncAnnotationRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncProcessRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListAccountChangedRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListRegistCloudbookCompleted = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListRegistMultiCloudbookCompleted = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListBackgourndChangedRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListDeliveryStartBooksRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> autoResetListSyncErrorHappened = new Dictionary<int, AutoResetEvent>();

        /// <summary>
        /// Download waiters use the same pid-to-event scheme, and CancelWait releases them too.
        /// </summary>
        private Dictionary<int, AutoResetEvent> startDownloadRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> doDownloadsRequest = new Dictionary<int, AutoResetEvent>();

        /// <summary>
        /// Thumbnail waiters follow the same scheme.
        /// </summary>
        private Dictionary<int, AutoResetEvent> startThumbnailDownloadRequest = new Dictionary<int, AutoResetEvent>();
        private Dictionary<int, AutoResetEvent> doThumbnailsDownloadRequest = new Dictionary<int, AutoResetEvent>();
        #endregion

        #region # 固定領域
        /// <summary>
        /// statusクラスのインスタンス
        /// </summary>
        private SyncCompleteStatus syncCompleteStatus;
        /// <summary>
        /// 指定プロセスの待機を解除する関数
        /// </summary>
        /// <param name="pid"></param>
        public void CancelWait(int pid)
        {
            // Lists all seventeen waiter dictionaries so one pass releases a pid everywhere; a new
            // dictionary must also be listed here, or CancelWait will leave its waiters blocked.
            Dictionary<int, AutoResetEvent>[] dicts =
            {
                autoResetListSyncCompleted,
                autoResetListSyncStartRequest,
                autoResetListSyncShelfCompleted,
                autoResetListSyncBookRequest,
                autoResetListSyncReadingInfoCompleted,
                autoResetListSyncAnnotationRequest,
                autoResetListSyncProcessRequest,
                autoResetListAccountChangedRequest,
                autoResetListRegistCloudbookCompleted,
                autoResetListRegistMultiCloudbookCompleted,
                autoResetListBackgourndChangedRequest,
                autoResetListDeliveryStartBooksRequest,
                autoResetListSyncErrorHappened,
                startDownloadRequest,
                doDownloadsRequest,
                startThumbnailDownloadRequest,
                doThumbnailsDownloadRequest
            };
            // Same lock as every registration and notification, so no notifier can be clearing a
            // dictionary while this loop reads it.
            lock (this)
            {
                foreach (Dictionary<int, AutoResetEvent> dict in dicts)
                {
                    AutoResetEvent autoResetEvent;
                    // A pid not waiting in a dictionary is skipped, so cancelling an idle pid
                    // changes nothing.
                    if (dict.TryGetValue(pid, out autoResetEvent))
                    {
                        // Registration always stores a new event, so null is not expected here but
                        // is tolerated.
                        if (autoResetEvent != null)
                        {
                            // Wakes the blocked ...Request call, which then returns the shared
                            // payload field as it stands: a value left by an earlier notification,
                            // or null or 0 if none was ever sent.
                            autoResetEvent.Set();
                        }
                        // With the entry gone, the next notification of this kind no longer
                        // signals this pid; it must call its ...Request method again to wait.
                        dict.Remove(pid);
                    }
                }
            }
        }

        // DB更新開始通知
        public void BeginDBUpdate()
        {
            // Raises OnBeginDBUpdate synchronously on the caller's thread with a fresh empty args
            // object.
            OnBeginDBUpdate(new BeginDBUpdateEventArgs());
        }
        // DB更新終了通知
        public void EndDBUpdate()
        {
            // Counterpart of BeginDBUpdate, raising OnEndDBUpdate the same way.
            OnEndDBUpdate(new EndDBUpdateEventArgs());
        }

        /// <summary>
        /// ログイン
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="device"></param>
        public void Login(string memberId, bool device)
        {
            // A fresh args object per call, so handlers of separate logins never share one
            // instance.
            LoginEventArgs arg  = new LoginEventArgs();
            arg.MenberId        = memberId;
            arg.Device          = device;
            OnLogin(arg);
        }

        /// <summary>
        /// ログアウト
        /// </summary>
        /// <param name="requestId"></param>
        public void Logout(string requestId)
        {
            // Wraps requestId and raises OnLogout; the value passes through unchanged.
            LogoutEventArgs arg = new LogoutEventArgs();
            arg.RequestId = requestId;
            OnLogout(arg);
        }

        /// <summary>
        /// DB接続要求
        /// </summary>
        /// <param name="databasePath"></param>
        public void DatabaseConnect(string databasePath)
        {
            // The path is not examined here; an empty or null value reaches OnDatabaseConnect
            // handlers as is.
            DatabaseConnectEventArgs e = new DatabaseConnectEventArgs();
            e.DatabasePath = databasePath;
            OnDatabaseConnect(e);
        }

        /// <summary>
        /// RegistCloudBook 情報をアプリケーションに伝達するメソッド
        /// </summary>
        /// <param name="programId"></param>
        /// <param name="bookSyncId"></param>
        /// <param name="contentType"></param>
        public void RegistCloudBook(string programId, string bookSyncId, int contentType)
        {
            // Raises OnRegistCloudBook for one book; RegistCloudBookMulti takes a list of these
            // same objects for several at once.
            RegistCloudBookEventArgs e  = new RegistCloudBookEventArgs();
            e.ProgramId                 = programId;
            e.BookSyncID                = bookSyncId;
            e.ContentType               = contentType;
            OnRegistCloudBook(e);
        }

        /// <summary>
        /// RegistCloudBookMilti 情報をアプリケーションに伝達するメソッド
        /// </summary>
        /// <param name="bookInfos"></param>
        public void RegistCloudBookMulti(List<RegistCloudBookEventArgs> bookInfos)
        {
            // The received list goes to OnRegistCloudBookMulti handlers inside a new wrapper, by
            // reference.
            RegistCloudBookMultiEventArgs e = new RegistCloudBookMultiEventArgs();
            e.registBooks                   = bookInfos;
            OnRegistCloudBookMulti(e);
        }

        /// <summary>
        /// ReThrowDownloadRequest 情報をアプリケーションに伝達するメソッド
        /// </summary>
        public void ReThrowDownloadRequest()
        {
            // Raises OnReThrowDownloadRequest; the request carries no data.
            ReThrowDownloadRequestEventArgs e = new ReThrowDownloadRequestEventArgs();
            OnReThrowDownloadRequest(e);
        }

        /// <summary>
        /// Raises OnForceSyncStart with no data.
        /// </summary>
        public void ForceSyncStart()
        {
            OnForceSyncStart(new ForceSyncStartEventArgs());
        }

        /// <summary>
        /// Raises OnTriggerSyncReservation with no data.
        /// </summary>
        public void TriggerSyncReservation()
        {
            OnTriggerSyncReservation(new TriggerSyncReservationEventArgs());
        }

        /// <summary>
        /// 同期キャンセルが配信されたことをアプリケーションに伝達する
        /// </summary>
        public void SyncCancel()
        {
            // Touches no waiter dictionary, so pids blocked in ...Request calls stay blocked until
            // CancelWait or a notification.
            OnSyncCancel(new SyncCancelEventArgs());
        }
        #endregion

        #region #個別領域

        /// <summary>
        /// Static, so the flag is shared by every instance in the process rather than kept per
        /// object.
        /// </summary>
        public static bool IsSync { get; set; }

        /// <summary>
        /// 同期完了を配信するメソッド
        /// </summary>
        public SyncCompleteStatus SyncCompletedRequest(int pid)
        {
            // The try covers registration and the blocking wait; the empty catch lets any
            // exception from them fall through to returning the current payload.
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    // Created unsignalled, so WaitOne blocks until the next SyncCompleted or
                    // CancelWait; a notification sent before this registration is not seen by this
                    // call.
                    autoResetEvent = new AutoResetEvent(false);
                    // Indexer assignment replaces any event already registered for this pid.
                    autoResetListSyncCompleted[pid] = autoResetEvent;
                }
                
                // Blocks outside the lock so SyncCompleted can take it to signal this waiter.
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Read after waking, outside the lock, so this returns whatever SyncCompleted last
            // stored; null if CancelWait ended the wait before any status existed.
            return syncCompleteStatus;
        }

        /// <summary>
        /// アプリケーションから同期完了通知を行うメソッド
        /// </summary>
        /// <param name="type"></param>
        /// <param name="result"></param>
        public void SyncCompleted(int type, int result)
        {
            // Storing, signalling and clearing happen under one lock, so every pid registered
            // before this call is woken once and any pid registering later waits for the next
            // SyncCompleted.
            lock (this)
            {
                // Stored before signalling so woken waiters read it; e.g. SyncCompleted(1, 0) with
                // pids 100 and 200 waiting makes both return type 1, result 0.
                syncCompleteStatus = new SyncCompleteStatus(type, result);

                // Sets every registered event; each AutoResetEvent releases its one waiter and
                // resets.
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncCompleted)
                {
                    keyValuePair.Value.Set();
                }

                // Clearing drops all registrations, so each pid must call SyncCompletedRequest
                // again to hear the next completion.
                autoResetListSyncCompleted.Clear();
            }
        }

        /// <summary>
        /// 同期開始を配信するメソッド
        /// </summary>
        private int _type;
        /// <summary>
        /// Same wait scheme as SyncCompletedRequest, returning the integer SyncStart stores in
        /// _type.
        /// </summary>
        public int SyncStartRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncStartRequest[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }
            // The value from the last SyncStart, or 0 if none has run, e.g. when CancelWait ended
            // the wait first.
            return _type;
        }

        /// <summary>
        /// アプリケーションから同期開始通知を行うメソッド
        /// </summary>
        public void SyncStart(int type)
        {
            // Stores the type, wakes all pids in autoResetListSyncStartRequest, then clears it so
            // later waits need a new request.
            lock (this)
            {
                _type = type;
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncStartRequest)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListSyncStartRequest.Clear();
            }
        }

        /// <summary>
        /// SyncShelfStatus
        /// </summary>
        private SyncShelfStatus syncShelfStatus;
        /// <summary>
        /// 本棚の同期完了を配信するメソッド
        /// </summary>
        public SyncShelfStatus SyncShelfRequest(int pid)
        {
            // Registers in autoResetListSyncShelfCompleted and blocks until SyncShelf or
            // CancelWait.
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncShelfCompleted[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null if CancelWait released this pid before the first SyncShelf.
            return syncShelfStatus;
        }
        /// <summary>
        /// アプリケーションから本棚同期完了通知を行うメソッド
        /// </summary>
        public void SyncShelf(int result, int[] updatedBookShelfIds, int[] updatedSmartShelfId)
        {
            lock (this)
            {
                // All woken waiters share this one status and its arrays, e.g. after SyncShelf(0,
                // new[] {3, 5}, new int[0]) two waiting pids both get UpdatedBookShelfIds {3, 5}.
                syncShelfStatus = new SyncShelfStatus(result, updatedBookShelfIds, updatedSmartShelfId);
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncShelfCompleted)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared only after signalling, so each registered event is set before its entry
                // is dropped.
                autoResetListSyncShelfCompleted.Clear();
            }
        }
        /// <summary>
        /// 本文同期開始を配信するメソッド
        /// </summary>
        private int _result_book;
        /// <summary>
        /// Waits in autoResetListSyncBookRequest and returns the integer passed to SyncBook.
        /// </summary>
        public int SyncBookRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncBookRequest[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }
            // 0 until SyncBook has stored a value.
            return _result_book;
        }

        /// <summary>
        /// アプリケーションから本文同期開始通知を行うメソッド
        /// </summary>
        public void SyncBook(int result)
        {
            lock (this)
            {
                // Stored before waking waiters; each later SyncBook overwrites it.
                _result_book = result;
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncBookRequest)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListSyncBookRequest.Clear();
            }
        }

        /// <summary>
        /// SyncReadingInfoStatus
        /// </summary>
        private SyncReadingInfoStatus syncReadingInfoStatus;
        /// <summary>
        /// 読書情報の同期完了を配信するメソッド
        /// </summary>
        public SyncReadingInfoStatus SyncReadingInfoRequest(int pid)
        {
            // Registers in autoResetListSyncReadingInfoCompleted and blocks until SyncReadingInfo
            // or CancelWait.
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncReadingInfoCompleted[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null if no SyncReadingInfo has happened when the wait ends.
            return syncReadingInfoStatus;
        }
        /// <summary>
        /// アプリケーションから読書情報同期完了通知を行うメソッド
        /// </summary>
        public void SyncReadingInfo(int result, int[] updatedReadingBooks)
        {
            lock (this)
            {
                // One status shared by all waiters woken in this pass, e.g. SyncReadingInfo(0,
                // new[] {4}) gives each UpdatedReadingBooks {4}.
                syncReadingInfoStatus = new SyncReadingInfoStatus(result, updatedReadingBooks);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncReadingInfoCompleted)
                {
                    keyValuePair.Value.Set();
                }

                // Emptied so the next reading-info result reaches only pids that register again.
                autoResetListSyncReadingInfoCompleted.Clear();
            }
        }
        /// <summary>
        /// 注釈同期開始を配信するメソッド
        /// </summary>
        private int _result_annotation = 0;
        /// <summary>
        /// Waits in autoResetListSyncAnnotationRequest and returns the integer SyncAnnotation
        /// stores.
        /// </summary>
        public int SyncAnnotationRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncAnnotationRequest[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }
            // Starts at 0 from its initialiser, so a cancelled wait before any SyncAnnotation
            // returns 0.
            return _result_annotation;
        }

        /// <summary>
        /// アプリケーションから注釈開始通知を行うメソッド
        /// </summary>
        public void SyncAnnotation(int result)
        {
            lock (this)
            {
                // Stored under the lock before signalling, as with the other integer payloads.
                _result_annotation = result;
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncAnnotationRequest)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListSyncAnnotationRequest.Clear();
            }
        }

        /// <summary>
        /// RegistSyncProcessStatus
        /// </summary>
        private RegistSyncProcessStatus _registSyncProcessStatus;
        /// <summary>
        /// 進捗要求を配信するメソッド
        /// </summary>
        public RegistSyncProcessStatus SyncProcessRequest(int pid)
        {
            // Registers in autoResetListSyncProcessRequest; progress is not queued, so a pid sees
            // only reports sent while it is registered.
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncProcessRequest[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // The latest progress report, or null if none was sent before the wait ended.
            return _registSyncProcessStatus;
        }
        /// <summary>
        /// アプリケーションから進捗配信を行うメソッド
        /// </summary>
        public void SyncProcess(int type, int process)
        {
            lock (this)
            {
                // Each report replaces the last, e.g. SyncProcess(2, 30) then SyncProcess(2, 60)
                // leaves only Process 60 for a pid that registers in between.
                _registSyncProcessStatus = new RegistSyncProcessStatus(type, process);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncProcessRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so a pid gets one report per request.
                autoResetListSyncProcessRequest.Clear();
            }
        }

        /// <summary>
        /// 商品付与通知を配信するメソッド
        /// </summary>
        private int _result_account_changed;
        /// <summary>
        /// Waits in autoResetListAccountChangedRequest and returns the integer SyncAccountChanged
        /// stores.
        /// </summary>
        public int SyncAccountChangedRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListAccountChangedRequest[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // 0 if SyncAccountChanged has never run.
            return _result_account_changed;
        }
        /// <summary>
        /// アプリケーションに商品が付与された事を通知するメソッド
        /// </summary>
        public void SyncAccountChanged(int value)
        {
            lock (this)
            {
                // Overwritten by each call; only waiters registered at this moment are woken with
                // it.
                _result_account_changed = value;

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListAccountChangedRequest)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListAccountChangedRequest.Clear();
            }
        }

        /// <summary>
        /// クラウド本の登録完了通知要求を配信するメソッド
        /// </summary>
        private RegistCloudbookCompletedStatus registCloudbookCompletedStatus;
        /// <summary>
        /// Waits in autoResetListRegistCloudbookCompleted for a single-book registration result.
        /// </summary>
        public RegistCloudbookCompletedStatus RegistCloudbookCompletRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListRegistCloudbookCompleted[pid] = autoResetEvent;
                }
                
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null until RegistCloudbookCompleted has run at least once.
            return registCloudbookCompletedStatus;
        }

        /// <summary>
        /// アプリケーションにクラウド本の登録完了を通知するメソッド
        /// </summary>
        public void RegistCloudbookCompleted(string programId, string bookSyncId, int bookId)
        {
            lock (this)
            {
                // The status keeps programId and bookId only; e.g. ("p1", "s1", 42) gives
                // RegisteredProgramId "p1" and RegisteredBookId 42.
                registCloudbookCompletedStatus = new RegistCloudbookCompletedStatus(programId, bookId);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListRegistCloudbookCompleted)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so the next registration result wakes only pids that ask again.
                autoResetListRegistCloudbookCompleted.Clear();
            }
        }

        /// <summary>
        /// クラウド本の登録完了通知要求を配信するメソッド
        /// </summary>
        private RegistMultiCloudbookCompletedStatus registMultiCloudbookCompletedStatus;
        /// <summary>
        /// Multi-book counterpart of RegistCloudbookCompletRequest, waiting in
        /// autoResetListRegistMultiCloudbookCompleted.
        /// </summary>
        public RegistMultiCloudbookCompletedStatus RegistMultiCloudbookCompletRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListRegistMultiCloudbookCompleted[pid] = autoResetEvent;
                }

                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null until RegistMultiCloudbookCompleted has run.
            return registMultiCloudbookCompletedStatus;
        }

        /// <summary>
        /// アプリケーションにクラウド本の登録完了を通知するメソッド
        /// </summary>
        public void RegistMultiCloudbookCompleted(List<RegistCloudbookCompletedStatus> registCompletedList)
        {
            lock (this)
            {
                // The list reference is wrapped as received and shared by every woken waiter.
                registMultiCloudbookCompletedStatus = new RegistMultiCloudbookCompletedStatus(registCompletedList);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListRegistMultiCloudbookCompleted)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListRegistMultiCloudbookCompleted.Clear();
            }
        }

        /// <summary>
        /// Latest list from BackgroundChanged; stays null until the first call.
        /// </summary>
        private List<BackgroundChangedBookshelf> _backgroundChangedBookshelfList = null;
        /// <summary>
        /// Waits in autoResetListBackgourndChangedRequest and returns the bookshelf list
        /// BackgroundChanged stored.
        /// </summary>
        public List<BackgroundChangedBookshelf> RegistBackgroundChangedRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListBackgourndChangedRequest[pid] = autoResetEvent;
                }
                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null if the wait ended before any BackgroundChanged call.
            return _backgroundChangedBookshelfList;
        }

        /// <summary>
        /// アプリケーションにBGデータ変更に伴う情報を通知するメソッド
        /// </summary>

        public void BackgroundChanged(List<BackgroundChangedBookshelf> changedBGBookshelves)
        {
            lock (this)
            {
                // Stores the caller's list reference, not a copy, so all woken waiters share it.
                _backgroundChangedBookshelfList = changedBGBookshelves;

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListBackgourndChangedRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so each pid must register again for the next change.
                autoResetListBackgourndChangedRequest.Clear();
            }
        }

        /// <summary>
        /// 商品配信開始通知要求を配信するメソッド
        /// 配信開始商品BookIDリストを返す
        /// </summary>
        private DeliveryStartBooksData _deliveryStartBooksDataList = null;
        /// <summary>
        /// Waits in autoResetListDeliveryStartBooksRequest and returns the DeliveryStartBooksData
        /// that ReservationBooksDelivery built.
        /// </summary>
        public DeliveryStartBooksData RegistReservationBooksDeliveryRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListDeliveryStartBooksRequest[pid] = autoResetEvent;
                }

                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null until ReservationBooksDelivery has completed once.
            return _deliveryStartBooksDataList;
        }

        /// <summary>
        /// 商品配信開始通知を行うメソッド
        /// </summary>
        public void ReservationBooksDelivery(int result, int[] deliveryStartBooks)
        {
            lock (this)
            {
                // Built inside the lock before any Set; if the array is null the constructor
                // throws here, no event is set and the dictionary is not cleared, so waiters keep
                // waiting.
                _deliveryStartBooksDataList = new DeliveryStartBooksData(result, deliveryStartBooks);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListDeliveryStartBooksRequest)
                {
                    keyValuePair.Value.Set();
                }

                autoResetListDeliveryStartBooksRequest.Clear();
            }
        }

        /// <summary>
        /// 同期時にエラーが発生した時に、アプリケーションにエラーコードとエラーメッセージを送るメソッド
        /// </summary>
        private SyncErrorInfoStatus _syncErrorInfoStatus;
        /// <summary>
        /// Waits in autoResetListSyncErrorHappened and returns the error status SyncErrorInfo
        /// stored.
        /// </summary>
        public SyncErrorInfoStatus SyncErrorInfoRequest(int pid)
        {
            try
            {
                AutoResetEvent autoResetEvent;
                lock (this)
                {
                    autoResetEvent = new AutoResetEvent(false);
                    autoResetListSyncErrorHappened[pid] = autoResetEvent;
                }

                autoResetEvent.WaitOne();
            }
            catch
            {
                //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
            }

            // Null if no error has been reported when the wait ends.
            return _syncErrorInfoStatus;
        }

        /// <summary>
        /// 同期エラー情報を通知するメソッド
        /// </summary>
        public void SyncErrorInfo(int errorCode, string errorMessage)
        {
            lock (this)
            {
                // Each report replaces the previous one; e.g. SyncErrorInfo(500, "x") gives every
                // woken waiter ErrorCode 500.
                _syncErrorInfoStatus = new SyncErrorInfoStatus(errorCode, errorMessage);

                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in autoResetListSyncErrorHappened)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so errors reported later reach only pids that register again.
                autoResetListSyncErrorHappened.Clear();
            }
        }

        /// <summary>
        /// 寿命を無限にする
        /// </summary>
        /// <returns>null：寿命無限</returns>
        public override object InitializeLifetimeService()
        {
            // A null lifetime service gives this remoting object an infinite lease, so it is not
            // disconnected by lease expiry while callers sit blocked in ...Request methods for any
            // length of time.
            return null;
        }

        /// <summary>
        /// Latest StartDownload payload; null until the first call.
        /// </summary>
        private StartDownloadStatus startDownloadStatus;
        /// <summary>
        /// Waits in startDownloadRequest and returns the payload the last StartDownload stored.
        /// </summary>
        public StartDownloadStatus StartDownloadRequest(int pid)
        {
            {
                try
                {
                    AutoResetEvent autoResetEvent;
                    lock (this)
                    {
                        autoResetEvent = new AutoResetEvent(false);
                        startDownloadRequest[pid] = autoResetEvent;
                    }
                    
                    autoResetEvent.WaitOne();
                }
                catch
                {
                    //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
                }
                // Null if CancelWait ended the wait before any StartDownload.
                return startDownloadStatus;
            }
        }

        public void StartDownload(int bookId, string[] url, int formatId, bool encrypt)
        {
            lock (this)
            {
                // One shared payload; woken waiters all read this instance and its URL array.
                startDownloadStatus = new StartDownloadStatus(bookId, url, formatId, encrypt);
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in startDownloadRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so each pid receives one start-download signal per request.
                startDownloadRequest.Clear();
            }
        }

        /// <summary>
        /// ダウンロード一括開始通知を配信するメソッド
        /// </summary>
        private DoDownloadsStatus doDownloadsStatus;
        /// <summary>
        /// Waits in doDownloadsRequest and returns the status DoDownloads stored.
        /// </summary>
        public DoDownloadsStatus DoDownloadsRequest(int pid)
        {
            {
                try
                {
                    AutoResetEvent autoResetEvent;
                    lock (this)
                    {
                        autoResetEvent = new AutoResetEvent(false);
                        doDownloadsRequest[pid] = autoResetEvent;
                    }

                    autoResetEvent.WaitOne();
                }
                catch
                {
                    //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
                }
                // Null if no DoDownloads ran before the wait ended.
                return doDownloadsStatus;
            }
        }

        /// <summary>
        /// アプリケーションからダウンロード一括開始通知を行うメソッド
        /// </summary>
        /// <param name="bookIds">ダウンロードリストに入る本をキュー順に並べたもの</param>
        public void DoDownloads(int[] bookIds)
        {
            lock (this)
            {
                // Keeps the id array in the order given, e.g. {8, 3, 5} reaches waiters as {8, 3,
                // 5}.
                doDownloadsStatus = new DoDownloadsStatus(bookIds);
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in doDownloadsRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so a pid must register again for the next batch.
                doDownloadsRequest.Clear();
            }
        }

        /// <summary>
        /// サムネイルダウンロード開始通知を配信するメソッド
        /// </summary>
        private StartThumbnailDownloadStatus startThumbnailDownloadStatus;
        /// <summary>
        /// Waits in startThumbnailDownloadRequest and returns the payload StartThumbnailDownload
        /// stored.
        /// </summary>
        public StartThumbnailDownloadStatus StartThumbnailDownloadRequest(int pid)
        {
            {
                try
                {
                    AutoResetEvent autoResetEvent;
                    lock (this)
                    {
                        autoResetEvent = new AutoResetEvent(false);
                        startThumbnailDownloadRequest[pid] = autoResetEvent;
                    }

                    autoResetEvent.WaitOne();
                }
                catch
                {
                    //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
                }
                // Null if no StartThumbnailDownload ran before the wait ended.
                return startThumbnailDownloadStatus;
            }
        }

        /// <summary>
        /// アプリケーションからサムネイルダウンロード開始通知を行うメソッド
        /// </summary>
        /// <param name="bookId">本のID</param>
        /// <param name="url">サムネイルのURL</param>
        public void StartThumbnailDownload(int bookId, string url)
        {
            lock (this)
            {
                // Replaces the previous payload; a pid that was not registered at this moment
                // never sees it.
                startThumbnailDownloadStatus = new StartThumbnailDownloadStatus(bookId, url);
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in startThumbnailDownloadRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared so each pid gets one signal per request.
                startThumbnailDownloadRequest.Clear();
            }
        }

        /// <summary>
        /// サムネイルダウンロード一括開始通知を配信するメソッド
        /// </summary>
        private DoThumbnailsDownloadStatus doThumbnailsDownloadStatus;
        /// <summary>
        /// Waits in doThumbnailsDownloadRequest and returns the two-array status
        /// DoThumbnailsDownload stored.
        /// </summary>
        public DoThumbnailsDownloadStatus DoThumbnailsDownloadRequest(int pid)
        {
            {
                try
                {
                    AutoResetEvent autoResetEvent;
                    lock (this)
                    {
                        autoResetEvent = new AutoResetEvent(false);
                        doThumbnailsDownloadRequest[pid] = autoResetEvent;
                    }

                    autoResetEvent.WaitOne();
                }
                catch
                {
                    //AutoResetEvent発火時にスタックトレースが生じるのを防ぐ
                }
                // Null if no DoThumbnailsDownload ran before the wait ended.
                return doThumbnailsDownloadStatus;
            }
        }

        /// <summary>
        /// アプリケーションからサムネイルダウンロード一括開始通知を行うメソッド
        /// </summary>
        /// <param name="bookIds">ダウンロードリストに入る本をキュー順に並べたもの</param>
        public void DoThumbnailsDownload(int[] bookIds, string[] urls)
        {
            lock (this)
            {
                // Both arrays are wrapped as passed and shared by all woken waiters.
                doThumbnailsDownloadStatus = new DoThumbnailsDownloadStatus(bookIds, urls);
                foreach (KeyValuePair<int, AutoResetEvent> keyValuePair in doThumbnailsDownloadRequest)
                {
                    keyValuePair.Value.Set();
                }

                // Cleared last, after every registered waiter has been signalled.
                doThumbnailsDownloadRequest.Clear();
            }
        }

        #endregion

    }

}
