using GarbeLia.Two.SyncObject;
using System.Collections.Generic;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// ビューア→本棚アプリの連携用インタフェース
    /// </summary>
    public interface IIpcRepository
    {
        /// <summary>
        /// Every member sends a one-way notification or command from the viewer to the bookshelf
        /// app; none returns a result.
        /// </summary>
        void NotifyStatus(string status, bool value);

        void NotifyRefresh();

        void ShutdownHost();

        void ClearCache();

        void ReloadSettings();

        void StartSync();

        void NotifyMessage(string message);

        /// <param name="id">書籍ID</param>
        /// <param name="randomKey">ランダムキー</param>
        /// <param name="folderID">フォルダID</param>
        void NotifyBookUpdated(string id, string randomKey, int folderID);

        /// <summary>
        /// クラウド書籍の複数登録通知
        /// </summary>
        /// <param name="eventArgs">イベント引数（登録書籍情報のリスト）</param>
        void NotifyCloudBooksRegistered(List<IpcRemoteSyncObject.RegistCloudBookEventArgs> eventArgs);

        void ReThrowDownloadRequest();

        void NotifyDisplayState(bool first, bool second);

        void Disconnect();

        /// <summary>
        /// 書籍のダウンロード依頼 (from the book guide of another viewer)
        /// </summary>
        void DownloadEbook(int[] bookIds);

        /// <summary>
        /// 閲覧中書籍の評価 (from the book guide of another viewer)
        /// </summary>
        void SetRateCurrentBook(int bookId, int rate);
    }
}
