/*
 * Abstract base for a background upload that mirrors the download base. Status lives in an
 * IUploadTaskInfo, and subclasses supply CreateTask, Start and Cancel. Progress stores byte counts
 * and raises ProgressChanged, and ContinueWith replaces the lazily created Task with each appended
 * continuation. It has no error mapping and no Wait.
 */
using System;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using Dalneto.Utils.Threading;

namespace Dalneto.Utils.Net
{
    public abstract class UploadTask : IProgress, IDisposable
    {
        /// <summary>
        /// Copies the three progress values at raise time; handlers of ProgressChanged cast
        /// EventArgs to this type.
        /// </summary>
        public class UploadProgressChangedEventArgs : EventArgs
        {
            public long TotalBytesToUpload { get; private set; }
            public long BytesUploaded { get; private set; }
            public int ProgressPercentage { get; private set; }

            public UploadProgressChangedEventArgs(IUploadTaskInfo taskInfo)
            {
                TotalBytesToUpload = taskInfo.TotalBytesToUpload;
                BytesUploaded = taskInfo.BytesUploaded;
                ProgressPercentage = taskInfo.ProgressPercentage;
            }
        }

        public enum UploadState
        {
            Ready,
            Running,
            Completed,
            Canceled,
            Error,
            Delete
        }

        public IUploadTaskInfo TaskInfo { get; private set; }

        /// <summary>
        /// Reads through to the info object, giving 0 without one.
        /// </summary>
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
        /// Built by CreateTask on first read; ContinueWith overwrites it, so later callers see the
        /// newest continuation.
        /// </summary>
        protected Task Task
        {
            get { return _task ?? (_task = CreateTask()); }
            set { _task = value; }
        }

        protected abstract Task CreateTask();

        public UploadTask(IUploadTaskInfo taskInfo)
        {
            this.TaskInfo = taskInfo;
        }

        public abstract void Start();
        public abstract void Cancel();

        /// <summary>
        /// Ignored without an info object. Values are stored before the event fires, on the
        /// caller's thread, and the delegate is copied to a local first.
        /// </summary>
        protected void Progress(long totalBytesToUpload, long bytesUploaded, int progressPercentage)
        {
            if (TaskInfo == null)
            {
                return;
            }
            TaskInfo.TotalBytesToUpload = totalBytesToUpload;
            TaskInfo.BytesUploaded = bytesUploaded;
            TaskInfo.ProgressPercentage = progressPercentage;

            var hander = ProgressChanged;
            if (hander != null)
            {
                hander(this, new UploadProgressChangedEventArgs(TaskInfo));
            }
        }

        public UploadTask ContinueWith(Action<Task> continuationAction)
        {
            Task = Task.ContinueWith(continuationAction);
            return this;
        }

        public UploadTask ContinueWith(Action<Task> continuationAction, TaskScheduler scheduler)
        {
            Task = Task.ContinueWith(continuationAction, scheduler);
            return this;
        }

        /// <summary>
        /// Unwrap makes the stored Task end when the task returned by the function ends.
        /// </summary>
        public UploadTask ContinueWith(Func<Task, Task> continuationFunction)
        {
            Task = Task.ContinueWith(continuationFunction).Unwrap();
            return this;
        }

        public UploadTask ContinueWith(Func<Task, Task> continuationFunction, TaskScheduler scheduler)
        {
            Task = Task.ContinueWith(continuationFunction, scheduler).Unwrap();
            return this;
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
