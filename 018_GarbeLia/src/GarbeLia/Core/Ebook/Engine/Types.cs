/*
 * Small enums shared by the engine: keyboard page moves, search direction, line spacing and
 * content flow direction.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    public enum KeyboardAction
    {
        KeyActionNone,
        KeyActionNextPage,
        KeyActionPrevPage,
        KeyActionBeginPage,
        KeyActionEndPage,
    }

    public enum SearchAction
    {
        Start, //! 新たに検索を開始する
        Next, //! 検索を継続する
        Prev, //! 逆方向に検索を継続する
    }

    // (zh) 行間の大きさ
    public enum SpacingLevel
    {
        Small,
        Medium,
        Large
    }

    // (zh) ブック内容の向き
    public enum FlowDirection
    {
        /// <summary>
        /// Auto is zero, so an uninitialised FlowDirection reads as Auto.
        /// </summary>
        Auto = 0x0, //! 自動判別
        LeftToRight = 0x0001, //! LtoR
        RightToLeft = 0x0002, //! RtoL
    }
}
