using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Two.ViewModel;

/// <summary>
/// The book information that the engine asks for (id is the book's path): its id and title in
/// the bookshelf. Bookmarks and annotations can be set on a book that the bookshelf holds.
/// </summary>
internal sealed class BookInfoStorageFactory : IBookInfoStorageFactory
{
    public IBookInfoStorage Get(string id)
    {
        return new LibraryBookInfo(ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(id));
    }

    private sealed class LibraryBookInfo : IBookInfoStorage
    {
        private readonly int bookId;

        public LibraryBookInfo(int bookId)
        {
            this.bookId = bookId;
        }

        public int GetBookId()
        {
            return bookId;
        }

        public string GetTitle()
        {
            return bookId == -1 ? null : ViewModelLocator.GetViewerCommonRepository().GetViewerPath(bookId);
        }

        public bool CanSetBookmark()
        {
            return bookId != -1;
        }
    }
}
