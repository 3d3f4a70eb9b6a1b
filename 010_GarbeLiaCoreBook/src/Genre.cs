namespace GarbeLia.Core.Book
{
    /// <summary>
    /// ジャンルデータ
    /// </summary>
    public class Genre
    {
        /// <summary>
        /// ジャンルIDを取得または設定します。
        /// </summary>
        public string GenreId { get; set; }
        /// <summary>ジャンル名漢字</summary>
        public string Name { get; set; }
        /// <summary>ジャンル名かな</summary>
        public string Kana { get; set; }
    }
}
