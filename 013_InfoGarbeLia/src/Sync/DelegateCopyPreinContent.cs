namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback handed the program IDs of preinstalled content to copy.
    /// </summary>
    public delegate void DelegateCopyPreinContent(string[] programIds);
}
