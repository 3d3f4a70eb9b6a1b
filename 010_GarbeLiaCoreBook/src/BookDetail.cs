using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 書誌詳細情報
    /// </summary>
    public class BookDetail : BookBase
    {
        /// <summary>
        /// 書影のパスを取得または設定します。
        /// </summary>
        public string Thumbnail { get; set; }
        /// <summary>
        /// 書影の元社URLを取得または設定します。
        /// </summary>
        public string ThumbnailUrl { get; set; }
        /// <summary>
        /// 書名(かな)を取得または設定します。
        /// </summary>
        public string TitleKana { get; set; }
        /// <summary>
        /// 書籍のシリーズ名を取得または設定します。
        /// </summary>
        public string Series { get; set; }
        /// <summary>
        /// シリーズ中における書籍の順番を取得または設定します。
        /// </summary>
        public int SeriesIndex { get; set; }
        /// <summary>
        /// 発売日を取得または設定します。
        /// </summary>
        public string PublicationDate { get; set; }
        /// <summary>
        /// 著者を取得または設定します。
        /// </summary>
        public IEnumerable<Author> Authors { get; set; }
        /// <summary>
        /// 発売元を取得または設定します。
        /// </summary>
        public Publisher Publisher { get; set; }
        /// <summary>
        /// ジャンルを取得または設定します。
        /// </summary>
        public Genre Genre { get; set; }
        /// <summary>
        /// ISBNを取得または設定します。
        /// </summary>
        public string Isbn { get; set; }
        /// <summary>
        /// 内容説明を取得または設定します。
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// ページ数を取得または設定します。
        /// </summary>
        public int? NumberOfPages { get; set; }
        /// <summary>
        /// NDCを取得または設定します。
        /// </summary>
        public string Ndc { get; set; }
        /// <summary>
        /// 購買アイテムを取得または設定します。
        /// </summary>
        public IEnumerable<Item> Items { get; set; }
        /// <summary>
        /// 購入日時を取得または設定します。
        /// </summary>
        public DateTime? PurchaseDate { get; set; }
        /// <summary>
        /// 利用制限情報
        /// </summary>
        public AvailableLimit AvailableLimit { get; set; }
        /// <summary>
        /// 同期情報を取得または設定します。
        /// </summary>
        public SyncInfo SyncInfo { get; set; }
        /// <summary>
        /// <see cref="BookPosition"/> を取得または設定します。
        /// </summary>
        public BookPosition Position { get; set; }
    }
}
