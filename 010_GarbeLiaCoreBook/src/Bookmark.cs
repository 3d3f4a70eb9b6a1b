/*
 * Holds one bookmark record: identifiers for the bookmark, book, program and file, a Type value
 * drawn from BookmarkType, a title and a position kept as strings, a version that starts at
 * DefaultVersion, and sync metadata.
 */
namespace GarbeLia.Core.Book
{
    /// <summary>
    /// しおりクラス
    /// </summary>
    public class Bookmark
    {
        public const int DefaultVersion = 2;

        /// <summary>
        /// しおりの種別。EditorBookmarkPositionType を Reference
        /// </summary>
        public enum BookmarkType : short
        {
            /// <summary>
            /// Type is a plain short, so a newly created Bookmark has Type 0, which is this member,
            /// until Type is set.
            /// </summary>
            Bookmark = 0,
            /// <summary>直近に開いていたページの位置</summary>
            LastPage = 1,
        }
        /// <summary>しおりID</summary>
        public string BookmarkId { get; set; }
        /// <summary>書ID。ContentId と同じ</summary>
        public string BookId { get; set; }
        /// <summary>番組ID</summary>
        public string ProgramId { get; set; }
        /// <summary>ブックリスト内でのファイルパス。ContentUri</summary>
        public string FilePath { get; set; }
        /// <summary>種類。EditorBookmark.Type。</summary>
        public short Type { get; set; }
        /// <summary>ブックマークの位置決めの文字列</summary>
        public string Title { get; set; }
        /// <summary>位置</summary>
        public string Position { get; set; }
        /// <summary>バージョン</summary>
        private int _version = DefaultVersion;
        /// <summary>
        /// Defaults to DefaultVersion through its backing field, so records that never assign a
        /// version still report 2.
        /// </summary>
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>同期情報</summary>
        public SyncInfo SyncInfo { get; set; }
    }
}
