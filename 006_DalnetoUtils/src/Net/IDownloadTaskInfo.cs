/*
 * State shared between a download task and its caller. ResumeDownloadTask reads the request
 * settings and BytesReceived to pick a resume point, and writes State and ContentType back.
 */
using System.Net;

namespace Dalneto.Utils.Net
{
    using System;

    public interface IDownloadTaskInfo : IDisposable
    {
        DownloadTask.DownloadState State { get; set; }
        String Uri { get; set; }
        String[] UriArray { get; set; }
        Boolean RequireExternalAuth { get; set; }
        String UriBase { get; set; }
        String FilePath { get; set; }
        String UserAgent { get; set; }
        WebHeaderCollection Headers { get; set; }
        bool UseProxyDefaultCredentials { get; set; }
        String ContentType { get; set; }
        Int64 BytesReceived { get; set; }
        Int64 TotalBytesToReceive { get; set; }
        Int32 ProgressPercentage { get; set; }
        String Error { get; set; }
    }
}
