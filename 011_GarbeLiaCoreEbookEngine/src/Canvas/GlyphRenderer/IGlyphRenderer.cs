using System;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.Font;

namespace GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer
{
    /// <summary>
    /// Draws text one glyph at a time. Implementations may hold glyphs back until DrawCachedGlyph
    /// or Clear, so callers must flush before relying on what the canvas shows. When useVertGlyph
    /// is set and a character has no vertical glyph, the horizontal glyph is used.
    /// </summary>
    internal interface IGlyphRenderer : IDisposable
    {
        /// <summary>
        /// フォント設定.
        /// </summary>
        /// <param name="font">文字に設定するフォント</param>
        void SetFont(FontCollection.FontWithStyle font);

        /// <summary>
        /// フォント色設定.
        /// </summary>
        /// <param name="color">文字に設定する色</param>
        /// <returns>前の色</returns>
        Color SetTextColor(Color color);

        /// <summary>
        /// フォントサイズ設定(ポイント数).
        /// </summary>
        /// <param name="fontSize">フォントサイズ</param>
        /// <returns>設定されたフォントサイズ</returns>
        double SetFontSize(double fontSize);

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
        /// 設定フォントサイズにおける、横組みの基準点を返す
        /// (ベースライン位置まで移動させるときに使用する)
        /// 横書きの場合は、描画位置をこの値だけずらすとy座標の考慮は必要なくなる。
        /// </summary>
        /// <returns>ベースラインまでの移動量</returns>
        double GetHorizontalBaseline();

        /// <summary>
        /// キャッシュされたグリフの描画
        /// </summary>
        void DrawCachedGlyph();

        /// <summary>
        /// 指定された文字のGlyph形状ボックスを返す
        /// </summary>
        /// <param name="ch">文字【１文字指定】</param>
        /// <param name="useVertGlyph">縦書きを使用する場合はtrue　縦書きグリフがない文字は横書きグリフが使用される</param>
        /// <returns>指定された文字のGlyph形状ボックス</returns>
        Size GetGlyphOutlineSize(char ch, bool useVertGlyph);

        /// <summary>
        /// 描画内容をクリア
        /// </summary>
        void Clear();
    }
}
