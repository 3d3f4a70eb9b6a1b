namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that receives the integer result of a book sync.
    /// </summary>
    public delegate void DelegateOnSyncBook(int result);
}
