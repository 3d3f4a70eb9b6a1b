using GarbeLia.Core.Ebook.Book;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 外部ストレージ用実装のデフォルト
    /// </summary>
    public class DefaultBookInfoStorage : IBookInfoStorage
    {
        /// <summary>
        /// IDがキー
        /// </summary>
        private string _id;

        /// <summary>
        /// IDからストレージIFを生成する
        /// </summary>
        /// <param name="id"> Storage を読み書きする GarbeLiaManager のキー </param>
        public DefaultBookInfoStorage(string id)
        {
            // The id is kept only so that GetTitle can return it.
            _id = id;
        }

        /// <summary>
        /// タイトルはIDとしておく
        /// </summary>
        /// <returns> IDを使用するタイトル </returns>
        public string GetTitle()
        {
            // With this storage, the title is the id itself.
            return _id;
        }

        /// <summary>
        /// 作品情報は持たない
        /// </summary>
        /// <returns> 常に null </returns>
        public BookDetail GetBookInfo()
        {
            // Always null, so BookInfoManager falls back to its callback.
            return null;
        }

        /// <summary>
        /// Bookmarkのデフォルトは不能
        /// </summary>
        /// <returns> Bookmark能かどうか </returns>
        public bool CanSetBookmark()
        {
            // Always false, so bookmarks are disabled through this storage.
            return false;
        }
    }
}
