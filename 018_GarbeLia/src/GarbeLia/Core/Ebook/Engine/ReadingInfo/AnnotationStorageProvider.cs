/*
 * Holds one process-wide IAnnotationStorageFactory in a static field. Code in this assembly
 * installs it with SetFactory, and Factory hands it out, returning null until then.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈ストレージのインスタンス生成を提供します。
    /// </summary>
    public class AnnotationStorageProvider
    {
        private static IAnnotationStorageFactory factory;

        /// <summary>
        /// 注釈ストレージのインスタンス生成を提供します。
        /// </summary>
        public static IAnnotationStorageFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// 注釈ストレージのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IAnnotationStorageFactory factory)
        {
            AnnotationStorageProvider.factory = factory;
        }
    }

}
