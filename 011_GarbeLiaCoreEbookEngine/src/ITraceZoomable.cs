using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.Layout;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// Epubトレースアンカー.
    /// </summary>
    public interface ITraceZoomable : IComicLayout, IFixedLayout, IArrangedLayout
    {
        /// <summary>
        /// アンカー情報があるかどうか.
        /// </summary>
        bool HasAnchor { get; }

        /// <summary>
        /// アンカー情報が全てもつかどうか.
        /// </summary>
        bool HasAnchorMask { get; }

        /// <summary>
        /// アンカー情報を取得する.
        /// </summary>
        /// <param name="pageIndex">得ページ位置情報.</param>
        /// <returns>座標リスト.</returns>
        List<Anchor> GetAnchor(IPageIndex pageIndex);

        /// <summary>
        /// 見開き対象ページかどうかを取得する.
        /// </summary>
        /// <param name="pageIndex">ページ位置情報.</param>
        /// <param name="isSpreadSecond">見開きと判定した時に、2ページ目かどうかを示す.</param>
        /// <returns>見開き対象ページかどうか.</returns>
        bool IsSpreadPage(IPageIndex pageIndex, out bool isSpreadSecond);
    }
}
