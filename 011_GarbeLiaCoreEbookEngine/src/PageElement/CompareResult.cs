namespace GarbeLia.Core.Ebook.Engine.PageElement
{
    /// <summary>
    /// Unknown is 0, so it is the default value of an unset result.
    /// </summary>
    internal enum CompareResult
    {
        /// <summary>
        /// 不明.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 含む.
        /// </summary>
        Contains,

        /// <summary>
        /// 小さい.
        /// </summary>
        Less,

        /// <summary>
        /// 大きい.
        /// </summary>
        Greater,
    }
}
