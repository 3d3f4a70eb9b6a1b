using GarbeLia.Core.Ebook.Book;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書誌情報マネージャのデフォルト
    /// </summary>
    public class DefaultBookInfoManager : IBookInfoManager
    {
        /// <summary>
        /// ストレージキー
        /// </summary>
        private string _id;

        /// <summary>
        /// ストレージキーを設定する
        /// </summary>
        /// <param name="id"> ストレージキー </param>
        public DefaultBookInfoManager(string id)
        {
            // The id is used only as the title.
            _id = id;
        }

        /// <summary>
        /// タイトルを返す
        /// </summary>
        /// <returns> タイトル </returns>
        public string GetTitle()
        {
            // The title is the id itself.
            return _id;
        }

        /// <summary>
        /// 書誌情報
        /// </summary>
        /// <returns> 書誌情報 </returns>
        public BookDetail GetBookInfo()
        {
            // Always null. This manager has no callback fallback.
            return null;
        }

        /// <summary>
        /// Bookmark付加の可否
        /// </summary>
        /// <returns> Bookmark能かどうか </returns>
        public bool CanSetBookmark()
        {
            // Always false.
            return false;
        }
    }
}
