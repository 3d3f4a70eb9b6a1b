namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 発刊元・発行元
    /// </summary>
    public class Publisher
    {
        /// <summary>
        /// 発売元IDを取得または設定します。
        /// </summary>
        public string PublisherId { get; set; }
        /// <summary>発売元名漢字</summary>
        public string Name { get; set; }
        /// <summary>発売元名かな</summary>
        public string Kana { get; set; }
    }
}
