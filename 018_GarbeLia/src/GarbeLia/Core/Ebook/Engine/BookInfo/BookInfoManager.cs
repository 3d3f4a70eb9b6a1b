using System;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書誌情報マネージャ
    /// </summary>
    public class BookInfoManager : IBookInfoManager
    {
        private readonly IBookInfoStorage _storage;

        /// <summary>
        /// 参照するストレージのないとき用コールバック (null may be passed)
        /// </summary>
        private readonly Func<string> _getTitle;

        public BookInfoManager(string id, Func<string> getTitle)
        {
            _getTitle = getTitle;
            if (BookInfoStorageProvider.Factory != null)
            {
                _storage = BookInfoStorageProvider.Factory.Get(id);
            }
        }

        /// <summary>
        /// Without a storage the book is unknown: id 0, and no bookmarks.
        /// </summary>
        public int GetBookId()
        {
            return _storage == null ? 0 : _storage.GetBookId();
        }

        public string GetTitle()
        {
            if (_storage == null)
            {
                return _getTitle?.Invoke();
            }
            return _storage.GetTitle();
        }

        public bool CanSetBookmark()
        {
            return _storage != null && _storage.CanSetBookmark();
        }
    }
}
