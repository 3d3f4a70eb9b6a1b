namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that receives the integer result of an annotation sync.
    /// </summary>
    public delegate void DelegateOnSyncAnnotation(int result);
}
