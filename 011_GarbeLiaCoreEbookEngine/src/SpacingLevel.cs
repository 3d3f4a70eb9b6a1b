namespace GarbeLia.Core.Ebook.Engine
{
    // ビューワ設定用
    
    /// <summary>
    /// 行間の設定.
    /// </summary>
    public enum SpacingLevel
    {
        /// <summary>
        /// 狭い.
        /// </summary>
        Small = 0,

        /// <summary>
        /// 普通.
        /// </summary>
        Medium = 1,

        /// <summary>
        /// 広い.
        /// </summary>
        Large = 2,

        // Names the engines use for the same three levels.
        Narrow = Small, Spacing3 = Small,
        Normal = Medium, Middle = Medium, Default = Medium,
        Wide = Large, Spacing5 = Large,
    }
}
