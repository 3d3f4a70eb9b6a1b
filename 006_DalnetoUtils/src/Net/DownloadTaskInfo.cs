/*
 * Plain mutable record of one download: the address to fetch, with an optional list of alternative
 * addresses, and the file to write. It also holds request options, plus the progress, state and
 * error text that a download task updates while running.
 */
using System;
using System.Net;

namespace Dalneto.Utils.Net
{
    public class DownloadTaskInfo : IDownloadTaskInfo, IDisposable
    {
        private WebHeaderCollection _headers;

        public DownloadTaskInfo(string uri, string filePath, bool requireExternalAuth = false)
        {
            State = DownloadTask.DownloadState.Ready;
            Uri = uri;
            UriBase = uri;
            UriArray = null;
            FilePath = filePath;
            ContentType = "";
            BytesReceived = 0;
            TotalBytesToReceive = 0;
            ProgressPercentage = 0;
            Error = "";
            RequireExternalAuth = requireExternalAuth;
        }

        /// <summary>
        /// Takes the first element as both Uri and UriBase and keeps the whole array for fallback.
        /// The array must hold at least one element, or the indexing throws.
        /// </summary>
        public DownloadTaskInfo(string[] Uris, string filePath, bool requireExternalAuth = false)
        {
            State = DownloadTask.DownloadState.Ready;
            UriArray = Uris;
            Uri = Uris[0];
            UriBase = Uris[0];
            FilePath = filePath;
            ContentType = "";
            BytesReceived = 0;
            TotalBytesToReceive = 0;
            ProgressPercentage = 0;
            Error = "";
            RequireExternalAuth = requireExternalAuth;
        }

        public DownloadTask.DownloadState State { get; set; }

        public string Uri { get; set; }

        public string[] UriArray { get; set; }

        public bool RequireExternalAuth { get; set; }

        public string UriBase { get; set; }

        public string FilePath { get; set; }

        public string UserAgent { get; set; }

        /// <summary>
        /// Created on first read and again after being set to null, so the getter never returns
        /// null.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                if (_headers == null)
                    _headers = new WebHeaderCollection();
                return _headers;
            }
            set
            {
                _headers = value;
            }
        }

        public bool UseProxyDefaultCredentials { get; set; }

        public string ContentType { get; set; }

        public long BytesReceived { get; set; }

        public long TotalBytesToReceive { get; set; }

        public int ProgressPercentage { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Holds nothing to release; disposing is a no-op.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
