using System;
using GarbeLia.Core.Ebook.Book;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// IBookInfoStorage への参照
    /// </summary>
    public class BookInfoStorageProvider
    {
        /// <summary>
        /// IBookInfoStorage生成用ファクトリの参照
        /// </summary>
        public static IBookInfoStorageFactory Factory { get; set; }
    }

    /// <summary>
    /// 書誌情報マネージャ
    /// </summary>
    public class BookInfoManager : IBookInfoManager
    {
        /// <summary>
        /// GarbeLia マネージャID
        /// </summary>
        private string _id;

        /// <summary>
        /// 参照するストレージのないとき用コールバック
        /// </summary>
        private Func<BookDetail> _getBookInfo;

        /// <summary>
        /// ストレージIFの遅延生成フラグ
        /// </summary>
        private bool _storageInit;

        /// <summary>
        /// 外部ストレージIF
        /// </summary>
        private IBookInfoStorage _storage;

        /// <summary>
        /// 外部ストレージからタイトル、著者情報を取得するようにして Storage を生成する
        /// </summary>
        /// <param name="id"> GarbeLia StorageId </param>
        /// <param name="getBookInfo"> 外部ストレージが使用できないときのコールバック </param>
        public BookInfoManager(string id, Func<BookDetail> getBookInfo)
        {
            // The callback may be null. GetBookInfo then returns only what the storage gives.
            _id = id;
            _getBookInfo = getBookInfo;
        }

        /// <summary>
        /// アクセス可能なストレージの参照を返す
        /// ストレージを使用できない場合は null
        /// </summary>
        protected IBookInfoStorage Storage
        {
            get
            {
                // Storage is resolved once. The flag is set before the factory call, so a null
                // result is not retried, and a Factory assigned later is never picked up by this
                // instance.
                if (!_storageInit)
                {
                    _storageInit = true;
                    if (BookInfoStorageProvider.Factory != null)
                    {
                        _storage = BookInfoStorageProvider.Factory.Get(_id);
                    }
                }
                return _storage;
            }
        }

        /// <summary>
        /// 外部ストレージからのタイトル取得 アクセスできないときは null
        /// </summary>
        /// <returns> タイトル or null </returns>
        public virtual string GetTitle()
        {
            // Unlike GetBookInfo, a missing storage gives null here without trying the callback.
            if (Storage == null)
            {
                return null;
            }
            return Storage.GetTitle();
        }

        /// <summary>
        /// 外部ストレージからの情報取得 取得できないときはコールバックを試行する
        /// </summary>
        /// <returns> 作品情報 or null </returns>
        public virtual BookDetail GetBookInfo()
        {
            BookDetail info = null;
            if (Storage != null)
            {
                info = Storage.GetBookInfo();
            }
            // The callback is used only when there is no storage, or the storage returned null.
            if (info == null && _getBookInfo != null)
            {
                info = _getBookInfo();
            }
            return info;
        }

        /// <summary>
        /// 外部ストレージ経由ブックマーク可能かどうか
        /// </summary>
        /// <returns> Bookmark能かどうか </returns>
        public virtual bool CanSetBookmark()
        {
            if (Storage == null)
            {
                return false;
            }
            return Storage.CanSetBookmark();
        }
    }
}
