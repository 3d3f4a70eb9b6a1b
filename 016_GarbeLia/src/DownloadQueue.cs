using Dalneto.Utils.Net;
using Info.GarbeLia.Database;

/// <summary>
/// ダウンロードを行わないダウンロードサービス.
/// </summary>
public sealed class DownloadQueue : IDownloadService
{
    /// <summary>
    /// ダウンロードする.
    /// </summary>
    public void DownloadBook()
    {
    }

    /// <summary>
    /// ダウンロードを登録する.
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <param name="task"></param>
    /// <returns></returns>
    public IDownloadHandler DownloadBook(int bookShelfId, DownloadTask task)
    {
        // This implementation never queues anything, so callers always receive null and must
        // handle a missing handler.
        return null;
    }

    /// <summary>
    /// ダウンロードを再登録する.
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <param name="task"></param>
    /// <returns></returns>
    public IDownloadHandler RetryDownload(int bookShelfId, DownloadTask task)
    {
        return null;
    }

    /// <summary>
    /// ダウンロード状態を反映する.
    /// </summary>
    /// <param name="handler"></param>
    /// <param name="status"></param>
    public void DownloadBook(IDownloadHandler handler, CLI_DOWNLOAD_STATUS status)
    {
    }

    /// <summary>
    /// ダウンロードする.
    /// </summary>
    /// <param name="handler"></param>
    public void DownloadBook(IDownloadHandler handler)
    {
    }

    /// <summary>
    /// ダウンロードを再実行する.
    /// </summary>
    public void RetryDownload()
    {
    }

    /// <summary>
    /// 全てのダウンロードを中止する.
    /// </summary>
    public void CancelAllDownloads()
    {
    }

    /// <summary>
    /// ダウンロード項目の有無を取得する.
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <returns></returns>
    public bool HasItem(int bookShelfId)
    {
        // Always false, as nothing is ever queued here.
        return false;
    }

    /// <summary>
    /// ダウンロード項目を取得する.
    /// </summary>
    /// <param name="bookShelfId"></param>
    /// <returns></returns>
    public IDownloadHandler FindItem(int bookShelfId)
    {
        return null;
    }
}
