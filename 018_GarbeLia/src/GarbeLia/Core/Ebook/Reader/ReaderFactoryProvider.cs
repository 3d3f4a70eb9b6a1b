/*
 * Holds one process-wide IReaderFactory in a static field. It is set from inside the assembly
 * through SetFactory, and Factory returns null until that happens.
 */
namespace GarbeLia.Core.Ebook.Reader
{
    /// <summary>
    /// ReaderFactoryのインスタンス生成を提供するクラスです。
    /// </summary>
    public class ReaderFactoryProvider
    {
        private static IReaderFactory factory;

        /// <summary>
        /// ReaderFactoryのインスタンス生成を提供します。
        /// </summary>
        public static IReaderFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// ReaderFactoryのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IReaderFactory factory)
        {
            ReaderFactoryProvider.factory = factory;
        }
    }
}
