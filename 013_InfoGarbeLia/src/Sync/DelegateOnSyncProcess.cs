namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that receives a sync type and an integer progress value.
    /// </summary>
    public delegate void DelegateOnSyncProcess(int type, int process);
}
