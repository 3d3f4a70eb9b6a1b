/*
 * One table-of-contents entry: character position, title, page index, page label and the index of
 * its parent entry. The public properties are read-only, and only code in this assembly fills them
 * through the Set methods, so outside callers cannot change an entry. A new entry holds 0 in every
 * numeric field until it is set. A parent index of -1 therefore has to be set explicitly through
 * SetParentIndex.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 書籍の目次項目です。
    /// </summary>
    public class BookIndex
    {
        ~BookIndex()
        {
        }

        /// <summary>
        /// A long, so positions beyond the int range fit.
        /// </summary>
        private long _charactorIndex;

        /// <summary>
        /// 配置情報として保持している文字数から求められる位置。
        /// </summary>
        public long charactorIndex
        {
            get { return _charactorIndex; }
        }

        internal void SetCharacterIndex(long value)
        {
            _charactorIndex = value;
        }

        private string _title;

        /// <summary>
        /// 目次項目のタイトル。
        /// </summary>
        public string title
        {
            get { return _title; }
        }

        internal void SetTitle(string value)
        {
            _title = value;
        }

        private int _pageIndex;

        /// <summary>
        /// 目次項目の始点にあるページ番号の Index。
        /// </summary>
        public int pageIndex
        {
            get { return _pageIndex; }
        }

        internal void SetPageIndex(int value)
        {
            _pageIndex = value;
        }

        /// <summary>
        /// A string, so labels need not be numeric.
        /// </summary>
        private string _pageLabel;

        /// <summary>
        /// 目次項目の始点にある物理ページ番号。
        /// (書籍に記載された物理ページの値、もしくはそれに相当する値)
        /// </summary>
        public string pageLabel
        {
            get { return _pageLabel; }
        }

        internal void SetPageLabel(string value)
        {
            _pageLabel = value;
        }

        /// <summary>
        /// 親目次項目の Index。
        /// 目次項目に階層構造がない場合は常に -1。
        /// </summary>
        private int _parentIndex;

        /// <summary>
        /// 親目次項目の Index。
        /// 目次項目に階層構造がない場合は常に -1。
        /// </summary>
        public int parentIndex
        {
            get { return _parentIndex; }
        }

        /// <summary>
        /// The value is stored as given, with no range check against other entries.
        /// </summary>
        internal void SetParentIndex(int value)
        {
            _parentIndex = value;
        }
    }
}
