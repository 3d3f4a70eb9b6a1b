/*
 * Selects and implements the page binders that the viewer uses to move between pages, decide what
 * to render, render a page and hit-test it. The factory picks a concrete binder from the flow
 * direction and display mode. SinglePageBindingManager holds the shared single-page logic. It
 * steps through the engine's Pager while skipping pages laid out behind a cover. It redirects a
 * right behind-cover page to a neighbouring page for rendering. It draws either a comic image
 * fitted to the canvas or a text page with optional nombre. For comics, it maps hit-test points
 * back into image coordinates. The two single-page subclasses only map on-screen left and right
 * onto previous and next for their reading direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using FlowDirection = GarbeLia.Core.Ebook.Engine.FlowDirection;

#pragma warning disable 1591

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    /// <summary>
    /// バインダーの生成機能を提供する
    /// </summary>
    internal class BindingManagerFactory
    {
        /// <summary>
        /// 見開きにしない表示モードのバインダーを生成する。
        /// </summary>
        /// <param name="pageDirection">本の流れ方向</param>
        /// <returns>表示モードのバインダー</returns>
        public static IBindingManager CreateSinglePage(FlowDirection pageDirection)
        {
            // Only LeftToRight gets the left-to-right binder; any other FlowDirection value falls
            // through to the right-to-left one.
            if (pageDirection == FlowDirection.LeftToRight)
            {
                return new LeftToRightSinglePageBindingManager();
            }
            else
            {
                return new RightToLeftSinglePageBindingManager();
            }
        }

        /// <summary>
        /// 見開きの表示モードのバインダーを生成する。
        /// </summary>
        /// <param name="pageDirection">本の流れ方向</param>
        /// <param name="hasCoverPage">表紙ページを持つか</param>
        /// <returns>表示モードのバインダー</returns>
        public static IBindingManager CreateSpreadPage(FlowDirection pageDirection, bool hasCoverPage)
        {
            // Same direction rule as CreateSinglePage; hasCoverPage is handed to the spread
            // binder's constructor unchanged.
            if (pageDirection == FlowDirection.LeftToRight)
            {
                return new LeftToRightSpreadPageBindingManager(hasCoverPage);
            }
            else
            {
                return new RightToLeftSpreadPageBindingManager(hasCoverPage);
            }
        }

        /// <summary>
        /// トレースズームの表示モードのバインダーを生成する。
        /// </summary>
        /// <param name="pageDirection">本の流れ方向</param>
        /// <returns>表示モードのバインダー</returns>
        public static IBindingManager CreateTraceZoom(FlowDirection pageDirection)
        {
            // Same direction rule: any value other than LeftToRight yields the right-to-left trace
            // zoom binder.
            if (pageDirection == FlowDirection.LeftToRight)
            {
                return new LeftToRightTraceZoomBindingManager();
            }
            else
            {
                return new RightToLeftTraceZoomBindingManager();
            }
        }
    }

    /// <summary>
    /// 見開きにしない表示モードの基本バインダー
    /// </summary>
    internal abstract class SinglePageBindingManager : IBindingManager
    {
        /// <summary>
        /// 向かって左側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>左側の頁のインデックス</returns>
        public abstract IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex);

        /// <summary>
        /// 向かって右側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>右側の頁のインデックス</returns>
        public abstract IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex);

        /// <summary>
        /// 向かって左側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:左側の頁あり</returns>
        public abstract bool HasLeftPage(IEngine engine, IPageIndex currentIndex);

        /// <summary>
        /// 向かって右側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:右側の頁あり</returns>
        public abstract bool HasRightPage(IEngine engine, IPageIndex currentIndex);

        /// <summary>
        /// 指定ページのレイアウト情報を取得する
        /// </summary>
        /// <param name="al">レイアウト指示インスタンス</param>
        /// <param name="index">基準ページインデックス</param>
        /// <returns>レイアウト情報</returns>
        protected PageLayoutPosition GetLayout(IArrangedLayout al, IPageIndex index)
        {
            // A null layout means the engine offers no arranged-layout information, so NONE is
            // reported; the skip loops then treat every page as a normal page and skip nothing.
            if (al != null)
            {
                return al.GetLayout(index);
            }
            else
            {
                return PageLayoutPosition.NONE;
            }
        }

        /// <summary>
        /// 次ページを取得する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="al">レイアウト指示インスタンス</param>
        /// <param name="index">基準ページインデックス</param>
        /// <returns>次ページのインデックス</returns>
        protected IPageIndex GetNextPage(IEngine engine, IArrangedLayout al, IPageIndex index)
        {
            // Steps one page at a time until it reaches a page whose layout is neither
            // behind-cover position. For example, if pages 5 and 6 are behind-cover pages,
            // starting from 4 returns 7. If the pages run out before such a page is found, it
            // returns null rather than the last page.
            for (;;)
            {
                // HasNextPage is virtual, so a subclass that overrides it also changes where this
                // loop stops; with a null engine it returns false and the loop ends with null.
                if (!HasNextPage(engine, index))
                {
                    return null;
                }

                // The index is reassigned so the next iteration checks HasNextPage from the
                // skipped page, not from the starting page.
                index = engine.Pager.Next(index);
                var pl = GetLayout(al, index);
                if (pl != PageLayoutPosition.LEFT_BEHIND_COVER && pl != PageLayoutPosition.RIGHT_BEHIND_COVER)
                {
                    // 裏表紙ではなければ許可する
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// 前ページを取得する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="index">基準ページインデックス</param>
        /// <returns>前ページのインデックス</returns>
        protected IPageIndex GetPrevPage(IEngine engine, IArrangedLayout  al, IPageIndex index)
        {
            // Mirror of GetNextPage: walks backwards past behind-cover pages and returns null if
            // no other page precedes them.
            for (;;)
            {
                if (!HasPrevPage(engine, index))
                {
                    return null;
                }

                // Reassigning the index lets the next HasPrevPage check start from the page just
                // skipped.
                index = engine.Pager.Prev(index);
                var pl = GetLayout(al, index);
                if (pl != PageLayoutPosition.LEFT_BEHIND_COVER && pl != PageLayoutPosition.RIGHT_BEHIND_COVER)
                {
                    // 裏表紙ではなければ許可する
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// 表示ページの幅をウィンドウ幅に合わせる
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="windowWidth">表示エリアの幅</param>
        public void SetPageWidth(IEngine engine, double windowWidth)
        {
            engine.Width = windowWidth;
        }

        /// <summary>
        /// 表示ページの高さをウィンドウ高さに合わせる
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="windowHeight">表示エリアの高さ</param>
        public void SetPageHeight(IEngine engine, double windowHeight)
        {
            engine.Height = windowHeight;
        }

        /// <summary>
        /// 通常ページ順での次の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>次頁のインデックス</returns>
        public virtual IPageIndex GoToNextPage(IEngine engine, IPageIndex currentIndex)
        {
            // The arranged layout is fetched on each call and may be null; GetLayout turns that
            // into NONE so navigation still works.
            var al = engine.AsArrangedLayout();
            return GetNextPage(engine, al, currentIndex);
        }

        /// <summary>
        /// 通常ページ順での前の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>前頁のインデックス</returns>
        public virtual IPageIndex GoToPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            var al = engine.AsArrangedLayout();
            return GetPrevPage(engine, al, currentIndex);
        }

        /// <summary>
        /// 通常ページ順での次の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:次頁あり</returns>
        public virtual bool HasNextPage(IEngine engine, IPageIndex currentIndex)
        {
            // A null engine reports no next page, which also makes GetNextPage return null at its
            // first check.
            if (engine == null)
            {
                return false;
            }

            return engine.Pager.HasNext(currentIndex);
        }

        /// <summary>
        /// 通常ページ順での前の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:前頁あり</returns>
        public virtual bool HasPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            // A null engine reports no previous page, which likewise ends GetPrevPage at once.
            if (engine == null)
            {
                return false;
            }

            return engine.Pager.HasPrev(currentIndex);
        }

        /// <summary>
        /// ページ整列
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">ページインデックス</param>
        /// <returns>ページ整列</returns>
        public PageAllocate GetPageAllocate(IEngine engine, IPageIndex currentIndex)
        {
            // Single-page mode centres the page whatever the engine or index.
            return PageAllocate.Center;
        }

        /// <summary>
        /// 指定ページをレンダリングする
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="windowWidth">表示エリアの幅</param>
        /// <param name="windowHeight">表示エリアの高さ</param>
        /// <param name="magnification">拡大率</param>
        /// <param name="nombre">ノンブル情報</param>
        /// <param name="renderedRect">レンダリングした位置を戻す引数</param>
        /// <returns>レンダリング結果</returns>
        public ImageSource Render(IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, string nombre, IPageElements elements, out Rect renderedRect)
        {
            // The out rect must be assigned on every path, so the early null return below yields a
            // zero rect rather than leaving it unset.
            renderedRect = new Rect(0, 0, 0, 0);

            if (engine == null || currentIndex == null)
            {
                return null;
            }

            // The canvas size bundles the window size and magnification; both render paths read
            // its LogicalSize, Dpi and Magnification from it.
            var canvasSize = new SinglePageCanvasSize(windowWidth, windowHeight, magnification);

            // レンダリング
            var comicEngine = engine.AsComicLayout();
            // An engine that exposes a comic layout is drawn as an image; every other engine goes
            // through the text path, which alone uses nombre and elements.
            if (comicEngine != null)
            {
                return RenderComic(comicEngine, currentIndex, canvasSize, out renderedRect);
            }
            else
            {
                return RenderText(engine, currentIndex, canvasSize, nombre, elements, out renderedRect);
            }
        }

        /// <summary>
        /// テキストをレンダリングする
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <param name="canvasSize">描画領域のサイズ</param>
        /// <param name="nombre">ノンブル情報</param>
        /// <param name="elements">ページ要素の出力先</param>
        /// <param name="renderedRect">レンダリングした位置を戻す引数</param>
        /// <returns>レンダリング結果</returns>
        private ImageSource RenderText(IEngine engine, IPageIndex currentIndex, ICanvasSize canvasSize, string nombre, IPageElements elements, out Rect renderedRect)
        {
            // A zero rect is reported if the engine or index is null, since nothing is drawn then.
            renderedRect = new Rect(0, 0, 0, 0);
            
            if (engine == null || currentIndex == null)
            {
                return null;
            }

            // The context is sized to the logical canvas, and the finally block disposes it even
            // if engine.Render throws.
            var g = new RenderContext(canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, canvasSize.Dpi.Value);
            try
            {
                g.SetTextDirection(engine.TextDirection);
                g.SetTextColor(Colors.Black);
                // A null sink is replaced so the Clear, SetTranslate and Count calls below need no
                // null checks; the caller then simply receives no element data.
                if (elements == null)
                {
                    elements = new NullPageElements();
                }

                // Clearing first keeps elements from a previously rendered page from mixing with
                // this page's. The translate applies the magnification as scale with no offset.
                elements.Clear();
                elements.SetTranslate(canvasSize.Magnification, 0, 0);

                // OCR出力を兼ねる
                engine.Render(g, currentIndex, canvasSize.Magnification, RenderingPageHint.Normal, elements);

                // ノンブルが含まれている際はレンダリングする
                if (nombre != null && elements.Count > 0)
                {
                    // The nombre is drawn only when a string is given and the engine produced at
                    // least one page element, so an empty page gets no nombre.
                    new Nombre(nombre, currentIndex, false).DrawNombre(g, engine, canvasSize);
                }

                // A text page always reports the whole logical canvas as its rendered area, unlike
                // the comic path, which reports the fitted image rect.
                renderedRect = new Rect(0, 0, canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height);
                return g.GetBitmapSource();
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// コミックをレンダリングする
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <param name="canvasSize">描画領域のサイズ</param>
        /// <param name="renderedRect">レンダリングした位置を戻す引数</param>
        /// <returns>レンダリング結果</returns>
        private ImageSource RenderComic(IComicLayout engine, IPageIndex currentIndex, ICanvasSize canvasSize, out Rect renderedRect)
        {
            renderedRect = new Rect(0, 0, 0, 0);

            if (engine == null || currentIndex == null)
            {
                return null;
            }

            // Disposed in the finally block below on both the normal and the exception path.
            var g = new RenderContext(canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height, canvasSize.Dpi.Value);
            try
            {
                Size su;
                // GetImage returns the image and, through su, its size, which drives the
                // aspect-ratio fit below.
                var source = engine.GetImage(currentIndex, canvasSize.Magnification, out su);

                // The image is fitted into the logical canvas with the same rule HitTest uses to
                // map points back into it.
                Rect destRect = GetImageRect(su.Width, su.Height, canvasSize.LogicalSize.Width, canvasSize.LogicalSize.Height);
                g.DrawImage(source, destRect);
                renderedRect = destRect;

                // Rect.Empty carries infinite position and negative size, so a zero rect is
                // reported instead to keep callers from receiving that sentinel.
                if (renderedRect.IsEmpty)
                {
                    renderedRect = new Rect(0, 0, 0, 0);
                }

                return g.GetBitmapSource();
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        /// <summary>
        /// 指定した画像幅と高さとページの描画領域から、アスペクト比を保った画像の描画領域を返す
        /// </summary>
        /// <param name="imageWidth">画像の幅</param>
        /// <param name="imageHeight">画像の高さ</param>
        /// <param name="pageWidth">ページの幅</param>
        /// <param name="pageHeight">ページの高さ</param>
        /// <returns>画像の描画領域</returns>
        public static Rect GetImageRect(double imageWidth, double imageHeight, double pageWidth, double pageHeight)
        {
            // The whole page is the default result, and it is returned as is for a zero or
            // negative image size, which also avoids dividing by zero below.
            var destRect = new Rect(0, 0, pageWidth, pageHeight);

            if (imageWidth <= 0 || imageHeight <= 0)
            {
                return destRect;
            }

            // Math.Abs(d - 0.5) <= 0.5 holds only for 0 <= d <= 1, that is, the image is the page
            // size or up to one unit larger in both dimensions. It is then drawn at native size at
            // the origin without centring. For example, on an 800x600 page, an 800.6x600 image
            // gives (0,0,800.6,600), while a 799x600 image fails the test.
            if (Math.Abs(imageWidth - destRect.Width - 0.5) <= 0.5 && Math.Abs(imageHeight - destRect.Height - 0.5) <= 0.5)
            {
                destRect.Width = imageWidth;
                destRect.Height = imageHeight;
            }
            else if (destRect.Height / destRect.Width < imageHeight / imageWidth)
            {
                destRect.Width = destRect.Height * imageWidth / imageHeight;
                destRect.X = (pageWidth - destRect.Width) / 2;
            }
            else
            {
                // A wider image, or one with an equal ratio, is fitted to the page width and
                // centred vertically. For example, on an 800x600 page with a 1600x600 image, the
                // height is 800*600/1600=300 and Y=150.
                destRect.Height = destRect.Width * imageHeight / imageWidth;
                destRect.Y = (pageHeight - destRect.Height) / 2;
            }

            return destRect;
        }

        /// <summary>
        /// 指定ページでレンダリングが必要なページのインデックスを返す
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">指定するページ</param>
        /// <param name="pageAllocate">ページ整列方向</param>
        /// <returns>レンダリングが必要なページのインデックス</returns>
        public IEnumerable<int> GetRenderingPages(IEngine engine, IPageIndex currentIndex, out PageAllocate pageAllocate)
        {
            // Single-page mode never changes the allocation; only the page index may be redirected
            // below.
            pageAllocate = PageAllocate.Center;

            // エンジンインスタンスがない場合は空値を返す
            if (engine == null || currentIndex == null)
            {
                return Enumerable.Empty<int>();
            }

            // 基準頁インデックス
            var norm = currentIndex;

            var al = engine.AsArrangedLayout();
            // Only a current page at RIGHT_BEHIND_COVER is redirected; a LEFT_BEHIND_COVER page or
            // any other page is rendered as is.
            if (GetLayout(al, norm) == PageLayoutPosition.RIGHT_BEHIND_COVER)
            {
                // 裏表紙ページ
                var prevPage = GetPrevPage(engine, al, currentIndex);
                if (prevPage != null)
                {
                    // A front cover just before the behind-cover page is shown in its place.
                    if (GetLayout(al, prevPage) == PageLayoutPosition.RIGHT_FRONT_COVER)
                    {
                        // 表紙ページ
                        norm = prevPage;
                    }
                    else
                    {
                        // Otherwise a front cover found after the behind-cover page takes
                        // precedence. If none is found, the nearest earlier page is used.
                        var nextPage = GetNextPage(engine, al, currentIndex);
                        if (nextPage != null)
                        {
                            if (GetLayout(al, nextPage) == PageLayoutPosition.RIGHT_FRONT_COVER)
                            {
                                // 表紙ページ
                                norm = nextPage;
                            }
                            else
                            {
                                // 表紙ページの次
                                norm = prevPage;
                            }
                        }
                        else
                        {
                            // 表紙ページの次
                            norm = prevPage;
                        }
                    }
                }
            }

            // Single-page mode always renders exactly one page.
            return new List<int>() { norm.PageIndex };
        }

        /// <summary>
        /// 当たり判定
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">ページインデックス</param>
        /// <param name="windowWidth">表示エリアの幅</param>
        /// <param name="windowHeight">表示エリアの高さ</param>
        /// <param name="magnification">拡大率</param>
        /// <param name="pt">位置(乗数は倍率)</param>
        /// <returns>当たり判定結果</returns>
        public PageLink HitTest(IEngine engine, IPageIndex currentIndex, double windowWidth, double windowHeight, double magnification, Point pt)
        {
            // 当たり判定が使えないのでヌルを返す
            if (engine == null || currentIndex == null)
            {
                // Without an engine or index there is nothing to test, and null means no link was
                // hit.
                return null;
            }

            // 問い合わせ位置を倍率でわった倍率1倍の座標に直す
            var pn = new Point(pt.X / magnification, pt.Y / magnification);

            // Comic pages must be mapped from canvas coordinates into image coordinates, because
            // the image is scaled and offset inside the page.
            var comicEngine = engine.AsComicLayout();
            if (comicEngine != null)
            {
                // コミックの場合は画像のサイズで考える
                var imageSize = comicEngine.GetImageRect(currentIndex);
                // Recomputes the fitted image rect with GetImageRect against the window size, so
                // the point can be related to where the image sits.
                var pageR = GetImageRect(imageSize.Width, imageSize.Height, windowWidth, windowHeight);

                // Subtracts the fitted offset and divides by the scale. For example, with pageR
                // (200,0,400,600) and a 1000x1500 image, both scales are 0.4, so the point
                // (300,300) becomes ((300-200)/0.4, 300/0.4) = (250,750).
                pn.X = (pn.X - pageR.X) / (pageR.Width / imageSize.Width);
                pn.Y = (pn.Y - pageR.Y) / (pageR.Height / imageSize.Height);

                return engine.HitTest(currentIndex, pn);
            }
            else
            {
                // Text pages need no offset correction; only the magnification is divided out.
                return engine.HitTest(currentIndex, new Point(pt.X / magnification, pt.Y / magnification));
            }
        }
    }

    /// <summary>
    /// 見開きにしない表示モードの左方向バインダー
    /// </summary>
    internal class LeftToRightSinglePageBindingManager : SinglePageBindingManager
    {
        /// <summary>
        /// 向かって左側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>左側の頁のインデックス</returns>
        public override IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            // Reading left to right, the page to the left is the previous one, skipping
            // behind-cover pages as GoToPrevPage does.
            return GoToPrevPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって右側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>右側の頁のインデックス</returns>
        public override IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex)
        {
            // The page to the right is the next one in left-to-right reading.
            return GoToNextPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって左側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:左側の頁あり</returns>
        public override bool HasLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            // Left availability follows previous-page availability; unlike GoToLeftPage, this
            // check does not skip behind-cover pages.
            return HasPrevPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって右側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:右側の頁あり</returns>
        public override bool HasRightPage(IEngine engine, IPageIndex currentIndex)
        {
            return HasNextPage(engine, currentIndex);
        }
    }

    /// <summary>
    /// 見開きにしない表示モードの右方向バインダー
    /// </summary>
    internal class RightToLeftSinglePageBindingManager : SinglePageBindingManager
    {
        /// <summary>
        /// 向かって左側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>左側の頁のインデックス</returns>
        public override IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            // Reading right to left, the following page lies on the left, so left maps to next.
            return GoToNextPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって右側の頁へ遷移する
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>右側の頁のインデックス</returns>
        public override IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex)
        {
            // The right side holds the earlier page in right-to-left reading.
            return GoToPrevPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって左側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:左側の頁あり</returns>
        public override bool HasLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            // Left availability is next-page availability in this direction; behind-cover pages
            // are not considered here.
            return HasNextPage(engine, currentIndex);
        }

        /// <summary>
        /// 向かって右側の頁があるか
        /// </summary>
        /// <param name="engine">ドットブックエンジン</param>
        /// <param name="currentIndex">基準頁インデックス</param>
        /// <returns>true:右側の頁あり</returns>
        public override bool HasRightPage(IEngine engine, IPageIndex currentIndex)
        {
            // Right availability maps onto previous-page availability, mirroring GoToRightPage.
            return HasPrevPage(engine, currentIndex);
        }
    }
}
