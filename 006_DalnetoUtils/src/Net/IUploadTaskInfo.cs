/*
 * State shared between an upload task and its caller: target, file, progress counters, state and
 * error text.
 */
using System;

namespace Dalneto.Utils.Net
{
    public interface IUploadTaskInfo : IDisposable
    {
        UploadTask.UploadState State { get; set; }
        String Uri { get; set; }
        String UriBase { get; set; }
        String FilePath { get; set; }
        Int64 BytesUploaded { get; set; }
        Int64 TotalBytesToUpload { get; set; }
        Int32 ProgressPercentage { get; set; }
        String Error { get; set; }
    }
}
