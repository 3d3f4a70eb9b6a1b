namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that supplies the member ID as a string.
    /// </summary>
    public delegate string DelegateGetMemberId();
}
