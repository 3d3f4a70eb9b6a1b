namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback invoked when a sync starts, with a single integer argument.
    /// </summary>
    public delegate void DelegateOnSyncStart(int i);
}
