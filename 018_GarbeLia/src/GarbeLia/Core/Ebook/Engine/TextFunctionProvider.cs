/*
 * Holds one process-wide ITextFunctionFactory in a static field. It is set from inside the
 * assembly through SetFactory, and Factory returns null until that happens.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// テキスト機能クラスのインスタンス生成を提供します。
    /// </summary>
    public class TextFunctionProvider
    {
        private static ITextFunctionFactory factory;

        /// <summary>
        /// テキスト機能クラスのインスタンス生成を提供します。
        /// </summary>
        public static ITextFunctionFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// テキスト機能クラスのインスタンス生成元を設定します。
        /// </summary>
        /// <param name="factory"></param>
        internal static void SetFactory(ITextFunctionFactory factory)
        {
            TextFunctionProvider.factory = factory;
        }
    }
}
