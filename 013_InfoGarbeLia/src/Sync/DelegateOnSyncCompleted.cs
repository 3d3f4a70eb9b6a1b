namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that receives a sync type and its integer result when the sync completes.
    /// </summary>
    public delegate void DelegateOnSyncCompleted(int type, int result);
}
