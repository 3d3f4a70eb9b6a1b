/*
 * Storage-side contract for the same title, id and bookmark-permission values.
 */
namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    // (zh) 	ブック情報ストレージ
    public interface IBookInfoStorage
    {
        string GetTitle();

        int GetBookId();

        bool CanSetBookmark();
    }
}
