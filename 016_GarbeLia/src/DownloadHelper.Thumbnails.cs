using System.IO;
using System.Threading.Tasks;
using Dalneto.Utils.Net;

/// <summary>
/// The thumbnail downloads that LibraryRepository asks for.
/// </summary>
internal sealed partial class DownloadHelper
{
    /// <summary>
    /// An unstarted task that downloads url to downloadPath and returns the saved path, or an
    /// empty string when nothing was saved; the task already made for the same url is returned
    /// while it is pending.
    /// </summary>
    public Task<string> ResolveDownloadAsync(string downloadPath, string url, int bookId, string productId, bool useSample)
    {
        lock (lockObj)
        {
            Task<string> task;
            if (!m_dicDownloadThumbnailTask.TryGetValue(url, out task))
            {
                task = new Task<string>(() =>
                {
                    try
                    {
                        DownloadTask download = CreateResumableDownload(new DownloadTaskInfo(AppendAuthToken(url), downloadPath, false));
                        download.Start();
                        download.Wait();
                    }
                    finally
                    {
                        lock (lockObj)
                        {
                            m_dicDownloadThumbnailTask.Remove(url);
                            dicNowDownloading.Remove(bookId);
                        }
                    }
                    return File.Exists(downloadPath) ? downloadPath : string.Empty;
                });
                m_dicDownloadThumbnailTask[url] = task;
            }
            return task;
        }
    }

    /// <summary>
    /// Starts the book's thumbnail download unless one is already running for the book.
    /// </summary>
    public bool DownloadSmartInformation(int bookId, Task<string> task)
    {
        lock (lockObj)
        {
            if (dicNowDownloading.ContainsKey(bookId))
            {
                return false;
            }
            dicNowDownloading[bookId] = task.Id.ToString();
        }
        task.Start();
        return true;
    }

    /// <summary>
    /// The state of the book's thumbnail download: running while it is registered, else null.
    /// </summary>
    public static IDownloadTaskInfo GetDownloadInfo(int bookId)
    {
        lock (lockObj)
        {
            if (!dicNowDownloading.ContainsKey(bookId))
            {
                return null;
            }
        }
        DownloadTaskInfo info = new DownloadTaskInfo(string.Empty, string.Empty, false);
        info.State = DownloadTask.DownloadState.Running;
        return info;
    }
}
