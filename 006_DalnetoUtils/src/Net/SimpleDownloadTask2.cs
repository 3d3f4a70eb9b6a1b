/*
 * Downloads one resource over HTTP to a file on a background task, moving to the next alternative
 * address when a request or the write fails. RootTask holds the actual work: it builds the request
 * through HttpWebRequestBuilder, optionally lets a registered callback alter it, and streams the
 * body into FilePath while reporting progress. CreateTask wraps RootTask in a continuation that
 * records Completed, Canceled or Error in TaskInfo. Start runs RootTask, and Cancel and Dispose
 * signal the token that the work checks between reads.
 */
using Dalneto.Utils.Properties;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Dalneto.Utils.Net
{
    public class SimpleDownloadTask2 : DownloadTask
    {
        /// <summary>
        /// Static, so one callback set through any instance applies to every instance. Request
        /// calls it only when TaskInfo.RequireExternalAuth is true, and it must be set before such
        /// a task runs.
        /// </summary>
        internal static RequireAdditionalInfo _RequireAdditionalInfo;
        public delegate HttpWebRequest RequireAdditionalInfo(IDownloadTaskInfo taskInfo, HttpWebRequest req);
        public void Setfunc_RequireAdditionalInfo(RequireAdditionalInfo func)
        {
            _RequireAdditionalInfo = func;
        }



        private const int BUFFER_SIZE = 1024 * 8;

        CancellationTokenSource _tokenSource;
        Task _rootTask;
        public SimpleDownloadTask2(IDownloadTaskInfo taskInfo)
            : base(taskInfo)
        {
        }

        private Task RootTask
        {
            get
            {
                // Created once, together with the cancellation source, so Cancel has no effect
                // before RootTask is first read.
                return _rootTask ?? (_rootTask = CreateRootTask());
            }
        }
        private Task CreateRootTask()
        {
            var tokenSource = new CancellationTokenSource();
            _tokenSource = tokenSource;

            // The token is also passed to the Task constructor, so a cancellation thrown through
            // ThrowIfCancellationRequested ends the task as Canceled rather than Faulted.
            return new Task(() =>
            {

                tokenSource.Token.ThrowIfCancellationRequested();

                TaskInfo.State = DownloadTask.DownloadState.Running;

                string uri = TaskInfo.Uri;

                // -1 marks a single-address download. With an array, index 0 stands for the first
                // address, which is also TaskInfo.Uri when the array constructor was used.
                int urlindex = -1;
                if (TaskInfo.UriArray != null)
                    urlindex = 0;

                WebResponse response = null;
                while (true)
                {
                    tokenSource.Token.ThrowIfCancellationRequested();

                    try
                    {
                        response = Request(uri, 0);

                        Write(response, TaskInfo.FilePath, 0, tokenSource);
                    }
                    catch (Exception ex)
                    {
                        // On failure the next non-blank address is taken and blank ones are
                        // skipped. With [a, "", c], a failure on a skips the blank and retries
                        // with c. A failure on c, the last entry, leaves uri empty and the
                        // exception is rethrown.
                        if (TaskInfo.UriArray == null || urlindex >= TaskInfo.UriArray.Length - 1)
                        {
                            uri = string.Empty;
                        }
                        else
                        {
                            while (true)
                            {
                                urlindex++;
                                uri = TaskInfo.UriArray[urlindex];

                                if (!string.IsNullOrWhiteSpace(uri))
                                    break;
                                if (urlindex + 1 >= TaskInfo.UriArray.Length)
                                    break;
                            }
                        }
                        if (string.IsNullOrWhiteSpace(uri))
                        {
                            if (response != null)
                            {
                                response.Dispose();
                                response = null;
                            }

                            throw ex;
                        }

                        continue;
                    }

                    break;
                }

                try
                {
                    TaskInfo.ContentType = response.ContentType;
                    // Exceptions from this bookkeeping are swallowed, so the response is still
                    // disposed below.
                    if (!string.IsNullOrWhiteSpace(uri))
                        TaskInfo.State = DownloadTask.DownloadState.Completed;
                }
                catch (Exception)
                {
                }

                response.Dispose();
                response = null;
            }, tokenSource.Token);
        }

        protected override Task CreateTask()
        {
            // The continuation returns its antecedent and Unwrap yields it, so the stored Task
            // ends in the same state as RootTask, with TaskInfo.State already updated. This
            // continuation exists only once the Task property is read, e.g. by Wait or
            // ContinueWith.
            return RootTask
                .ContinueWith(task =>
                {
                    if (task.IsCanceled)
                    {
                        TaskInfo.State = DownloadTask.DownloadState.Canceled;
                    }
                    else if (task.Exception != null)
                    {
                        var ex = task.Exception.InnerExceptions.FirstOrDefault();
                        if (ex != null && ex is OperationCanceledException)
                        {
                            TaskInfo.State = DownloadTask.DownloadState.Canceled;
                            // Handle with an always-true predicate marks the cancellation
                            // exceptions as observed.
                            task.Exception.Flatten().Handle(e => { return true; });
                        }
                        else
                        {
                            SetError(ex);
                        }
                    }
                    else
                    {
                        TaskInfo.State = DownloadTask.DownloadState.Completed;
                    }

                    return task;
                }).Unwrap();
        }

        private WebResponse Request(string uri, long rangeFrom)
        {
            var httpBuilder = new HttpWebRequestBuilder(uri);
            if (!string.IsNullOrWhiteSpace(TaskInfo.UserAgent))
            {
                httpBuilder.UserAgent = TaskInfo.UserAgent;
            }
            if (TaskInfo.Headers != null && TaskInfo.Headers.Count > 0)
            {
                foreach (var ky in TaskInfo.Headers.AllKeys)
                {
                    foreach (var vl in TaskInfo.Headers.GetValues(ky))
                    {
                        httpBuilder.AddHeader(ky, vl);
                    }
                }
            };
            httpBuilder.UseProxyDefaultCredentials = TaskInfo.UseProxyDefaultCredentials;
            // Called here only with 0, so no Range header is requested.
            if (rangeFrom > 0)
            {
                httpBuilder.RangeFrom = rangeFrom;
            }
            WebRequest webRequest = httpBuilder.BuildGet();
            // A null result from the callback keeps the request built above.
            if (TaskInfo.RequireExternalAuth)
            {
                var httpWebReq = webRequest as HttpWebRequest;
                var res = _RequireAdditionalInfo(TaskInfo, httpWebReq);
                if (res != null)
                {
                    webRequest = res;
                }
            }

            var response = webRequest.GetResponse();

            return response;
        }

        private void Write(WebResponse response, String outputPath, long offset, CancellationTokenSource tokenSource)
        {
            // A total already stored in TaskInfo takes precedence. Otherwise the response's
            // ContentLength is used, which is -1 when the server sends none.
            long total = TaskInfo.TotalBytesToReceive;
            long length = 0;
            try
            {
                length = response.ContentLength;
            }
            catch (NotSupportedException)
            {
                // ContentLengthがサポートされていないプロトコルの場合の例外
            }
            if (total <= 0)
            {
                total = length;
            }

            using (Stream input = response.GetResponseStream())
            {
                // OpenOrCreate does not truncate, so the file is cut to the written length once
                // the body has been copied.
                using (FileStream output = new FileStream(outputPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read | FileShare.Inheritable, BUFFER_SIZE))
                {
                    long succeed = 0;
                    // Offset is 0 from the current caller, so writing starts at the beginning of
                    // the file.
                    if (offset > 0)
                    {
                        output.Seek(offset, SeekOrigin.Begin);
                        succeed = offset;
                    }

                    byte[] buffer = new byte[BUFFER_SIZE];
                    int readSize = 0;
                    int errorCnt = 0;
                    while (true)
                    {
                        tokenSource.Token.ThrowIfCancellationRequested();

                        readSize = input.Read(buffer, 0, BUFFER_SIZE);

                        if (readSize == 0)
                        {
                            // With an unknown length (-1) the first empty read ends the loop.
                            // Otherwise it waits 100 ms and reads again, and after the fourth
                            // short read it reports the shortfall as a receive failure.
                            if (length <= succeed)
                            {
                                break;
                            }
                            else if (length > succeed)
                            {
                                errorCnt++;
                                Thread.Sleep(100);
                            }
                            if (errorCnt > 3)
                                throw new WebException(Resources.WebErrorReceiveFailed, WebExceptionStatus.ReceiveFailure);
                        }

                        output.Write(buffer, 0, readSize);

                        // Reads that begin within the first 30 counted bytes and bring at least 30
                        // bytes are inspected. The whole buffer is decoded as UTF-8, upper-cased
                        // and checked for an HTML start tag. Those bytes are already written when
                        // the exception is thrown.
                        if (((succeed - offset) <= 30) && (readSize >= 30))
                        {
                            var str = Encoding.UTF8.GetString(buffer);

                            if (IsHTML(str.ToUpper()))
                            {
                                throw new FileFormatException("ダウンロードされたファイルが書籍ではありません。");
                            }
                        }

                        succeed += readSize;

                        // E.g. total 2000 and succeed 500 give Floor(25.0) = 25; an unknown total
                        // reports 0 percent.
                        Progress(total, succeed, total > 0 ? (int)Math.Floor((double)succeed / total * 100) : 0);
                    }

                    output.SetLength(succeed);
                }
            }
        }

        bool IsHTML(string header)
        {
            if (string.IsNullOrEmpty(header))
            {
                return false;
            }
            else
            {
                return (header.Trim().StartsWith("<HTML") || header.Trim().StartsWith("<!DOCTYPE HTML"));
            }
        }


        /// <summary>
        /// A task already marked Completed is not run again. Otherwise a second Start throws, as a
        /// Task can be started only once.
        /// </summary>
        public override void Start()
        {
            if (TaskInfo.State == DownloadTask.DownloadState.Completed)
                return;
            RootTask.Start();
        }

        public override void Cancel()
        {
            if (_tokenSource != null)
                _tokenSource.Cancel();
        }

        /// <summary>
        /// Cancels first, so a running download stops at its next token check.
        /// </summary>
        public override void Dispose()
        {
            if (_tokenSource != null)
                _tokenSource.Cancel();
            base.Dispose();
        }
    }
}
