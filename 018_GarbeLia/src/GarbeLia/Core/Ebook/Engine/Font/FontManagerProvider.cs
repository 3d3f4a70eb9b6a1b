namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// "ローカルフォント" を管理するクラスのインスタンス生成を提供するクラスです。
    /// </summary>
    public class FontManagerProvider
    {
        private static IFontManagerFactory factory;

        /// <summary>
        /// "ローカルフォント" を管理するクラスのインスタンス生成を提供します。
        /// </summary>
        public static IFontManagerFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// "ローカルフォント" を管理するクラスのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(IFontManagerFactory factory)
        {
            FontManagerProvider.factory = factory;
        }
    }
}
