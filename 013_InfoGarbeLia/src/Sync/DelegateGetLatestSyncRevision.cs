namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that returns the latest sync revision, as a long, for an integer type.
    /// </summary>
    public delegate long DelegateGetLatestSyncRevision(int type);
}
