/*
 * Handles downloading, thumbnail creation and local book registration for the library. Download
 * entry points pick the first HTTP or HTTPS URL that the ServiceHost resolver maps to a local file
 * name. DownloadBooksDownLoadTask then builds a resumable task configured by createResumeTaskInfo,
 * registers it with the download service, marks the program as started, and attaches a
 * continuation that creates thumbnails once the file is complete. The builders do not start the
 * tasks they return; OpenOrDownloadBook starts its own. Books already on disk are written to the
 * database by SetBook instead. Authentication travels as a URL token or as a request cookie.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using GarbeLia.Core.App.Ebook.IBE;
using GarbeLia.Core.Book;
using GarbeLia.Core.DataAccess.Service.DTO;
using GarbeLia.Core.Ebook;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Dalneto.Controls.Utils;
using Dalneto.Utils.IO;
using Dalneto.Utils.Media.Imaging;
using Dalneto.Utils.Net;

/// <summary>
/// 通信ライブラリ単純化ラッパー
/// </summary>
internal sealed partial class DownloadHelper
{
    private static Dictionary<int, string> dicNowDownloading = new Dictionary<int, string>();
    private static Dictionary<string, Task<string>> m_dicDownloadThumbnailTask = new Dictionary<string, Task<string>>();
    private static object lockObj = new object();
    /// <summary>
    /// Serializes the authentication calls in ApplyAuthCookie across all threads.
    /// </summary>
    private static object lockObjAuth = new object();

    /// <summary>
    /// 非同期サムネイル作製
    /// </summary>
    /// <param name="imagePath"></param>
    /// <returns></returns>
    public static Task<ImageSource> LoadImageAsync(string imagePath)
    {
        // TaskScheduler.Default is passed explicitly so the load runs on the thread pool even when
        // the caller is a UI task, where StartNew would otherwise use the current scheduler.
        return Task.Factory.StartNew<ImageSource>(() =>
        {
            return ImageFactory.CreateUnlockedLocalImageSource(imagePath);
        }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <param name="book">書籍情報</param>
    /// <returns>ローカルパス</returns>
    public string GetBookFilePath(BookDetail book)
    {
        if (book == null)
        {
            return null;
        }

        // Only the first item's id feeds the URL; a book without items yields a null item id.
        var item = book.Items != null ? book.Items.FirstOrDefault() : null;
        var itemId = item != null ? item.ItemId : null;
        var url = GetThumbnailUrl(book.ProgramId, itemId);

        // The resolver maps the tokenized URL to a local file name; the first argument is a fixed
        // StringDecoder value.
        var downloadedFilename = ServiceHost.RequestUrlForPath(StringDecoder.GetString(-905200048), new Uri(url));
        var task = this.ResolveDownloadAsync(downloadedFilename, url, book.BookId, book.ProgramId, false);
        // Start requires an unstarted task. Result then blocks the caller until the task finishes
        // and rethrows any failure wrapped in an AggregateException.
        task.Start();
        return task.Result;
    }

    public bool RegisterThumbnailTask(int bookId, Task<string> task)
    {
        return false;
    }

    private void WaitForFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            for (int waited = 0; waited <= 1000; waited += 50)
            {
                Thread.Sleep(50);
                if (File.Exists(filePath))
                {
                    break;
                }
            }
        }
    }

    private string GetThumbnailUrl(string programId, string itemId)
    {
        // The account URL for the program and item, with the current auth token appended.
        return AppendAuthToken(ServerConfig.GetInstance().BuildAccountUrl(programId, itemId));
    }

    public static string AppendAuthToken(string url)
    {
        string token = AccountManager.GetAccountInfo().GetAuthToken();
        // A blank token leaves the URL unchanged.
        if (!string.IsNullOrWhiteSpace(token))
        {
            // One of two StringDecoder separators is chosen by whether the first already occurs
            // past the start of the URL. The token follows a third fixed string and is
            // percent-encoded by EscapeDataString.
            url += url.IndexOf(StringDecoder.GetString(-905200123)) > 0 ? StringDecoder.GetString(-905200115) : StringDecoder.GetString(-905200123);
            url = url + StringDecoder.GetString(-905199627) + Uri.EscapeDataString(token);
        }
        return url;
    }

    /// <summary>
    /// ダウンロード開始を行う
    /// </summary>
    /// <param name="programId"></param>
    /// <param name="downloadUrlList"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private static DownloadTask DownloadBooksDownLoadTask(int programId, string[] downloadUrlList, string filePath)
    {
        // Every URL passed in is normalized in order; DownloadFirstAvailable passes its whole
        // array, not only the URL that named the file.
        var urlList = new List<string>();
        foreach (var downloadUrl in downloadUrlList)
        {
            urlList.Add(ServerConfig.GetInstance().NormalizeUrl(downloadUrl));
        }

        // ダウンロード用タスクを生成
        var downloadTask = CreateResumableDownload(new DownloadTaskInfo(urlList.ToArray(), filePath, false));

        var downloadManager = ViewModelLocator.GetDownloadService();
        IDownloadHandler downloadItem = null;

        // The download service may be absent; the repository status is set to START regardless.
        if (downloadManager != null)
        {
            downloadItem = downloadManager.DownloadBook(programId, downloadTask);
            if (downloadItem != null)
            {
                downloadItem.HandleDownload(CLI_DOWNLOAD_STATUS.START);
            }
        }

        ViewModelLocator.GetCommonRepository().UpdateDownloadStatus(programId, CLI_DOWNLOAD_STATUS.START);

        // The continuation runs when the task ends in any state but acts only on Completed with
        // the file present. It refreshes thumbnails using the handler that matches the file's
        // format, and ignores missing-file and ebook errors.
        downloadTask.ContinueWith(async (t) =>
        {
            if (downloadTask.TaskInfo.State == DownloadTask.DownloadState.Completed)
            {
                if (File.Exists(filePath))
                {
                    IbeFile ebook = null;

                    try
                    {
                        if (IbeFile.IsEbookPath(filePath))
                        {
                            ebook = IbeFile.Open(filePath);

                            if (ebook != null)
                            {
                                ebook.RefreshThumbImages();

                                ebook.Dispose();
                            }
                        }
                        else if (MultiFormatBookFile.HasSupportedExtension(filePath))
                        {
                            MultiFormatBookFile.CreateOpaxThumbnail(filePath);
                        }
                        else if (SingleFormatBookFile.HasMatchingExtension(filePath))
                        {
                            SingleFormatBookFile.CreateOpaxThumbnail(filePath);
                        }
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (EbookException)
                    {
                    }
                }
            }
        });

        return downloadTask;
    }

    /// <param name="programId"></param>
    /// <param name="downloadUrlArray"></param>
    /// <param name="formatId"></param>
    /// <param name="encryptFlag"></param>
    /// <returns></returns>
    public static DownloadTask DownloadFirstAvailable(int programId, string[] downloadUrlArray, int formatId, bool encryptFlag)
    {
        string downloadedFilename = null;

        // ファイルパス先頭文字列
        var strHeadPath = ViewModelLocator.GetCommonRepository().GetBooksDownloadPath(programId);

        // 1件目のみのファイル名を作る
        foreach (var downloadUrl in downloadUrlArray)
        {
            // URLs other than HTTP or HTTPS are skipped. The first one for which the resolver
            // returns a non-blank name wins and ends the loop.
            if (IsNeedsServerConnecting(downloadUrl))
            {
                downloadedFilename = ServiceHost.RequestUrlByFormat(downloadUrl, strHeadPath, formatId, encryptFlag);

                if (!string.IsNullOrWhiteSpace(downloadedFilename))
                {
                    break;
                }
            }
        }

        // Null when no URL resolved, so callers must check before starting the task.
        if (!string.IsNullOrWhiteSpace(downloadedFilename))
        {
            return DownloadBooksDownLoadTask(programId, downloadUrlArray, downloadedFilename);
        }

        return null;
    }

    public DownloadTask DownloadFiles(int programId, string downloadPath, IEnumerable<EbookFile> files)
    {
        if (files == null)
        {
            return null;
        }

        var downloadUrlList = new List<string>();
        var downloadedFilename = string.Empty;

        // All HTTP or HTTPS file URLs go into the task, but the local name comes from the first of
        // them that resolves. Files with other URLs are left out.
        foreach (var file in files)
        {
            if (IsNeedsServerConnecting(file.FileUrl))
            {
                downloadUrlList.Add(file.FileUrl);
                if (string.IsNullOrWhiteSpace(downloadedFilename))
                {
                    downloadedFilename = ServiceHost.RequestUrlForFile(programId, downloadPath, file);
                }
            }
        }

        if (!string.IsNullOrWhiteSpace(downloadedFilename))
        {
            return DownloadBooksDownLoadTask(programId, downloadUrlList.ToArray(), downloadedFilename);
        }

        return null;
    }

    /// <param name="files">書籍ファイル情報</param>
    public DownloadTask DownloadFileInfos(int programId, string downloadPath, List<FileInformationWrapper> files, bool needsNewFilePath)
    {
        if (files == null)
        {
            return null;
        }

        // Files are tried in order. The first whose URLs yield a local name returns a task built
        // from that file's URLs only; later files are not examined.
        foreach (var file in files)
        {
            var wDownloadedFilename = string.Empty;
            var ebookFileTmp = new EbookFile();

            var downloadUrlList = new List<string>();

            foreach (var downloadUrl in file.urlArray)
            {
                if (IsNeedsServerConnecting(downloadUrl))
                {
                    downloadUrlList.Add(downloadUrl);

                    // A temporary EbookFile describing the first HTTP URL drives name resolution.
                    // needsNewFilePath is passed as the encrypted flag, and formatId is mapped
                    // through GetFormatType.
                    if (string.IsNullOrWhiteSpace(wDownloadedFilename))
                    {
                        ebookFileTmp.FileUrl = downloadUrl;
                        ebookFileTmp.FileFormat = GetFormatType((CLI_FILE_FORMAT_ID)file.formatId);
                        ebookFileTmp.IsEncrypted = needsNewFilePath;
                        wDownloadedFilename = ServiceHost.RequestUrlForFile(programId, downloadPath, ebookFileTmp);
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(wDownloadedFilename))
            {
                return DownloadBooksDownLoadTask(programId, downloadUrlList.ToArray(), wDownloadedFilename);
            }
        }

        return null;
    }

    /// <summary>
    /// ダウンロード
    /// </summary>
    /// <param name="programId"></param>
    public static void OpenOrDownloadBook(int programId)
    {
        var programCode = ViewModelLocator.GetCommonRepository().GetProgramId(programId);
        // When the registry check passes, the book is registered from the registry's downloaded
        // file path and no download is started.
        if (BookInfoRegistry.IsNeedsServerConnecting(programCode))
        {
            var helper = new DownloadHelper();
            helper.FindAndUpdateBook(programCode);
            return;
        }

        var bookData = ViewModelLocator.GetCommonRepository().GetBookAttributeWrapper(programId);
        // Only the first resolvable URL names the file, and the task is started here only when one
        // was found.
        if ((bookData != null) && (bookData.downloadUrlArray.Length != 0))
        {
            var task = DownloadFirstAvailable(
                programId,
                bookData.downloadUrlArray,
                bookData.format,
                bookData.encryptFlag);

            if (task != null)
            {
                task.Start();
            }
        }
    }

    /// <param name="fileType">ファイル種別</param>
    /// <param name="filePath">ファイルパス</param>
    /// <param name="errorMessage">エラーメッセージ</param>
    /// <returns>エラーでない</returns>
    public static bool TryParseRestError(string fileType, string filePath, out String errorMessage)
    {
        // Returns true when there is nothing to report. It returns false only when the file
        // deserializes to a RestErrorDto, whose message goes into errorMessage.
        errorMessage = null;

        // A null type is treated as empty, and types without the StringDecoder prefix skip parsing
        // and count as success.
        if (!(fileType ?? string.Empty).ToLower().Trim().StartsWith(StringDecoder.GetString(-905199648)))
        {
            return true;
        }

        try
        {
            // DTD processing is prohibited and no resolver is set, so a document with a DOCTYPE
            // throws. That failure, and any read or deserialize failure, lands in the catch and
            // reports no error.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var serializer = new XmlSerializer(typeof(RestErrorDto));
                var dto = serializer.Deserialize(reader) as RestErrorDto;

                if (dto != null)
                {
                    errorMessage = dto.message;
                    return false;
                }
            }
        }
        catch (Exception)
        { }

        return true;
    }

    private void SetThumbnailAttributeForIbe(int bookId, string path)
    {
        // Books that already have an original thumbnail are left unchanged.
        if (ViewModelLocator.GetLibraryRepository().GetBookInformation(bookId).HasOrgThumnail)
        {
            return;
        }

        try
        {
            if (IbeFile.IsEbookPath(path))
            {
                var ebook = IbeFile.Open(path);
                if (ebook != null)
                {
                    try
                    {
                        var fn = Path.GetFileName(ebook.GetFilePath());

                        // The image is saved in the user's thumbnail directory under the book
                        // file's base name, with a type from StringDecoder. Its pixel size is read
                        // back from the saved file before the database update.
                        var bookPath = ServiceHost.RequestUrlWithType(ViewModelLocator.GetUserRepository().GetThumbnailDirectory(),
                            Path.GetFileNameWithoutExtension(fn), StringDecoder.GetString(-905199661));

                        if (ebook.SaveContentTo(bookPath))
                        {
                            int w;
                            int h;

                            ImageFactory.GetImageSize(bookPath, out w, out h);
                            ViewModelLocator.GetCommonRepository().UpdateThumbnail(bookId, bookPath, w, h);
                        }
                    }
                    finally
                    {
                        // Disposed in finally so the file is released even when saving fails.
                        ebook.Dispose();
                    }
                }
            }
        }
        catch (FileNotFoundException)
        {
        }
        catch (EbookException)
        {
        }
    }

    #region 書籍情報取得

    public BookDetail FindAndUpdateBook(string programId)
    {
        // Returns null at once when the registry check fails.
        if (!BookInfoRegistry.IsNeedsServerConnecting(programId))
        {
            return null;
        }

        var registry = new BookInfoRegistry();
        String filePath = string.Empty;
        BookDetail ret = null;

        // Stops at the first registry entry whose program id matches; SetBook writes that entry to
        // the database.
        foreach (var book in registry.GetEbookInfo())
        {
            if (programId == book.ProgramId)
            {
                filePath = registry.GetDownloadedFilePath(book.ProgramId);

                // 書籍情報セット
                SetBook(book, filePath);

                break;
            }
        }

        return ret;
    }

    #endregion

    public void UpdateAllBooks()
    {
        var registry = new BookInfoRegistry();
        String filePath = string.Empty;

        // Every registry entry goes through SetBook with its downloaded path; an exception from
        // one entry stops the rest.
        foreach (var book in registry.GetEbookInfo())
        {
            filePath = registry.GetDownloadedFilePath(book.ProgramId);
            this.SetBook(book, filePath);
        }
    }

    #region サーバから取得したBookDetailオブジェクトをDBに登録

    /// <summary>
    /// サーバから取得したBookDetailオブジェクトをDBに登録
    /// </summary>
    /// <param name="book">サーバから取得したBookDetail</param>
    /// <param name="filePath">書籍ファイルのパス</param>
    private void SetBook(BookDetail book, string filePath)
    {
        var localPath = new FilePath(filePath);
        // Only the first item is updated. Its file list is copied, or started empty when null, so
        // adding the local entry leaves the original sequence untouched.
        var item = book.Items.FirstOrDefault();
        IEnumerable<EbookFile> files = item.File;

        List<EbookFile> fileList = null;
        if (item.File != null)
        {
            fileList = new List<EbookFile>(files);
        }
        else
        {
            fileList = new List<EbookFile>();
        }

        var ebookFile = new EbookFile();
        ebookFile.FilePath = localPath;
        // FileInfo.Length throws FileNotFoundException when filePath does not exist, so the file
        // must already be on disk.
        ebookFile.FileSize = new FileInfo(filePath).Length;
        fileList.Add(ebookFile);

        item.File = fileList;
        item.PurchaseDevice = (short)10;
        item.ItemType = StringDecoder.GetString(-905199674);

        // 書籍ids
        var iNewProgramID = ViewModelLocator.GetCommonRepository().GetBookIdByProductId(book.ProgramId);
        var iOldProgramID = ViewModelLocator.GetCommonRepository().GetOldProgramIDFromDB(iNewProgramID);

        // When neither a current nor an old id exists in the database, the book is new: its full
        // detail is saved, with syncId defaulting to programId, and no thumbnail or status update
        // follows.
        if (iNewProgramID <= 0 && iOldProgramID <= 0)
        {
            // 書籍データを取得
            var obj = ViewModelLocator.GetCommonRepository().CommonOperation(book);

            if (String.IsNullOrEmpty(obj.syncId))
            {
                obj.syncId = obj.programId;
            }
            ViewModelLocator.GetCommonRepository().SaveProgramDetail(obj);

            return;
        }

        int imgWidth2;
        int imgHeight2;
        // Existing books get the thumbnail's pixel size, then the local path, then status
        // COMPLETE, before the download service is notified.
        ImageFactory.GetImageSize(book.Thumbnail, out imgWidth2, out imgHeight2);

        ViewModelLocator.GetCommonRepository().UpdateThumbnail(
            iNewProgramID,
            book.Thumbnail,
            imgWidth2,
            imgHeight2);

        // ファイルパスを設定
        ViewModelLocator.GetCommonRepository().UpdateDownloadPath(iNewProgramID, filePath, true);
        ViewModelLocator.GetCommonRepository().UpdateDownloadStatus(iNewProgramID, CLI_DOWNLOAD_STATUS.COMPLETE);

        var downloadService = ViewModelLocator.GetDownloadService();
        IDownloadHandler handler = null;
        if (downloadService != null)
        {
            // The handler looked up with a null task receives COMPLETE; a missing service or
            // handler skips this step.
            handler = downloadService.DownloadBook(iNewProgramID, null);
            if (handler != null)
            {
                downloadService.DownloadBook(handler, CLI_DOWNLOAD_STATUS.COMPLETE);
            }
        }
    }

    #endregion

    public DownloadTask CreateDownloadTask(string url, string downloadPath)
    {
        // Only HTTP and HTTPS URLs are accepted; the single-URL task is returned without being
        // started here.
        if (!IsNeedsServerConnecting(url))
        {
            throw new NotSupportedException();
        }

        string filePath = ServiceHost.RequestUrlForUri(new Uri(url), downloadPath);
        return CreateResumableDownload(new DownloadTaskInfo(url, filePath, false));
    }

    /// <summary>
    /// Http認証時にブラウザから送られるクッキーと同等の物を、HTTPリクエストに持たせます。
    /// </summary>
    /// <param name="info">ダウンロードタスク情報</param>
    /// <param name="oHttpRequest">HTTPリクエストオブジェクト</param>
    /// <returns>HTTP リクエストオブジェクト</returns>
    public static HttpWebRequest ApplyAuthCookie(IDownloadTaskInfo info, HttpWebRequest oHttpRequest)
    {
        // Outside ephemeral mode no cookie is added and the caller gets null instead of the
        // request.
        if (!AppSettings.IsEphemeralMode())
        {
            return null;
        }

        // ダウンロードサーバの認証を通す
        var wDlServiceWrapper = new DownloadServiceWrapper();
        // Token requests are serialized across threads, and a failed request returns null.
        lock (lockObjAuth)
        {
            if (wDlServiceWrapper.getAuthToken(oHttpRequest.RequestUri.ToString()) == false)
            { // 成功しない場合
                return null;
            }
        }

        var wCookieName = AppSettings.GetAuthTokenName();

        var wCookie = new CookieContainer();
        var wNppCookie = new Cookie(wCookieName, wDlServiceWrapper.cookieVal);

        // The expiry is converted from the wrapper's Unix timestamp.
        wNppCookie.Expires = UnixTimeDateTimeConverter.FromUnixTime(wDlServiceWrapper.expire);

        // The cookie is scoped to the request's scheme and host, joined by a fixed StringDecoder
        // string, so the port and path are dropped.
        var wServerUri = new Uri(oHttpRequest.RequestUri.Scheme + StringDecoder.GetString(-905199668) + oHttpRequest.RequestUri.Host);
        wCookie.Add(wServerUri, wNppCookie);

        // This replaces any CookieContainer the request already had.
        oHttpRequest.CookieContainer = wCookie;
        return oHttpRequest;
    }

    /// <param name="downloadPath">ダウンロードタスク情報</param>
    /// <returns>生成した ResumeDown タスク</returns>
    public static ResumeDownloadTask CreateResumableDownload(IDownloadTaskInfo downloadPath)
    {
        // createResumeTaskInfo modifies the passed info in place before the task wraps it.
        var task = new ResumeDownloadTask(createResumeTaskInfo(downloadPath));

        return task;
    }

    /// <param name="info">ダウンロードタスク情報</param>
    /// <returns>ダウンロードタスク情報</returns>
    private static IDownloadTaskInfo createResumeTaskInfo(IDownloadTaskInfo info)
    {
        // Sets the configured user agent, an extra header pair when a header name is configured,
        // and the proxy-credentials setting, all on the same object that is returned.
        info.UserAgent = AppSettings.GetUserAgent();

        if (string.IsNullOrWhiteSpace(AppSettings.GetAuthUserInHeader()) == false)
        {
            // The configured password is sent as the value of the header named by the user
            // setting.
            info.Headers.Add(AppSettings.GetAuthUserInHeader(), AppSettings.GetAuthPasswordInHeader());
        }

        info.UseProxyDefaultCredentials = GarbeLia.Core.Common.Configs.Application.Config.UseProxyDefaultCredentials;

        return info;
    }

    private static WebClient createResumeTaskWebClient()
    {
        WebClient info = new WebClient();

        if (info.Headers == null)
        {
            info.Headers = new WebHeaderCollection();
        }

        // The user agent goes under a header name held in StringDecoder. The same optional auth
        // header follows, and the proxy setting is mapped onto UseDefaultCredentials.
        info.Headers.Add(StringDecoder.GetString(-905199694), AppSettings.GetUserAgent());

        if (string.IsNullOrWhiteSpace(AppSettings.GetAuthUserInHeader()) == false)
        {
            info.Headers.Add(AppSettings.GetAuthUserInHeader(), AppSettings.GetAuthPasswordInHeader());
        }

        info.UseDefaultCredentials = GarbeLia.Core.Common.Configs.Application.Config.UseProxyDefaultCredentials;

        return info;
    }

    /// <summary>
    /// HTTP(S)のURLかを返す
    /// </summary>
    /// <param name="downloadUrl"></param>
    /// <returns></returns>
    private static bool IsNeedsServerConnecting(string downloadUrl)
    {
        // Blank input is rejected before parsing.
        if (string.IsNullOrWhiteSpace(downloadUrl))
        {
            return false;
        }

        try
        {
            // An https URL returns true. C:\books\a.ibe and UNC paths parse as file URIs and
            // return false, as do ftp URLs. A relative path such as books/a throws
            // UriFormatException and also returns false.
            var uri = new Uri(downloadUrl);

            // ローカルらしきとき(UNC含む)
            if (uri.IsFile)
            {
                return false;
            }

            if (Uri.CheckSchemeName(uri.Scheme) == false)
                return false;

            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                return true;

            return false;
        }
        catch (UriFormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// サイトから取得してきたFormatIDをFileFormatIDに変換する
    /// </summary>
    /// <param name="siteFormat"></param>
    /// <returns></returns>
    public static string GetFormatType(CLI_FILE_FORMAT_ID siteFormat)
    {
        var fileFormat = string.Empty;

        // Ids without a case, including unknown values, yield an empty string.
        switch (siteFormat)
        {
            case CLI_FILE_FORMAT_ID.SFM_DOTBOOK:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_DOTBOOK;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_DOTBOOK_COMIC:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_DOTBOOK_COMIC;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_XMD:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_XMDF;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_HYC:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_HYC;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_EPUB:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_EPUB;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_PDF:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_PDF;
                    break;
                }
            case CLI_FILE_FORMAT_ID.SFM_OMF:
                {
                    fileFormat = EbookFile.FormatType.FORMAT_OMF;
                    break;
                }

        }
        return fileFormat;
    }
}
