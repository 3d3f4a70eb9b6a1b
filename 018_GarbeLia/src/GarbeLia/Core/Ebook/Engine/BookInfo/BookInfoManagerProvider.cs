/*
 * Holds one process-wide IBookInfoManagerFactory in a static field. Code inside the assembly
 * installs it through SetFactory, and other code reads it through Factory, which returns null
 * until SetFactory has run.
 */
namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書籍情報管理クラスのインスタンス生成を提供するクラスです。
    /// </summary>
    public class BookInfoManagerProvider
    {
        private static IBookInfoManagerFactory factory;

        /// <summary>
        /// 書籍情報管理クラスのインスタンス生成を提供します。
        /// </summary>
        public static IBookInfoManagerFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// 書籍情報管理クラスのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IBookInfoManagerFactory factory)
        {
            // A later call replaces the previous factory for every caller of Factory.
            BookInfoManagerProvider.factory = factory;
        }
    }
}
