/*
 * Rendering surface of a book engine. It exposes page and character totals, the original page
 * size, view settings for font, direction, spacing and margin, a Render call that draws one page
 * into a RenderContext, and a HitTest call that maps a point to a PageLink.
 */
using System.Windows;
using GarbeLia.Core.Ebook.Engine.Canvas;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Ebook.Engine
{
    public interface IRenderer
    {
        #region プロパティ

        int TotalPage { get; }

        int TotalCharacters { get; }

        /// <summary>
        /// The original page size is in ints, while Width and Height below are settable doubles.
        /// </summary>
        int OriginalPageWidth { get; }

        int OriginalPageHeight { get; }

        double Width { get; set; }

        double Height { get; set; }

        RendererCapability Capability { get; }

        /// <summary>
        /// フォント.
        /// </summary>
        FontCollection Font { get; set; }

        /// <summary>
        /// フォントスケール.
        /// </summary>
        double FontScale { get; set; }

        /// <summary>
        /// PageDirection is read-only, while TextDirection below can be set. Both use the engine's
        /// FlowDirection enum, where Vertical equals TopToBottom.
        /// </summary>
        FlowDirection PageDirection { get; }

        FlowDirection TextDirection { get; set; }

        /// <summary>
        /// LineSpacing and Margin share SpacingLevel's three levels, Small, Medium and Large, plus
        /// their aliases.
        /// </summary>
        SpacingLevel LineSpacing { get; set; }

        SpacingLevel Margin { get; set; }

        bool HasCoverPage { get; }

        bool CanShowSpread { get; }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// ページを描画する.
        /// </summary>
        /// <param name="context">描画のためのターゲットになるキャンバス.</param>
        /// <param name="index">ページ位置情報.</param>
        /// <param name="magnification">ビューワページの拡大率.</param>
        /// <param name="hint">描画時に使用するページ分割の指定.</param>
        /// <param name="pageElement">ページ情報.</param>
        void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElement);
        
        /// <summary>
        /// 指定した座標をめがけてヒットテスト（当たり判定）を実行し、ヒットテスト結果を返す
        /// </summary>
        /// <param name="index">ヒットテスト結果を取得したいページ</param>
        /// <param name="pt">ヒットテスト判定をめざす座標</param>
        /// <returns>座標 pt がヒットした結果</returns>
        PageLink HitTest(IPageIndex index, Point pt);

        #endregion // メソッド
    }
}
