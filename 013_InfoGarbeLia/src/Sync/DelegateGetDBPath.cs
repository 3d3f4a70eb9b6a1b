namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that supplies the database path as a string.
    /// </summary>
    public delegate string DelegateGetDBPath();
}
