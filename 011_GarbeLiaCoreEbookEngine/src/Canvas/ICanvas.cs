using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine.Font;

namespace GarbeLia.Core.Ebook.Engine.Canvas
{
    /// <summary>
    /// A drawing surface. Every PushOpacity, PushOpacityMask, PushTransform or PushTransformNoScale
    /// must be matched by one Pop, or later drawing inherits the leftover state. PixelWidth and
    /// PixelHeight are in pixels. SetFontSize takes points, while SetFontEmSize takes pixels.
    /// SetTextColor returns the previous color, so callers can restore it. DrawCharacter positions
    /// by the top of the character, while DrawCharacterOnBaseline positions by the baseline;
    /// GetHorizontalBaseline gives the offset between them for horizontal text. GetGlyphOutlineSize
    /// gives the size of a single character's glyph box. DrawImage scales to the rectangle and
    /// DrawImageNoScale does not. DrawEllipse skips the fill when brush is null and the outline
    /// when pen is null. Magnification is relative to the base resolution of the image source.
    /// </summary>
    public interface ICanvas : IDisposable
    {
        #region プロパティ

        /// <summary>
        /// キャンバスの横(px).
        /// </summary>
        double PixelWidth { get; }

        /// <summary>
        /// キャンバスの高さ(px).
        /// </summary>
        double PixelHeight { get; }

        /// <summary>
        /// DPI.
        /// </summary>
        Dpi Dpi { get; }

        /// <summary>
        /// 拡大率(ズーム可能電子書籍用) ImageSource の基本解像度サイズに対する拡大率
        /// </summary>
        double Magnification { get; }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// BitmapSource取得.
        /// </summary>
        /// <returns></returns>
        BitmapSource GetBitmapSource();

        /// <summary>
        /// 消去.
        /// </summary>
        void Clear();

        /// <summary>
        /// Canvas のサイズを変更する.
        /// </summary>
        /// <param name="width">キャンバスの横(px).</param>
        /// <param name="height">キャンバスの高さ(px).</param>
        void Reallocate(double width, double height);

        /// <summary>
        /// Canvas のサイズを変更する.
        /// </summary>
        /// <param name="width">キャンバスの横(px).</param>
        /// <param name="height">キャンバスの高さ(px).</param>
        /// <param name="dpi">dpi</param>
        void Reallocate(double width, double height, double dpi);

        /// <summary>
        /// 拡大率を設定
        /// </summary>
        /// <param name="magnification">拡大率</param>
        /// <returns>指定された拡大率</returns>
        double SetMagnification(double magnification);

        /// <summary>
        /// 文字方向を設定.
        /// </summary>
        /// <param name="direction">文字列の方向</param>
        /// <returns>設定された文字方向.</returns>
        FlowDirection SetTextDirection(FlowDirection direction);

        /// <summary>
        /// フォント設定.
        /// </summary>
        /// <param name="font">設定するフォント</param>
        void SetFont(FontCollection.FontWithStyle font);

        /// <summary>
        /// フォントサイズ設定(pt).
        /// </summary>
        /// <param name="fontSize">設定するフォントサイズ</param>
        /// <returns>設定されたフォントサイズ</returns>
        double SetFontSize(double fontSize);

        /// <summary>
        /// フォントサイズ(pixel).
        /// </summary>
        /// <param name="fontEmSize">設定するフォントサイズ</param>
        /// <returns>設定されたフォントサイズ</returns>
        double SetFontEmSize(double fontEmSize);

        /// <summary>
        /// フォント色設定.
        /// </summary>
        /// <param name="color">色</param>
        /// <returns>前の色.</returns>
        Color SetTextColor(Color color);

        /// <summary>
        /// 文字列描画.
        /// </summary>
        /// <param name="text">描画する文字列</param>
        /// <param name="x">描画座標 X.</param>
        /// <param name="y">描画座標 Y.</param>
        /// <param name="width"> キャンバスの横(px)</param>
        /// <param name="margin">隔置(pixel)</param>
        /// <param name="isRightAlignment"> 右寄せかどうか </param>
        void DrawText(string text, double x, double y, double width, double margin, bool isRightAlignment);

        /// <summary>
        /// 文字描画.
        /// </summary>
        /// <param name="ch">描画する文字</param>
        /// <param name="useVertGlyph">縦書きグリフを使用するかどうか</param>
        /// <param name="x">描画座標 X.</param>
        /// <param name="y">描画座標 Y.</param>
        void DrawCharacter(char ch, bool useVertGlyph, double x, double y);

