/*
 * Mutable record of one upload: target address, source file, and the state, progress and error
 * text that an upload task updates.
 */
using System;

namespace Dalneto.Utils.Net
{
    public class UploadTaskInfo : IUploadTaskInfo, IDisposable
    {
        /// <summary>
        /// Starts in Ready with zero progress and empty error text, and UriBase begins equal to
        /// Uri.
        /// </summary>
        public UploadTaskInfo(string uri, string filePath)
        {
            State = UploadTask.UploadState.Ready;
            Uri = uri;
            UriBase = uri;
            FilePath = filePath;
            BytesUploaded = 0;
            TotalBytesToUpload = 0;
            ProgressPercentage = 0;
            Error = "";
        }

        public UploadTask.UploadState State { get; set; }

        public string Uri { get; set; }

        public string UriBase { get; set; }

        public string FilePath { get; set; }

        public long BytesUploaded { get; set; }

        public long TotalBytesToUpload { get; set; }

        public int ProgressPercentage { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
