using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 目次情報 (Bookmark を継承し、目次で参照できる形を保持する)
    /// </summary>
    public class TableOfContents : Bookmark
    {
        /// <summary>
        /// 目次上どのページにあるか、という情報 (PageIndexとは異なる)
        /// </summary>
        public string PageNum { get; set; }
    }
}
