using GarbeLia.Two.ViewModel;

internal sealed partial class IpcBookRepository {
    /// <summary>
    /// The sync host takes no download request for given books (the ids are not passed on); it is
    /// asked to send its pending download requests again.
    /// </summary>
    public void DownloadEbook(int[] bookIds) {
        ReThrowDownloadRequest();
    }

    /// <summary>
    /// The rate is stored with the book in the library, as the review views store theirs.
    /// </summary>
    public void SetRateCurrentBook(int bookId, int rate) {
        ViewModelLocator.GetViewerLibraryRepository().HasLibraryItem(bookId, rate, null, 0);
    }
}
