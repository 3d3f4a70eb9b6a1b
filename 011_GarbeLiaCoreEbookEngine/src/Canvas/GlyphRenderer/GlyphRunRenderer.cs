/*
 * Draws characters onto a DrawingVisualCanvas by adding glyph indices to a pending
 * GlyphRunBuilder, which is drawn as one glyph run and replaced when the typeface changes, when
 * DrawCachedGlyph is called, or when Clear runs. Each flush that produces a run adds one to
 * GlyphRunCount. Once 1000 runs have been drawn, each later character bypasses the cache and is
 * drawn at once as outline geometry, until Clear resets the count. A glyph lookup tries the
 * FontUtil's vertical glyph first, then the typeface's character map, then the '〓' glyph. SetFont
 * must run before the first DrawCharacter, because only DrawCachedGlyph creates GlyphRunCache.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.Font;

namespace GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer
{
    /// <summary>
    /// GlyphRunを介してグリフ単位で文字を描画するレンダラ
    /// 上限数まではGlyphRunとしてまとめて描画し、上限を超えた分はアウトライン化したGeometryとして描画する。
    /// </summary>
    public class GlyphRunRenderer : GlyphRunRendererBase
    {
        /// <summary>
        /// GlyphRunとして描画する回数の上限
        /// </summary>
        private const int GlyphRunLimit = 1000;

        /// <summary>
        /// Shared by every renderer instance; it is filled from FontManagerProvider.Factory on the
        /// first read of FontManager and reused after that.
        /// </summary>
        private static IFontManager _fontManager;

        private GlyphTypeface _glyphTypeface;
        private FontUtil _fontUtil;

        /// <summary>
        /// The renderer starts with no typeface and no cache. The first SetFont sets a typeface,
        /// which differs from null, so the setter calls DrawCachedGlyph, and that creates the first
        /// builder.
        /// </summary>
        public GlyphRunRenderer(DrawingVisualCanvas canvas)
        {
            Canvas = canvas;
            GlyphRunCount = 0;
        }

        public DrawingVisualCanvas Canvas { get; private set; }

        /// <summary>
        /// まだ描かれていないグリフのキャッシュ
        /// </summary>
        private GlyphRunBuilder GlyphRunCache { get; set; }

        /// <summary>
        /// 現在までに描画したGlyphRunの数
        /// </summary>
        private int GlyphRunCount { get; set; }

        /// <summary>
        /// FontUtilを取得するIFontManager (初回参照時に生成)
        /// </summary>
        private static IFontManager FontManager
        {
            get
            {
                return _fontManager ?? (_fontManager = FontManagerProvider.Factory.Get());
            }
        }

        /// <summary>
        /// キャッシュしていたグリフを描き、新たにGlyphTypefaceをセットする
        /// </summary>
        private GlyphTypeface GlyphTypeface
        {
            get
            {
                return _glyphTypeface;
            }
            set
            {
                // The value is stored before the flush. The pending builder was created with the
                // old typeface, and the replacement builder made in DrawCachedGlyph picks up the
                // new one.
                _glyphTypeface = value;
                DrawCachedGlyph();
            }
        }

        /// <summary>
        /// 縦書きグリフの取得に使うFontUtil
        /// GlyphTypefaceと同じタイミングで切り替える
        /// </summary>
        private FontUtil FontUtil
        {
            get
            {
                return _fontUtil;
            }
            set
            {
                _fontUtil = value;
            }
        }

        /// <summary>
        /// Nothing happens when the resolved typeface equals the current one. Then FontUtil also
        /// stays as it was, even if the new style would give a different FontUtil.
        /// </summary>
        public override void SetFont(FontCollection.FontWithStyle font)
        {
            var tf = DefaultFontManager.GetGlyphTypeface(font);
            if (GlyphTypeface != tf)
            {
                GlyphTypeface = tf;
                // FontUtil is switched after the flush. DrawCachedGlyph does not read FontUtil, so
                // this order does not change the run being flushed.
                FontUtil = FontManager.GetFontUtil(font);
            }
        }

        /// <summary>
        ///  キャッシュされたグリフの描画
        /// </summary>
        public override void DrawCachedGlyph()
        {
            // GlyphRunCache is null only before the first flush. The builder is replaced on every
            // call, even when it held no glyphs, so the new one takes the current GlyphTypeface,
            // FontBrush and FontEmSize.
            if (GlyphRunCache != null)
            {
                if (GlyphRunCache.HasGlyph)
                {
                    // BuildGlyphRun may return null; then nothing is drawn and GlyphRunCount stays
                    // the same.
                    var glyphRun = GlyphRunCache.BuildGlyphRun();

                    // 描画
                    if (glyphRun != null)
                    {
                        this.Canvas.DrawGlyphRun(GlyphRunCache.FontColor, glyphRun);
                        // A run counts once toward GlyphRunLimit, however many glyphs it holds.
                        ++GlyphRunCount;
                    }
                }
            }

            // キャッシュをリセット
            GlyphRunCache = new GlyphRunBuilder(GlyphTypeface, FontBrush, FontEmSize);
        }

        /// <summary>
        /// 文字からグリフIndexの算出
        /// GlyphTypeface.CharacterToGlyphMapにその文字が存在しない場合は
        /// '〓'のグリフインデックスを返す
        /// </summary>
        /// <param name="ch">グリフインデックスを調べる文字</param>
        /// <param name="isVert">縦書きグリフが必要かどうか</param>
        /// <returns>文字に対応するグリフインデックス</returns>
        protected ushort GetGlyphIndex(char ch, bool isVert)
        {
            // Uses the current FontUtil and GlyphTypeface, so SetFont must have run first.
            return GetGlyphIndex(FontUtil, GlyphTypeface, ch, isVert);
        }

        /// <summary>
        /// 文字からグリフIndexの算出
        /// GlyphTypeface.CharacterToGlyphMapにその文字が存在しない場合は
        /// '〓'のグリフインデックスを返す
        /// </summary>
        /// <param name="fontUtil">フォント操作用のユーティリティ</param>
        /// <param name="gtf">グリフを取得するGlyphTypeface</param>
        /// <param name="ch">グリフインデックスを調べる文字</param>
        /// <param name="isVert">縦書きグリフが必要かどうか</param>
        /// <returns>文字に対応するグリフインデックス</returns>
        private static ushort GetGlyphIndex(FontUtil fontUtil, GlyphTypeface gtf, char ch, bool isVert)
        {
            // The vertical path is taken only when isVert is true, fontUtil is not null and
            // fontUtil.GetGlyphIndex returns true. Otherwise the horizontal map is used. If
            // neither the character nor '〓' is in that map, the indexer throws
            // KeyNotFoundException, which the callers catch.
            ushort glyphIndex;

            // 縦書きでかつfontUtilがnullでない
            if (isVert && fontUtil != null)
            {
                uint verticalIndex = 0;
                if (fontUtil.GetGlyphIndex(ch, isVert, out verticalIndex))
                {
                    // The cast keeps the low 16 bits; for example, 70000 becomes 4464.
                    return (ushort)verticalIndex; // 縦書きグリフが見つかったので返す
                }
            }

            // 横書き
            glyphIndex = 0;
            if (!gtf.CharacterToGlyphMap.TryGetValue(ch, out glyphIndex))
            {
                // 文字が存在しない場合は「〓」のグリフインデックスを使う
                glyphIndex = gtf.CharacterToGlyphMap[(int)'〓'];
            }

            return glyphIndex;
        }

        /// <summary>
        /// Example: while GlyphRunCount is 999, characters still go to the cache. The flush that
        /// makes it 1000 sends every later character down the geometry path, one DrawGeometry call
        /// per character.
        /// </summary>
        public override void DrawCharacter(char ch, bool isVert, double x, double y)
        {
            ushort glyphIndex;
            try
            {
                glyphIndex = GetGlyphIndex(ch, isVert);
            }
            catch (KeyNotFoundException)
            {
                // 文字も「〓」も存在しない場合は何も描画しない
                return;
            }

            // GlyphRunの上限に達していない場合はGlyphRunのキャッシュに追加する
            if (GlyphRunCount < GlyphRunLimit)
            {
                // 文字の描画
                GlyphRunCache.AddGlyph(glyphIndex, x, y);
            }
            else
            {
                // 上限に達した場合はGeometryに変換して描画
                var glyph = GlyphTypeface.GetGlyphOutline(glyphIndex, FontEmSize, 1);
                // Freezing makes the outline read-only before it is handed to the canvas.
                glyph.Freeze();

                // 位置を設定
                TranslateTransform trans = new TranslateTransform(x, (FontEmSize * GlyphTypeface.Baseline) + y);
                // The outline's origin is the baseline, so y is shifted down by em size times
                // Baseline to make y the top of the box. For example, em 20 and Baseline 0.88 give
                // a shift of 17.6.
                this.Canvas.PushTransform(trans);

                // 文字の描画
                try
                {
                    this.Canvas.DrawGeometry(FontBrush, null, glyph);
                }
                finally
                {
                    // Popping in finally keeps the canvas transform stack balanced even if
                    // DrawGeometry throws.
                    this.Canvas.Pop();
                }
            }
        }

        /// <summary>
        /// Example: a baseline y of 100 with em 20 and Baseline 0.88 becomes a top of 82.4.
        /// </summary>
        public override void DrawCharacterOnBaseline(char ch, bool isVert, double x, double y)
        {
            // y is the baseline; DrawCharacter takes the top of the character box.
            DrawCharacter(ch, isVert, x, y - GetHorizontalBaseline());
        }

        public override double GetHorizontalBaseline()
        {
            // Baseline is a fraction of the em size, so the result is in the same units as
            // FontEmSize.
            return FontEmSize * GlyphTypeface.Baseline;
        }

        public override Size GetGlyphOutlineSize(char ch, bool isVert)
        {
            // Only KeyNotFoundException is caught here, while the static overload also catches
            // IndexOutOfRangeException.
            ushort glyphIndex;
            try
            {
                glyphIndex = GetGlyphIndex(ch, isVert);
            }
            catch (KeyNotFoundException)
            {
                return Size.Empty;
            }
            return GetGlyphOutlineSize(GlyphTypeface, glyphIndex, FontEmSize);
        }

        /// <summary>
        /// 指定された文字、フォントの形状ボックスを返す
        /// 文字が存在しない場合は Size.Emptyを返す
        /// </summary>
        /// <param name="font">フォント</param>
        /// <param name="ch">グリフインデックスを調べる文字</param>
        /// <param name="useVertGlyph">縦書きグリフが必要かどうか</param>
        /// <param name="fontEmSize">フォントのサイズ</param>
        /// <returns>指定された文字のフォントの形状ボックス(文字が存在しない場合は Size.Empty)</returns>
        public static Size GetGlyphOutlineSize(FontCollection.FontWithStyle font, char ch, bool useVertGlyph, double fontEmSize)
        {
            // Resolves FontUtil and typeface from the given font through the shared FontManager,
            // independent of any instance's current font or cache.
            var fontUtil = FontManager.GetFontUtil(font);
            var gtf = DefaultFontManager.GetGlyphTypeface(font);
            try
            {
                return GetGlyphOutlineSize(gtf, GetGlyphIndex(fontUtil, gtf, ch, useVertGlyph), fontEmSize);
            }
            catch (KeyNotFoundException)
            {
                return Size.Empty;
            }
            catch (IndexOutOfRangeException)
            {
                return Size.Empty;
            }
        }

        /// <summary>
        /// 指定された文字、フォントの形状ボックスを返す
        /// 文字が存在しない場合は Size.Emptyを返す
        /// </summary>
        /// <param name="gtf">グリフを取得するGlyphTypeface</param>
        /// <param name="index">文字のグリフインデックス</param>
        /// <param name="fontEmSize">フォントのサイズ</param>
        /// <returns>指定された文字のフォントの形状ボックス(文字が存在しない場合は Size.Empty)</returns>
        private static Size GetGlyphOutlineSize(GlyphTypeface gtf, ushort index, double fontEmSize)
        {
            // The size comes from advance width and advance height scaled by em size, not from the
            // ink bounds. For example, an advance width of 0.5 at em 24 gives 12. A glyph index
            // with no advance entry returns Size.Empty.
            if (!gtf.AdvanceWidths.ContainsKey(index))
            {
                return Size.Empty;
            }

            return new Size(gtf.AdvanceWidths[index] * fontEmSize, gtf.AdvanceHeights[index] * fontEmSize);
        }

        public override void Clear()
        {
            // Pending glyphs are flushed first, then the count is reset, so drawing after Clear
            // uses glyph runs again.
            this.DrawCachedGlyph();
            this.GlyphRunCount = 0;
        }
    }
}
