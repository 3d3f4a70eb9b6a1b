namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// BookInfoManager への参照
    /// </summary>
    public class BookInfoManagerProvider
    {
        /// <summary>
        /// IBookInfoManager生成用ファクトリの参照
        /// </summary>
        public static IBookInfoManagerFactory Factory { get; set; }
    }
}
