namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 書棚
    /// </summary>
    public class Shelf
    {
        /// <summary>
        /// 書棚に入力できる名称の文字数を返します。
        /// 現在は 16文字 まで
        /// </summary>
        public static int MaxShelfName { get { return 16; } }

        /// <summary>
        /// 書棚ID
        ///  ※SHA1(ファイルパス)
        /// </summary>
        public string ShelfId { get; set; }
        /// <summary>
        /// 書棚名
        /// DB内の文字列50文字（256バイトまで入力可能)だが、最大16文字に制限する
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// 並び順
        /// 0xAABB（AA:ShelfGroup/BB:ShelfIndex）
        /// </summary>
        public long Position { get; set; }

        /// <summary>
        /// No enum is defined for this code.
        /// </summary>
        public short ShelfType { get; set; }

        /// <summary>
        /// 書棚が編集不可能な書棚かどうか
        /// DB に対しては操作がかからないが、このクラス内部でのチェックでエラーアラートになる
        /// 図書室などはこのフラグ
        /// </summary>
        public bool IsProtected { get; set; }

        /// <summary>
        /// 同期情報
        /// </summary>
        public SyncInfo SyncInfo { get; set; }
    }
}
