namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that starts a thumbnail upload, given an integer and a path.
    /// </summary>
    public delegate void DelegateStartThumbnailUpload(int i, string path);
}
