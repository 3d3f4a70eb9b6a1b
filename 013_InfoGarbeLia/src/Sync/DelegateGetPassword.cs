namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that supplies the password as a string.
    /// </summary>
    public delegate string DelegateGetPassword();
}
