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
        /// The storage comes from the application's factory; the bridge passes null as the second
        /// argument, which is not used.
        /// </summary>
        public BookInfoManager(string id, Func<string> unused)
        {
            if (BookInfoStorageProvider.Factory != null)
            {
                _storage = BookInfoStorageProvider.Factory.Get(id);
            }
        }

        /// <summary>
        /// Without a storage the book is unknown: id 0, no title, and no bookmarks.
        /// </summary>
        public int GetBookId()
        {
            return _storage == null ? 0 : _storage.GetBookId();
        }

        public string GetTitle()
        {
            return _storage?.GetTitle();
        }

        public bool CanSetBookmark()
        {
            return _storage != null && _storage.CanSetBookmark();
        }
    }
}
