using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// 固定レイアウト固定文字組版のページ.
    /// </summary>
    public interface IFixedTextLayout : IFixedLayout, IArrangedLayout
    {
        /// <summary>
        /// 指定した拡大表示用の画像を取得する.
        /// </summary>
        /// <param name="pageIndex">ページ位置情報.</param>
        /// <param name="pageWidth">ページのDraw横サイズ.</param>
        /// <param name="pageHeight">ページのDraw縦サイズ.</param>
        /// <param name="pageElement">ページに描画された要素を格納する対象.</param>
        /// <returns>画像.</returns>
        ImageSource GetImage(IPageIndex pageIndex, double pageWidth, double pageHeight, IPageElements pageElement);
    }
}
