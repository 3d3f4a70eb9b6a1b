namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// The store that DefaultBookInfoStorageFactory gives: it holds no book data, so the book has
    /// no title and no id (0), and takes no bookmarks.
    /// </summary>
    public class BookInfoStorage : IBookInfoStorage
    {
        public BookInfoStorage(string id)
        {
        }

        public string GetTitle()
        {
            return null;
        }

        public int GetBookId()
        {
            return 0;
        }

        public bool CanSetBookmark()
        {
            return false;
        }
    }
}
