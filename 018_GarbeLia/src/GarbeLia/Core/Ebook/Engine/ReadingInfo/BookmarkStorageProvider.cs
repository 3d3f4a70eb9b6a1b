/*
 * Holds one process-wide IBookmarkStorageFactory in a static field. Code in this assembly installs
 * it with SetFactory, and Factory hands it out, returning null until then.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// ブックマークストレージのインスタンス生成を提供します。
    /// </summary>
    public class BookmarkStorageProvider
    {
        private static IBookmarkStorageFactory factory;

        /// <summary>
        /// ブックマークストレージのインスタンス生成を提供します。
        /// </summary>
        public static IBookmarkStorageFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// ブックマークストレージのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IBookmarkStorageFactory factory)
        {
            BookmarkStorageProvider.factory = factory;
        }
    }
}
