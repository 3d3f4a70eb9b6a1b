using System;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 書誌の読書情報
    /// </summary>
    public class ReadingInfo
    {
        /// <summary>
        /// 書誌Idを取得または設定します。
        /// </summary>
        public string BookId { get; set; }
        /// <summary>
        /// フォントサイズ
        /// </summary>
        public double? FontSize { get; set; }
        /// <summary>
        /// 閲覧位置（ファイルサイズに対する先頭からのバイト数）
        /// </summary>
        public long? Position { get; set; }
        /// <summary>
        /// DateTime.Now
        /// </summary>
        public DateTime? LastReadingDate { get; set; }
        /// <summary>
        /// ０ｘ０１右送り
        /// ０ｘ０２左送り
        /// ０ｘ０３フリック操作による逐次送り（右送り）
        /// ０ｘ０４フリック操作による逐次送り（左送り）
        /// 0x10 縦
        /// 0x20 横
        /// </summary>
        public short LastTurning { get; set; }
        /// <summary>
        /// 排他制御の番号
        /// </summary>
        public long Revision { get; set; }
        /// <summary>
        /// Deletion flag kept as a short rather than bool.
        /// </summary>
        public short IsDeleted { get; set; }
    }
}
