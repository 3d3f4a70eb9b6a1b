using System;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 書籍ブックマーク情報を保持するクラス。
    /// </summary>
    public class Bookmark : IComparable<Bookmark>
    {
        /// <summary>
        /// ブックマークの種別
        /// </summary>
        public enum BookmarkType : short
        {
            /// <summary>
            /// 通常のブックマーク
            /// </summary>
            Bookmark = 0,

            /// <summary>
            /// 最後に開いているページ情報
            /// </summary>
            LastPage = 1,

            /// <summary>
            /// 注釈票
            /// </summary>
            Annotation = 2,

            /// <summary>
            /// 落書き
            /// </summary>
            Graffiti = 3
        }

        /// <summary>
        /// ブックマークの範囲の開始文字位置。
        /// </summary>
        private long startCharacterIndex;

        /// <summary>
        /// ブックマークの範囲の開始文字位置。
        /// </summary>
        public long StartCharacterIndex
        {
            get { return startCharacterIndex; }
            set { startCharacterIndex = value; }
        }

        /// <summary>
        /// ブックマークの範囲の終了文字位置。
        /// </summary>
        private long endCharacterIndex;

        /// <summary>
        /// ブックマークの範囲の終了文字位置。
        /// </summary>
        public long EndCharacterIndex
        {
            get { return endCharacterIndex; }
            set { endCharacterIndex = value; }
        }

        /// <summary>
        /// ブックマークID
        /// </summary>
        private int bookmarkId;

        /// <summary>
        /// ブックマークID
        /// </summary>
        public int BookmarkId
        {
            get { return bookmarkId; }
            set { bookmarkId = value; }
        }

        /// <summary>
        /// 注釈のインデックス番号。ブックマークID とは無関係。
        /// </summary>
        private int annotationIndex;

        /// <summary>
        /// 注釈のインデックス番号。ブックマークID とは無関係。
        /// </summary>
        public int AnnotationIndex
        {
            get { return annotationIndex; }
            set { annotationIndex = value; }
        }

        /// <summary>
        /// ブックマークの種別
        /// </summary>
        private short type;

        /// <summary>
        /// ブックマークの種別
        /// </summary>
        public short Type
        {
            // Stored as short rather than BookmarkType, so values outside the enum are accepted;
            // compare against the enum's short values.
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 注釈票のタイトル。
        /// </summary>
        private string title;

        /// <summary>
        /// 注釈票のタイトル。
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 注釈票のコメント。
        /// </summary>
        private string comment;

        /// <summary>
        /// 注釈票のコメント。
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// ブックマーク位置
        /// </summary>
        private long characterIndex;

        /// <summary>
        /// ブックマーク位置
        /// </summary>
        public long CharacterIndex
        {
            // This single position, not the start or end of the range, is what CompareTo orders
            // by.
            get { return characterIndex; }
            set { characterIndex = value; }
        }

        /// <summary>
        /// ブックマーク位置のページ
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// ブックマーク位置のページ
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        /// <summary>
        /// 色
        /// </summary>
        private int color;

        /// <summary>
        /// 色
        /// </summary>
        public int Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 色付けのタイプ
        /// </summary>
        private int colorType;

        /// <summary>
        /// 色付けのタイプ
        /// </summary>
        public int ColorType
        {
            get { return colorType; }
            set { colorType = value; }
        }

        /// <summary>
        /// ブックマーク形式の種別
        /// </summary>
        private int markType;

        /// <summary>
        /// ブックマーク形式の種別
        /// </summary>
        public int MarkType
        {
            get { return markType; }
            set { markType = value; }
        }

        /// <summary>
        /// 落書きかどうか
        /// </summary>
        public bool IsGraffiti
        {
            // Checks MarkType, not Type, so it can disagree with Type being BookmarkType.Graffiti.
            get { return MarkType == 2; }
        }

        /// <summary>
        /// CharacterIndexで比較して数値が小さい方が最小になる
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Bookmark other)
        {
            // A null other sorts first, so this bookmark is greater than null.
            if (other == null)
            {
                return 1;
            }
            // Bookmarks at the same position compare as equal whatever their type or id.
            return CharacterIndex.CompareTo(other.CharacterIndex);
        }

        /// <summary>
        /// 落書きの情報
        /// </summary>
        public GraffitiAnnotation GraffitiAnnotation { get; set; }
    }
}
