namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback handed the background entries that have changed.
    /// </summary>
    public delegate void DelegateOnBackgroundChanged(BackgroundInformationArrayWrapper[] updatedReadingBooks);
}