        /// <summary>
        /// 文字描画.(ベースラインを基準に描く)
        /// </summary>
        /// <param name="ch">描画する文字</param>
        /// <param name="useVertGlyph">縦書きグリフを使用するかどうか</param>
        /// <param name="x">描画座標 X.</param>
        /// <param name="y">描画座標 Y.</param>
        void DrawCharacterOnBaseline(char ch, bool useVertGlyph, double x, double y);

        /// <summary>
        /// 外字を描画.
        /// </summary>
        /// <param name="chImage">外字画像ビットマップ画像</param>
        /// <param name="rectangle">描画領域</param>
        /// <param name="foreground">前景色</param>
        void DrawCharacterImage(ImageSource chImage, Rect rectangle, Color foreground);

        /// <summary>
        /// 設定フォントサイズにおける、横組みの基準点を返す
        /// (ベースライン位置まで移動させるときに使用する)
        /// 横書きの場合は、描画位置をこの値だけずらすとy座標の考慮は必要なくなる。
        /// </summary>
        /// <returns>ベースラインまでの移動量</returns>
        double GetHorizontalBaseline();

        /// <summary>
        /// 指定された文字のGlyph形状ボックスを返す
        /// </summary>
        /// <param name="ch">対象文字</param>
        /// <param name="useVertGlyph">縦書きグリフを使用するかどうか</param>
        /// <returns>指定された文字のGlyph形状ボックス</returns>
        Size GetGlyphOutlineSize(char ch, bool useVertGlyph);

        /// <summary>
        /// 画像を描画する(指定矩形に合わせる).
        /// </summary>
        /// <param name="imageSource">ImageSource</param>
        /// <param name="rectangle">Rectangle</param>
        void DrawImage(ImageSource imageSource, Rect rectangle);

        /// <summary>
        /// 画像を描画する(スケールしない).
        /// </summary>
        /// <param name="imageSource">ImageSource</param>
        /// <param name="rectangle">Rectangle</param>
        void DrawImageNoScale(ImageSource imageSource, Rect rectangle);

        /// <summary>
        /// 円/だ円を描く.
        /// </summary>
        /// <param name="brush">塗りつぶし.Brush(nullのときは塗り潰さない)</param>
        /// <param name="pen">輪郭.Pen(nullのときは描かない)</param>
        /// <param name="center">中心.Point.</param>
        /// <param name="radiusX">X 半径</param>
        /// <param name="radiusY">Y 半径</param>
        void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY);

        /// <summary>
        /// 線をひく.
        /// </summary>
        /// <param name="pen">Pen</param>
        /// <param name="point0">開始座標.Point</param>
        /// <param name="point1">終了座標.Point</param>
        void DrawLine(Pen pen, Point point0, Point point1);

        /// <summary>
        /// 矩形を描く.
        /// </summary>
        /// <param name="brush">Brush</param>
        /// <param name="pen">Pen</param>
        /// <param name="rectangle">Rect</param>
        void DrawRectangle(Brush brush, Pen pen, Rect rectangle);

        /// <summary>
        /// 角丸矩形を描く.
        /// </summary>
        /// <param name="brush">Brush</param>
        /// <param name="pen">Pen</param>
        /// <param name="rectangle">Rect</param>
        /// <param name="radiusX">corner radius X-axis</param>
        /// <param name="radiusY">corner radius Y-axis</param>
        void DrawRoundedRectangle(Brush brush, Pen pen, Rect rectangle, double radiusX, double radiusY);

        /// <summary>
        /// Canvas情報から描画する.
        /// </summary>
        /// <param name="canvas">描画済みのcanvas.</param>
        void DrawCanvas(ICanvas canvas);

        /// <summary>
        /// 不透明度(0～1)を指定して描画を開始するメソッド.
        /// </summary>
        /// <param name="opacity">不透明度.(0～1)</param>
        void PushOpacity(double opacity);

        /// <summary>
        /// 不透明度マスクを指定して描画を開始するメソッド.
        /// </summary>
        /// <param name="opacityMask">不透明度マスク</param>
        void PushOpacityMask(Brush opacityMask);

        /// <summary>
        /// 座標軸を回転,スケール,スキュー,アフィン変換するメソッド.
        /// </summary>
        /// <param name="transform">適用するTransform</param>
        void PushTransform(Transform transform);

        /// <summary>
        /// 拡大縮小せずに座標軸を回転,スケール,スキュー,アフィン変換するメソッド.
        /// </summary>
        /// <param name="transform">適用するTransform</param>
        void PushTransformNoScale(Transform transform);

        /// <summary>
        /// PushXXXを実行したあと、実行前の状態に戻すメソッド.
        /// </summary>
        void Pop();
        #endregion // メソッド
    }
}
