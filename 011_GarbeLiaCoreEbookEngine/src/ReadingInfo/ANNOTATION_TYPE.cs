namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈種別.
    /// </summary>
    public enum ANNOTATION_TYPE
    {
        /// <summary>
        /// マーク.
        /// </summary>
        ANNOTATION_TYPE_MARK = 0,

        /// <summary>
        /// 下線.
        /// </summary>
        ANNOTATION_TYPE_LINE = 1,

        /// <summary>
        /// 落書き.
        /// </summary>
        ANNOTATION_TYPE_GRAFFITI = 2,
    }
}
