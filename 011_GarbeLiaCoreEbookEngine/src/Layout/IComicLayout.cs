using System.Windows;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.Layout
{
    /// <summary>
    /// 固定レイアウトのページ.
    /// </summary>
    public interface IComicLayout : IFixedLayout, IArrangedLayout
    {
        /// <summary>
        /// 指定した拡大表示用の画像を取得する.
        /// </summary>
        /// <param name="pageIndex">ページ位置情報.</param>
        /// <param name="magnification">画像サイズに対する拡大率.</param>
        /// <param name="imageSize">画像サイズの記録用.</param>
        /// <returns>画像.</returns>
        ImageSource GetImage(IPageIndex pageIndex, double magnification, out Size imageSize);

        /// <summary>
        /// 見開きの左右分割した取得.
        /// </summary>
        /// <param name="pageIndex">ページ位置情報.</param>
        /// <param name="magnification">画像サイズに対する拡大率.</param>
        /// <param name="hint">画像変換ヒント.</param>
        /// <returns>指定画像.</returns>
        ImageSource GetImage(IPageIndex pageIndex, double magnification, PageImageHint hint);

        /// <summary>
        /// 画像の基本描画サイズ取得.
        /// </summary>
        /// <param name="pageIndex">ページ位置情報.</param>
        /// <returns>ページサイズ.</returns>
        Size GetImageRect(IPageIndex pageIndex);
    }
}
