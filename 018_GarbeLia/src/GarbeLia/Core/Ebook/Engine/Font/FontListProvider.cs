/*
 * Holds one process-wide IFontListFactory in a static field. It is set from inside the assembly
 * through SetFactory, and Factory returns null until that happens.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// フォント一覧提供クラスのインスタンス生成を提供します。
    /// </summary>
    public class FontListProvider
    {
        private static IFontListFactory factory;

        /// <summary>
        /// フォント一覧提供クラスのインスタンス生成を提供します。
        /// </summary>
        public static IFontListFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// フォント一覧提供クラスのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IFontListFactory factory)
        {
            FontListProvider.factory = factory;
        }
    }
}
