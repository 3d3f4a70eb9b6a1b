/*
 * Exposes a book's numeric id, its title and whether bookmarks may be set.
 */
namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    public interface IBookInfoManager
    {
        int GetBookId();
        string GetTitle();
        bool CanSetBookmark();
    }
}
