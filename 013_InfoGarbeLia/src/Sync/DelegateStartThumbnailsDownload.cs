namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback handed the thumbnail download entries to start.
    /// </summary>
    public delegate void DelegateStartThumbnailsDownload(DownloadThumbnailInfoWapper[] thumbInfos);
}
