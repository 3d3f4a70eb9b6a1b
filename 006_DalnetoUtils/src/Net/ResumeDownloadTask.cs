/*
 * Downloads TaskInfo.Uri into TaskInfo.FilePath, and if part of the file is already on disk, asks
 * only for the missing bytes and writes them after it. The download body lives in one root task
 * that is built lazily; Start runs it, and CreateTask wraps it in a continuation that maps the
 * outcome to TaskInfo.State. A 416 reply, or a partial reply with no usable start, makes the body
 * fetch the whole resource again and rewrite the file. One token source, created together with the
 * root task, lets Cancel and Dispose stop the body between reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Dalneto.Utils.Net
{
    /// <summary>
    /// 中断したダウンロードを途中から再開できるダウンロードタスクです。
    /// </summary>
    public class ResumeDownloadTask : DownloadTask
    {
        /// <summary>
        /// 8192 bytes, used both as the read buffer and as the FileStream buffer.
        /// </summary>
        private const int BUFFER_SIZE = 1024 * 8;

        /// <summary>
        /// Null until the root task is built, so Cancel before then has nothing to signal.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private Task _rootTask;

        public ResumeDownloadTask(IDownloadTaskInfo taskInfo)
            : base(taskInfo)
        {
        }

        private Task RootTask
        {
            get
            {
                return _rootTask ?? (_rootTask = CreateRootTask());
            }
        }

        private Task CreateRootTask()
        {
            // The same token goes to the Task constructor and to every check in the body. Whether
            // the cancel lands before the body starts or while it runs, the task ends Canceled.
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            _tokenSource = tokenSource;

            Task task = new Task(() =>
            {
                tokenSource.Token.ThrowIfCancellationRequested();

                //ダウンロードのステータスを設定する
                TaskInfo.State = DownloadState.Running;

                //再開範囲のfrom位置を取得する
                long rangeFrom = 0;
                // The download resumes only when the file is at least as long as BytesReceived. A
                // 5000-byte file with BytesReceived 4000 gives rangeFrom 4000. A 3000-byte or
                // missing file gives 0, which is a fresh download.
                if (GetFileSize(TaskInfo.FilePath) >= TaskInfo.BytesReceived)
                {
                    rangeFrom = TaskInfo.BytesReceived;
                }

                WebResponse webResponse = null;

                try
                {
                    //　リクエストを送ってダウンロードを開始する
                    try
                    {
                        webResponse = Request(TaskInfo.Uri, rangeFrom);
                    }
                    catch (WebException webEx)
                    {
                        tokenSource.Token.ThrowIfCancellationRequested();

                        // A 416 status means the stored offset no longer fits the resource, so the
                        // request is repeated with no range. Any other failure propagates and
                        // faults the task.
                        if (webEx.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpWebResponse httpResponse = webEx.Response as HttpWebResponse;
                            if (httpResponse.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                            {
                                if (webResponse != null)
                                {
                                    webResponse.Close();
                                }

                                //初めからリクエストを送り直す
                                webResponse = Request(TaskInfo.Uri, 0);
                            }
                            else
                            {
                                throw;
                            }
                        }
                        else
                        {
                            throw;
                        }
                    }
                    // This is checked after the response arrives, so a cancel during the request
                    // stops the task before the file is touched.
                    tokenSource.Token.ThrowIfCancellationRequested();

                    //コンテンツの範囲を取得する
                    long offset = 0;
                    try
                    {
                        offset = GetContentRange(webResponse);
                    }
                    catch (InvalidDataException)
                    {
                        // Reached for a 416, or for a 206 whose Content-Range has no start. The
                        // retry leaves offset at 0, so Write rewrites the file from the beginning.
                        if (webResponse != null)
                        {
                            webResponse.Close();
                        }

                        //リクエストの再開が拒否された場合は初めからリクエストを送り直す
                        webResponse = Request(TaskInfo.Uri, 0);
                        tokenSource.Token.ThrowIfCancellationRequested();
                    }

                    //レスポンスをファイルへ追加する
                    Write(webResponse, TaskInfo.FilePath, offset, tokenSource);

                    try
                    {
                        //コンテンツタイプを設定する
                        TaskInfo.ContentType = webResponse.ContentType;
                    }
                    catch (Exception)
                    {
                    }

                    //ダウンロードのステータスを設定する
                    TaskInfo.State = DownloadState.Completed;
                }
                finally
                {
                    // This runs on success, failure and cancellation alike, so the response is
                    // always closed.
                    if (webResponse != null)
                    {
                        webResponse.Close();
                        webResponse = null;
                    }
                }
            }, tokenSource.Token);

            return task;
        }

        /// <summary>
        /// ContinueWith&lt;Task&gt; gives a Task&lt;Task&gt; whose result is the finished root
        /// task. Unwrap turns it into a task that ends after State is set and then carries the root
        /// task's own outcome.
        /// </summary>
        protected override Task CreateTask()
        {
            return RootTask.ContinueWith<Task>(task =>
            {
                if (task.IsCanceled)
                {
                    TaskInfo.State = DownloadState.Canceled;
                }
                else if (task.Exception != null)
                {
                    var ex = task.Exception.InnerExceptions.FirstOrDefault();
                    if (ex != null && ex is OperationCanceledException)
                    {
                        // Handle with a predicate that always returns true marks every flattened
                        // inner exception as handled, so Handle throws nothing.
                        TaskInfo.State = DownloadState.Canceled;

                        //後始末だけで完了させる
                        task.Exception.Flatten().Handle(_ => { return true; });
                    }
                    else
                    {
                        SetError(ex);
                    }
                }
                else
                {
                    TaskInfo.State = DownloadState.Completed;
                }

                return task;
            }).Unwrap();
        }

        /// <summary>
        /// A missing file throws FileNotFoundException, which is an IOException, so its length
        /// counts as 0.
        /// </summary>
        private long GetFileSize(string filePath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(TaskInfo.FilePath);

                return fileInfo.Length;
            }
            catch (System.ArgumentException) { }
            catch (System.IO.IOException) { }
            catch (System.Security.SecurityException) { }
            catch (System.UnauthorizedAccessException) { }
            catch (System.NotSupportedException) { }

            return 0;
        }

        /// <summary>
        /// Sends a GET with the task's User-Agent, every value of every header, and the
        /// proxy-credentials flag. A range is added only when rangeFrom is positive.
        /// </summary>
        private WebResponse Request(string uri, long rangeFrom)
        {
            HttpWebRequestBuilder requestBuilder = new HttpWebRequestBuilder(uri);

            //User-Agentが指定されている場合はheaderのUser-Agentではなく
            //HttpWebRequest.UserAgentプロパティに設定する
            if (!string.IsNullOrWhiteSpace(TaskInfo.UserAgent))
            {
                requestBuilder.UserAgent = TaskInfo.UserAgent;
            }

            //Headerを設定
            if (TaskInfo.Headers != null && TaskInfo.Headers.Count > 0)
            {
                foreach (string key in TaskInfo.Headers.AllKeys)
                {
                    foreach (string value in TaskInfo.Headers.GetValues(key))
                    {
                        requestBuilder.AddHeader(key, value);
                    }
                }
            }

            requestBuilder.UseProxyDefaultCredentials = TaskInfo.UseProxyDefaultCredentials;

            if (rangeFrom > 0)
            {
                requestBuilder.RangeFrom = rangeFrom;
            }

            return requestBuilder.BuildGet().GetResponse();
        }

        /// <summary>
        /// Turns the response into a write offset. A non-HTTP response, or any status other than
        /// 206 or 416, gives 0, meaning the body is the whole resource.
        /// </summary>
        private long GetContentRange(WebResponse response)
        {
            HttpWebResponse httpResponse = response as HttpWebResponse;
            if (httpResponse == null)
            {
                return 0;
            }

            //リクエストの再開に対応しているか
            //Content-Range: bytes 1000100000-1000263681/1000263682
            if (httpResponse.StatusCode == HttpStatusCode.PartialContent)
            {
                var valueString = httpResponse.GetResponseHeader("Content-Range");
                Match range = Regex.Match(valueString, @"bytes\s+((?<from>\d*)-(\d*)|\*)/((\d+)|\*)");
                long offset;
                if (!string.IsNullOrWhiteSpace(range.Groups["from"].Value) &&
                    long.TryParse(range.Groups["from"].Value, out offset))
                {
                    return offset;
                }
                throw new InvalidDataException();
            }
            //416 Requested Range Not Satisfiable
            else if (httpResponse.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
            {
                throw new InvalidDataException();
            }

            return 0;
        }

        /// <summary>
        /// Responseのコンテンツをファイルへ追加する
        /// </summary>
        /// <param name="outputPath">コンテンツの追加先となるファイルパス</param>
        /// <param name="offset">コンテンツの追加先の位置</param>
        private void Write(WebResponse response, string outputPath, long offset, CancellationTokenSource tokenSource)
        {
            //合計バイト数を設定し、ダウンロードの進捗状況を0%にする
            long totalBytesToReceive = TaskInfo.TotalBytesToReceive;
            // A resumed write keeps the stored total, because a partial reply's ContentLength
            // counts only the remaining bytes. With offset 4000 and ContentLength 6000, the total
            // stays 10000.
            if (totalBytesToReceive <= 0 || offset <= 0)
            {
                //Mp3ファイルとかだと-1が返ってくる
                try
                {
                    totalBytesToReceive = response.ContentLength;
                }
                catch (NotSupportedException) { }
            }
            using (Stream stream = response.GetResponseStream())
            {
                // OpenOrCreate keeps existing bytes so a resumed body lands after them. A download
                // written from 0 truncates the file first.
                using (FileStream fileStream = new FileStream(outputPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, BUFFER_SIZE))
                {
                    long bytesReceived = 0;
                    if (offset > 0)
                    {
                        fileStream.Seek(offset, SeekOrigin.Begin);
                        // Counting from offset makes progress include the bytes that earlier runs
                        // wrote.
                        bytesReceived = offset;
                    }
                    else
                    {
                        fileStream.SetLength(0);
                    }

                    byte[] buff = new byte[BUFFER_SIZE];
                    int bytesRead = 0;

                    while (true)
                    {
                        // Checked before each read, so a cancel takes effect within one block and
                        // leaves what was already written in the file.
                        tokenSource.Token.ThrowIfCancellationRequested();

                        bytesRead = stream.Read(buff, 0, BUFFER_SIZE);
                        if (bytesRead == 0)
                        {
                            break;
                        }

                        //取得した内容を書き込む
                        fileStream.Write(buff, 0, bytesRead);

                        // The percentage is floored: 4500 of 10000 gives 45. A total of 0 or -1
                        // keeps the percentage at 0.
                        bytesReceived += bytesRead;

                        //進行状況を更新
                        Progress(
                            totalBytesToReceive,
                            bytesReceived,
                            totalBytesToReceive > 0
                                ? (int)Math.Floor((double)bytesReceived / totalBytesToReceive * 100)
                                : 0
                        );
                    }
                }
            }
        }

        public override void Start()
        {
            // A download already marked Completed is not run again.
            if (TaskInfo.State == DownloadState.Completed)
            {
                return;
            }

            RootTask.Start();
        }

        public override void Cancel()
        {
            // Signals the token the root task shares. The body stops at its next check, and the
            // continuation sets State to Canceled.
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
            }
        }

        public override void Dispose()
        {
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
            }

            base.Dispose();
        }
    }
}
