namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// The values are explicit, so they stay stable if stored as numbers.
    /// </summary>
    public enum FlowDirection
    {
        /// <summary>
        /// Left-To-Right
        /// </summary>
        LeftToRight = 0,

        /// <summary>
        /// Right-To-Left
        /// </summary>
        RightToLeft = 1,

        /// <summary>
        /// Top-To-Bottom
        /// </summary>
        TopToBottom = 2,

        // Names the engines use for the same directions.
        Normal = LeftToRight, Columns = LeftToRight,
        R2L = RightToLeft, Rows = RightToLeft,
        Vertical = TopToBottom,
    }
}
