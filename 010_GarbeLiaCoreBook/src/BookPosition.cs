namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 閲覧位置情報
    /// </summary>
    public class BookPosition
    {
        /// <summary>
        /// Values for ViewMode, which is stored as short.
        /// </summary>
        public enum ViewModeType
        {
            /// <summary>
            /// Default shelf view.
            /// </summary>
            Normal = 0,
            Min = 1,
        }

        /// <summary>
        /// 該当する書棚の ShelfId を取得または設定します。
        /// </summary>
        public string ShelfId { get; set; }
        /// <summary>
        /// 閲覧位置を取得または設定します。
        /// </summary>
        public long Position { get; set; }
        /// <summary>
        /// 書棚の閲覧モードを取得または設定します。
        /// </summary>
        public short ViewMode { get; set; }
        /// <summary>
        /// 同期情報を取得または設定します。
        /// </summary>
        public SyncInfo SyncInfo { get; set; }
    }
}
