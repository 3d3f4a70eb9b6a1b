using GarbeLia.Core.Ebook.Book;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書誌情報マネージャ
    /// </summary>
    public interface IBookInfoManager
    {
        /// <summary>
        /// タイトルを返す
        /// </summary>
        /// <returns> タイトル </returns>
        string GetTitle();

        /// <summary>
        /// 書誌情報を返す
        /// </summary>
        /// <returns> 書誌情報 </returns>
        BookDetail GetBookInfo();

        /// <summary>
        /// Bookmark付加の可否
        /// </summary>
        /// <returns> Bookmark能かどうか </returns>
        bool CanSetBookmark();
    }
}
