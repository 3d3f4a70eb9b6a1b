using System;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 書棚に収納される書誌の抽象クラス
    /// </summary>
    public class BookBase
    {
        /// <summary>
        /// ProgramType の Enum 用の値
        /// </summary>
        public enum ProgramTypeValue : byte
        {
            /// <summary>和書(ノーマルアプリ)</summary>
            Japanese = 0,
            /// <summary>洋書(HilightApp)</summary>
            Foreign = 1
        }

        /// <summary>
        /// ContentType の Enum 用の値
        /// </summary>
        public enum ContentTypeValue : byte
        {
            /// <summary>ストア</summary>
            Store = 0,
            /// <summary>同梱コンテンツ</summary>
            Bundle = 1,
            /// <summary>ユーザ作成コンテンツ(かんたんブック)</summary>
            User = 2
        }

        /// <summary>
        /// ContentId は BookId と同じ
        /// </summary>
        public int BookId { get; set; }
        /// <summary>
        /// ストアBookId
        /// </summary>
        public string ProgramId { get; set; }
        /// <summary>
        /// ビューワの種類。和書か洋書か
        /// </summary>
        private short _programType;
        /// <summary>
        /// Only the low byte is kept when packed into BookType.
        /// </summary>
        public short ProgramType
        {
            get { return _programType; }
            set { _programType = value; }
        }
        /// <summary>
        /// コンテンツの種類(ユーザ作成、図書室、ストア書籍)
        /// </summary>
        private short _contentType;
        public short ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }
        /// <summary>
        /// ContentType と ProgramType をまとめた値
        /// </summary>
        public short BookType
        {
            // ContentType goes to the high byte, ProgramType to the low byte: Bundle(1) with
            // Foreign(1) gives 0x0101 = 257.
            get { return (short)((ContentType << 8) | (byte)ProgramType); }
            set
            {
                // Unpacking masks only the low four bits, so a ProgramType above 15 does not
                // round-trip through BookType.
                ProgramType = (short)(value & 0x0F);
                // Arithmetic shift; a negative BookType yields a negative ContentType.
                ContentType = (short)(value >> 8);
            }
        }
        /// <summary>
        /// 書名
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// ストアアイテムを持てる書籍かどうか
        /// </summary>
        public bool HasStoreItem
        {
            get
            {
                // ProgramId が指定されていない場合は持てない
                if (String.IsNullOrWhiteSpace(ProgramId)) { return false; }
                // ContentTypeが:Storeの場合だけストアアイテムを持てる
                if (ContentType != (int)ContentTypeValue.Store) { return false; }
                // Store items require both a non-blank ProgramId and ContentType Store.
                return true;
            }
        }
    }
}
