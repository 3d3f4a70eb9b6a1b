namespace GarbeLia.Core.Ebook.Reader
{
    // プラグイン側で独自にリーダーを持つ際に利用されるクラス
    public class ReaderFactoryProvider
    {
        /// <summary>
        /// Holds one process-wide reader factory, which stays null until something assigns it.
        /// </summary>
        public static IReaderFactory Factory { get; set; }
    }
}
