namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書籍ストレージのインスタンス生成を提供します。
    /// </summary>
    public class BookInfoStorageProvider
    {
        /// <summary>
        /// Null until SetFactory is called; callers must not cache Factory before setup.
        /// </summary>
        private static IBookInfoStorageFactory factory;

        /// <summary>
        /// 書籍ストレージのインスタンス生成を提供します。
        /// </summary>
        public static IBookInfoStorageFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// 書籍ストレージのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IBookInfoStorageFactory factory)
        {
            // Overwrites the previous factory; instances already created through it are
            // unaffected.
            BookInfoStorageProvider.factory = factory;
        }
    }

    /// <summary>
    /// デフォルトの IBookInfoStorageFactory 実装クラスです。
    /// </summary>
    public class DefaultBookInfoStorageFactory : IBookInfoStorageFactory
    {
        /// <summary>
        /// IBookInfoStorage のインスタンスを生成します。
        /// </summary>
        /// <param name="id">この IBookInfoStorage が管理するデータの目印。交付先を入れておく。</param>
        /// <returns>生成したインスタンスを返します。</returns>
        public IBookInfoStorage Get(string id)
        {
            // A new storage is created on every call; the same id twice gives two separate
            // instances.
            return new BookInfoStorage(id);
        }
    }
}
