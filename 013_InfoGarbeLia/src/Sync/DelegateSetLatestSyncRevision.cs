namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that stores the latest sync revision for an integer type, the counterpart of
    /// DelegateGetLatestSyncRevision.
    /// </summary>
    public delegate void DelegateSetLatestSyncRevision(int type, long revision);
}
