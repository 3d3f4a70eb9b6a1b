namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback handed the book download entries to start downloading.
    /// </summary>
    public delegate void DelegateDoDownloads(DownloadBookInfoWapper[] bookDLInfos);
}
