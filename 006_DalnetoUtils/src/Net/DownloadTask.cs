/*
 * Abstract base for a background download whose status lives in a shared IDownloadTaskInfo.
 * Subclasses supply the work through CreateTask, Start and Cancel. They report bytes through
 * Progress, which stores them in the info object and raises ProgressChanged, and they turn
 * exceptions into display text through SetError. The Task property is built lazily on first read.
 * Each ContinueWith overload replaces it with the new continuation, so Wait blocks until the last
 * appended step finishes.
 */
using System;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using Dalneto.Utils.Properties;
using Dalneto.Utils.Threading;

namespace Dalneto.Utils.Net
{
    public abstract class DownloadTask : IProgress, IDisposable
    {
        /// <summary>
        /// Snapshot of the progress values taken when the event is raised. ProgressChanged is typed
        /// as plain EventHandler, so subscribers cast the args to this type.
        /// </summary>
        public class DownloadProgressChangedEventArgs : EventArgs
        {
            public long TotalBytesToReceive { get; private set; }
            public long BytesReceived { get; private set; }
            public int ProgressPercentage { get; private set; }

            public DownloadProgressChangedEventArgs(IDownloadTaskInfo taskInfo)
            {
                TotalBytesToReceive = taskInfo.TotalBytesToReceive;
                BytesReceived = taskInfo.BytesReceived;
                ProgressPercentage = taskInfo.ProgressPercentage;
            }
        }
        public enum DownloadState
        {
            Ready,
            Running,
            Completed,
            Canceled,
            Error,
            Delete
        }

        public IDownloadTaskInfo TaskInfo { get; private set; }

        public int ProgressPercentage
        {
            get
            {
                if (TaskInfo != null)
                {
                    return TaskInfo.ProgressPercentage;
                }
                else
                {
                    return 0;
                }
            }
        }

        public event EventHandler ProgressChanged;

        private Task _task;
        /// <summary>
        /// CreateTask runs once, on first read. The setter lets ContinueWith swap in the
        /// continuation, so later reads and Wait see the whole chain.
        /// </summary>
        protected Task Task
        {
            get { return _task ?? (_task = CreateTask()); }
            set { _task = value; }
        }

        protected abstract Task CreateTask();

        public DownloadTask(IDownloadTaskInfo taskInfo)
        {
            this.TaskInfo = taskInfo;
        }

        public abstract void Start();
        public abstract void Cancel();

        /// <summary>
        /// Values are stored before the event fires, so handlers that read TaskInfo see the new
        /// figures. The event runs on the caller's thread, and the delegate is copied to a local
        /// before the null check.
        /// </summary>
        protected void Progress(long totalBytesToReceive, long bytesReceived, int progressPercentage)
        {
            if (TaskInfo == null)
            {
                return;
            }
            TaskInfo.TotalBytesToReceive = totalBytesToReceive;
            TaskInfo.BytesReceived = bytesReceived;
            TaskInfo.ProgressPercentage = progressPercentage;

            var hander = ProgressChanged;
            if (hander != null)
            {
                hander(this, new DownloadProgressChangedEventArgs(TaskInfo));
            }
        }

        /// <summary>例外から、表示する文字列を設定する</summary>
        protected virtual void SetError(Exception e)
        {
            if (TaskInfo == null)
            {
                return;
            }

            // State becomes Error before any message is chosen, so a null exception still marks
            // the task failed, with empty text.
            TaskInfo.State = DownloadTask.DownloadState.Error;

            if (e == null)
            {
                TaskInfo.Error = "";
                return;
            }

            var webEx = e as WebException;
            if (webEx != null)
            {
                var status = webEx.Status;
                switch (status)
                {
                    case WebExceptionStatus.Timeout:
                        TaskInfo.Error = Resources.WebErrorTimeout;
                        break;
                    case WebExceptionStatus.ProtocolError:
                        // 404 and 403 get fixed texts; any other HTTP status is formatted in by
                        // number, e.g. 500 fills WebErrorProtocolError with 500.
                        var res = (webEx.Response as HttpWebResponse).StatusCode;
                        switch (res)
                        {
                            case HttpStatusCode.NotFound:
                                TaskInfo.Error = Resources.WebErrorNotFound;
                                break;
                            case HttpStatusCode.Forbidden:
                                TaskInfo.Error = Resources.WebErrorAccessDenied;
                                break;
                            default:
                                TaskInfo.Error = string.Format(Resources.WebErrorProtocolError, (int)res);
                                break;
                        }
                        break;
                    case WebExceptionStatus.NameResolutionFailure:
                        TaskInfo.Error = Resources.WebErrorServerNotFound;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        TaskInfo.Error = Resources.WebErrorConnectionFailed;
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        TaskInfo.Error = Resources.WebErrorReceiveFailed;
                        break;
                    default:
                        // Other transport failures show the numeric value of the
                        // WebExceptionStatus.
                        TaskInfo.Error = string.Format(Resources.WebErrorCannotAccess, (int)status);
                        break;
                }
            }
            else
            {
                TaskInfo.Error = e == null ? "" : e.Message;
            }
        }

        /// <summary>
        /// Stores the continuation as the new Task and returns this, so calls can be chained.
        /// </summary>
        public DownloadTask ContinueWith(Action<Task> continuationAction)
        {
            Task = Task.ContinueWith(continuationAction);
            return this;
        }

        public DownloadTask ContinueWith(Action<Task> continuationAction, TaskScheduler scheduler)
        {
            Task = Task.ContinueWith(continuationAction, scheduler);
            return this;
        }

        public DownloadTask ContinueWith(Func<Task, Task> continuationFunction)
        {
            // Unwrap makes the stored Task finish when the task returned by the function finishes,
            // not when the function returns it.
            Task = Task.ContinueWith(continuationFunction).Unwrap();
            return this;
        }

        public DownloadTask ContinueWith(Func<Task, Task> continuationFunction, TaskScheduler scheduler)
        {
            Task = Task.ContinueWith(continuationFunction, scheduler).Unwrap();
            return this;
        }

        /// <summary>
        /// Reading Task here creates it through CreateTask if nothing else has.
        /// </summary>
        public void Wait()
        {
            Task.Wait();
        }

        /// <summary>
        /// Passes disposal on to the info object.
        /// </summary>
        public virtual void Dispose()
        {
            if (TaskInfo != null)
            {
                TaskInfo.Dispose();
            }
        }
    }
}
