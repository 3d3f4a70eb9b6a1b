/*
 * Satisfies IDownloadHandler with members that do nothing: each handler overload has an empty
 * body, Progress is 0, CurrentTask is null, and BookInfo returns a new empty OneBookInfo on each
 * read.
 */
using System;
using Dalneto.Utils.Net;
using GarbeLia.Two.Model;

// ReSharper disable once CheckNamespace
public sealed class DownloadProgressHandler : IDownloadHandler
{
    public void HandleDownload(DownloadTask value)
    {
    }

    public void GetBookInfo() { }

    public int Progress => 0;

    public OneBookInfo BookInfo => new OneBookInfo();

    public DownloadTask CurrentTask => null;

    public void HandleDownload(OneBookInfo info)
    {
    }

    public void HandleDownload(object sender, EventArgs e)
    {
    }

    public void HandleDownload(global::Info.GarbeLia.Database.CLI_DOWNLOAD_STATUS obj)
    {
    }

    public void HandleDownload(string dir)
    {
    }
}
