namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that supplies the assertion ID as a string.
    /// </summary>
    public delegate string DelegateGetAssertionId();
}
