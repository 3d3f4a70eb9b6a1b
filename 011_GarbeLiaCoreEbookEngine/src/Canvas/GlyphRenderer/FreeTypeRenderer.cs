/*
 * Queues glyphs for a run of text and paints them as one bitmap through a native font library.
 * DrawCharacter and DrawCharacterOnBaseline look up each glyph index, first in the primary font,
 * then in its alternative font, then as a placeholder character, and add the index and position to
 * one of two pending contexts. DrawCachedGlyph turns each context into a WriteableBitmap sized to
 * the glyphs, has the native code paint into its back buffer, and hands the frozen bitmap to the
 * canvas. Changing the font or style flushes pending glyphs first, so each batch is painted with
 * the font it was queued under. FontUtil wraps the native handle behind one lock and caches
 * outline sizes, and GlyphRunBuilder assembles a WPF GlyphRun from positioned glyph indices.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

using GarbeLia.Core.Ebook.Engine.Font;
using static GarbeLia.Core.Ebook.Engine.Font.FontCollection;
namespace GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer
{
    public class FreeTypeRenderer : GlyphRunRendererBase
    {
        public DrawingVisualCanvas Canvas { get; private set; }

        /// <summary>
        /// Placeholder looked up when a character has no glyph in the current font or in its
        /// alternative font. It is always looked up as a horizontal glyph.
        /// </summary>
        private const char UNKNOWN_CHAR = '〓';

        public FreeTypeRenderer(DrawingVisualCanvas canvas)
        {
            Canvas = canvas;
        }

        #region Context and GlyphContext Proxy

        /// <summary>
        /// Pending glyph batches, created on first use and set back to null once drawn, so the next
        /// character after a flush starts a fresh context.
        /// </summary>
        GlyphOnXYContext _glyphOnXYContext = null;
        GlyphOnBaselineContext _glyphOnBaselineContext = null;

        /// <summary>
        /// A batch of glyphs that share one font, style, color and point size. Those values are
        /// copied in when the batch is created and do not change afterwards. Subclasses choose
        /// which native draw call places the glyphs.
        /// </summary>
        abstract class GlyphContext
        {
            public abstract bool Draw(WriteableBitmap wb, DrawingVisualCanvas canvas,
                uint[] glyphIndex, int[] x, int[] y, uint color);

            // FontUtil
            public FontUtil FontUtil { get; protected set; }

            // style
            public System.Windows.Media.StyleSimulations Style { get; protected set; }
            public bool IsBold
            {
                get
                {
                    return Style == System.Windows.Media.StyleSimulations.BoldSimulation ||
                        Style == System.Windows.Media.StyleSimulations.BoldItalicSimulation;
                }
            }

            // GlyphIndices
            public System.Collections.Generic.List<uint> GlyphIndices { get; protected set; }
            public System.Collections.Generic.List<int> GlyphX { get; private set; }
            public System.Collections.Generic.List<int> GlyphY { get; private set; }
            public bool HasGlyph => GlyphIndices.Count > 0;

            public GlyphContext(FontUtil fontUtil,
                System.Windows.Media.StyleSimulations style, System.Windows.Media.Color color, double fontPtSize)
            {
                FontUtil = fontUtil;
                Style = style;
                FontColor = color;
                FontPtSize = fontPtSize;
                GlyphIndices = new System.Collections.Generic.List<uint>();
                GlyphX = new System.Collections.Generic.List<int>();
                GlyphY = new System.Collections.Generic.List<int>();
            }

            /// <summary>
            /// x and y are truncated to int here, before DPI scaling, so for example x = 10.7
            /// becomes 10 and, at scale 1.5, a pixel position of 15.
            /// </summary>
            public void Add(uint index, double x, double y)
            {
                GlyphIndices.Add(index);
                GlyphX.Add((int)x);
                GlyphY.Add((int)y);
            }

            public void Clear()
            {
                GlyphIndices.Clear();
                GlyphX.Clear();
                GlyphY.Clear();
            }

            // font color
            public Color FontColor { get; protected set; }

            // font size
            public double FontPtSize { get; protected set; }
        }

        class GlyphOnXYContext : GlyphContext
        {
            public GlyphOnXYContext(FontUtil fontUtil, System.Windows.Media.StyleSimulations style, Color color, double fontPtSize)
                : base(fontUtil, style, color, fontPtSize)
            {
            }

            public override bool Draw(WriteableBitmap wb, DrawingVisualCanvas canvas,
                uint[] glyphIndex, int[] x, int[] y, uint color)
            {
                // Coordinates arrive already scaled and shifted into the bitmap's space; only the
                // point size is scaled by DPI here.
                return FontUtil.DrawGlyph(glyphIndex, x, y, glyphIndex.Length,
                    canvas.Direction == FlowDirection.TopToBottom,
                    FontPtSize * canvas.Dpi.Scale, IsBold, color,
                    wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride);
            }
        }

        class GlyphOnBaselineContext : GlyphContext
        {
            public GlyphOnBaselineContext(FontUtil fontUtil, System.Windows.Media.StyleSimulations style, Color color, double fontPtSize)
                : base(fontUtil, style, color, fontPtSize)
            {
            }

            public override bool Draw(WriteableBitmap wb, DrawingVisualCanvas canvas,
                uint[] glyphIndex, int[] x, int[] y, uint color)
            {
                // x and y are passed as given; FontUtil.DrawGlyphOnBaseline decides which one is
                // the advance position and which one is the baseline.
                return FontUtil.DrawGlyphOnBaseline(glyphIndex, x, y, glyphIndex.Length,
                    canvas.Direction == FlowDirection.TopToBottom, // IsVert
                    FontPtSize * canvas.Dpi.Scale, IsBold, color,
                    wb.BackBuffer, wb.PixelWidth, wb.PixelHeight, wb.BackBufferStride);
            }
        }

        /// <summary>
        /// Takes the font, style, color and point size current when the first glyph is queued.
        /// Later FontUtil or Style changes flush this context, so it never mixes fonts.
        /// </summary>
        private GlyphContext ContextProxy
        {
            get
            {
                return _glyphOnXYContext ?? (_glyphOnXYContext = new GlyphOnXYContext(FontUtil,
                    Style,
                    FontColor, FontPtSize));
            }
        }

        private GlyphContext GlyphOnBaselineContextProxy
        {
            get
            {
                return _glyphOnBaselineContext ?? (_glyphOnBaselineContext = new GlyphOnBaselineContext(FontUtil,
                    Style, FontColor, FontPtSize));
            }
        }

        #endregion

        #region FontProperty + Proxy


        // FontCache
        private static IFontManager _fontManager;
        /// <summary>
        /// Fetched from the factory once and then shared by every renderer instance.
        /// </summary>
        private static IFontManager FontManager
        {
            get
            {
                return _fontManager ?? (_fontManager = FontManagerProvider.Factory.Get());
            }

        }

        // Font
        private FontWithStyle Font { get; set; }

        // Font: FontUtil
        private FontUtil _fontUtil;

        private FontUtil FontUtil
        {
            get
            {
                return _fontUtil;
            }
            set
            {
                // Assigning the same instance again does nothing, so pending glyphs are not
                // flushed by a repeated SetFont with the same font.
                if (ReferenceEquals(_fontUtil, value))
                    return;

                _fontUtil = value;

                // Paints and drops the pending contexts before the new font takes effect.
                // UseAlternativeFont depends on this: glyphs queued under the alternative font are
                // painted when the primary font is restored.
                DrawCachedGlyph();
            }
        }
        
        // Font: StyleSimulation
        private System.Windows.Media.StyleSimulations _style;

        private System.Windows.Media.StyleSimulations Style
        {
            get
            {
                return _style;
            }
            set
            {
                if (_style == value)
                    return;
                _style = value;

                // Flushes for the same reason as the FontUtil setter. After a FontUtil change has
                // already flushed, this call usually finds no contexts to draw.
                DrawCachedGlyph();
            }
        }

        private bool IsBold
        {
            get
            {
                return Style == System.Windows.Media.StyleSimulations.BoldSimulation
                    || Style == System.Windows.Media.StyleSimulations.BoldItalicSimulation;
            }
        }

        #region Font Setter, Getter

        /// <summary>
        /// Each setter flushes pending glyphs, which were captured with the old font and style. The
        /// Font property is assigned first so that an alternative-font fallback can find it.
        /// </summary>
        public override void SetFont(FontWithStyle font)
        {
            Font = font;
            FontUtil = FontManager.GetFontUtil(Font);
            Style = Font.Style;
        }

        #endregion

        #region Font Func

        private void UseAlternativeFont(Action<FontUtil, System.Windows.Media.StyleSimulations> func)
        {
            UseAlternativeFont(
                (FontUtil fontUtil, System.Windows.Media.StyleSimulations style) =>
            {
                func(fontUtil, style);
                return true;
            });
        }

        /// <summary>
        /// Temporarily makes the alternative font current, runs func, and restores the previous
        /// font and style in finally, even if func throws. Both the swap and the restore flush
        /// pending glyphs through the setters. Throws InvalidOperationException when there is no
        /// font or no alternative font, which DoGlyphAction catches.
        /// </summary>
        private T UseAlternativeFont<T>(Func<FontUtil, System.Windows.Media.StyleSimulations, T> func)
        {
            if (Font == null || Font.AlternativeFont == null)
                throw new InvalidOperationException();

            var currentFontUtil = FontUtil;
            var currentStyle = Style;
            try
            {
                FontUtil = FontManager.GetFontUtil(Font.AlternativeFont);
                Style = Font.AlternativeFont.Style;
                return func(FontUtil, Style);
            }
            finally
            {
                FontUtil = currentFontUtil;
                Style = currentStyle;
            }
        }
        #endregion
        #endregion

        #region Draw

        /// <summary>
        /// Each context is drawn with its own captured font and then cleared, so text queued since
        /// the last flush reaches the canvas once.
        /// </summary>
        public override void DrawCachedGlyph()
        {
            DrawCachedGlyph(_glyphOnXYContext);
            _glyphOnXYContext = null;
            DrawCachedGlyph(_glyphOnBaselineContext);
            _glyphOnBaselineContext = null;
        }

        /// <summary>
        /// Returns false when nothing was drawn: no context, no glyphs, or no FontUtil. Otherwise
        /// it returns the native draw call's result.
        /// </summary>
        bool DrawCachedGlyph(GlyphContext context)
        {
            bool result = false;

            // GlyphIndex があれば書き込む
            if (context != null &&
                context.HasGlyph &&
                context.FontUtil != null)
            {
                // ビットマップキャンバスのサイズを計算する
                System.Windows.Rect drawRect = new System.Windows.Rect(0, 0, Canvas.PixelWidth, Canvas.PixelHeight);
                // Point size in device pixels. The glyph coordinates are multiplied by the same
                // Dpi.Scale just below.
                var fontPtSize = context.FontPtSize * Canvas.Dpi.Scale;

                List<int> dpiScaledGlyphX = context.GlyphX.Select(gx => (int)(gx * Canvas.Dpi.Scale)).ToList();
                List<int> dpiScaledGlyphY = context.GlyphY.Select(gy => (int)(gy * Canvas.Dpi.Scale)).ToList();

                const double lengthRatioCoefficient = 0.02;
                // Estimates how many glyphs would fill 2% of the canvas. For example, a 1000 by
                // 1500 pixel canvas at 20 px gives 50 * 75 * 0.02 = 75.
                var maxDrawAmount = (int)(Canvas.PixelWidth / fontPtSize * (Canvas.PixelHeight / fontPtSize) * lengthRatioCoefficient);

                // For small batches, fewer than max(estimate, 10) glyphs, a tight bitmap around
                // the glyphs is allocated instead of one the size of the canvas. Larger batches
                // keep the full-canvas drawRect and skip the per-glyph outline measuring.
                if (context.GlyphIndices.Count < Math.Max(maxDrawAmount, 10))
                {
                    var glyphSizeList = context.GlyphIndices.Select(
                        (idx, i) => GetGlyphOutlineSize(context.FontUtil, (ushort)idx, PtToEm(fontPtSize), context.IsBold))
                        .ToList();
                    // Far corner of each glyph, taken as its scaled origin plus its outline size.
                    var glyphPositionList = glyphSizeList.Select((s, i) => new Point(dpiScaledGlyphX[i] + s.Width, dpiScaledGlyphY[i] + s.Height)).ToList();

                    // 図形範囲を算定
                    Rect rect = new Rect(0, 0, 0, 0);
                    foreach (var p in glyphPositionList)
                    {
                        if (rect.Width < p.X)
                            rect.Width = p.X;
                        if (rect.Height < p.Y)
                            rect.Height = p.Y;
                    }
                    var maxGlyphWidth = glyphSizeList.Max(s => s.Width);
                    var maxGlyphHeight = glyphSizeList.Max(s => s.Height);

                    // Pads the bounding box by one maximum glyph size on every side. For glyphs at
                    // x 100 and 140, y 200, each 30 by 30, the far corners are (130, 230) and
                    // (170, 230). The box becomes X = 70, Y = 170, width 170 - 100 + 60 = 130 and
                    // height 230 - 200 + 60 = 90.
                    rect.X = dpiScaledGlyphX.Min();
                    rect.Y = dpiScaledGlyphY.Min();
                    rect.Width = rect.Width - rect.X + maxGlyphWidth * 2;
                    rect.Height = rect.Height - rect.Y + maxGlyphHeight * 2;
                    rect.X -= maxGlyphWidth;
                    rect.Y -= maxGlyphHeight;

                    // A zero or negative size keeps the full-canvas rectangle.
                    if (rect.Width > 0 && rect.Height > 0)
                        drawRect = rect;
                }
                // ビットマップキャンバス いっぱいに描く場合はそのまま
                var glyphIndex = context.GlyphIndices.ToArray();
                // Makes positions relative to the bitmap's top-left corner. In the example above
                // the glyph at 100 is drawn at 30 inside the 130-wide bitmap.
                var posX = dpiScaledGlyphX.Select(gx => gx - (int)drawRect.X).ToArray();
                var posY = dpiScaledGlyphY.Select(gy => gy - (int)drawRect.Y).ToArray();

                // 文字の色
                uint color = 0;
                var tempColor = context.FontColor;
                // Packs blue, green and red into one uint with red in the low byte and the top
                // byte left zero. For example R 0x11, G 0x22, B 0x33 gives 0x00332211.
                color = ((uint)tempColor.B << 16) | ((uint)tempColor.G << 8) | tempColor.R;

                // 文字列描画
                var bitmap = new WriteableBitmap((int)Math.Ceiling(drawRect.Width), (int)Math.Ceiling(drawRect.Height),
                    Canvas.Dpi.Value, Canvas.Dpi.Value, PixelFormats.Pbgra32, null);
                // The back buffer is written directly by native code, so the bitmap stays locked
                // for the whole call. It is frozen afterwards so the canvas can hold it.
                bitmap.Lock();
                result = context.Draw(bitmap, Canvas, glyphIndex, posX, posY, color);

                bitmap.Unlock();
                bitmap.Freeze();

                // The pixel origin is divided by the DPI scale to place the bitmap back at the
                // spot drawRect was cut from.
                Canvas.DrawImageNoScale(bitmap, new Rect(drawRect.X / Canvas.Dpi.Scale,drawRect.Y / Canvas.Dpi.Scale, bitmap.Width,bitmap.Height));
            }

            return result;
        }

        #endregion

        #region Character

        private void DoGlyphAction(char ch, bool isVert, Action<FontUtil, System.Windows.Media.StyleSimulations, uint> func)
        {
            DoGlyphAction(ch, isVert, (FontUtil fontUtil, System.Windows.Media.StyleSimulations style, uint glyphIndex) =>
            {
                func(fontUtil, style, glyphIndex);
                return true;
            });
        }

        /// <summary>
        /// Tries three lookups in order: the current font, then the alternative font through
        /// UseAlternativeFont, then UNKNOWN_CHAR in the current font. An exception from the last
        /// lookup is not caught here.
        /// </summary>
        private T DoGlyphAction<T>(char ch, bool isVert, Func<FontUtil, System.Windows.Media.StyleSimulations, uint, T> func)
        {
            try
            {
                var glyphIndex = GetGlyphIndex(FontUtil, ch, isVert);
                return func(FontUtil, Style, glyphIndex);
            }
            catch (ArgumentOutOfRangeException e1)
            {
                try
                {
                    // Passes the alternative font's FontUtil and style to func, so a queued glyph
                    // lands in a context built for that font.
                    return UseAlternativeFont((FontUtil fontUtil, System.Windows.Media.StyleSimulations style) =>
                    {
                        var glyphIndex = GetGlyphIndex(fontUtil, ch, isVert);
                        return func(fontUtil, style, glyphIndex);
                    });
                }
                catch (InvalidOperationException e2)
                {
                }
                catch (ArgumentOutOfRangeException e3)
                {
                }
            }
            var glyphIndex2 = GetGlyphIndex(FontUtil, UNKNOWN_CHAR, false);
            return func(FontUtil, Style, glyphIndex2);
        }

        /// <summary>
        /// A vertical lookup falls back to the horizontal glyph of the same character. A null
        /// fontUtil gives index 0 without throwing. The index is cut to 16 bits on return.
        /// </summary>
        private static ushort GetGlyphIndex(FontUtil fontUtil, char ch, bool isVert)
        {
            uint glyphIndex = 0;
            if (fontUtil != null)
            {
                uint glyphIndexWork = 0;
                if (isVert && fontUtil.GetGlyphIndex(ch, isVert, out glyphIndexWork))
                {
                    glyphIndex = glyphIndexWork;
                }
                else if (fontUtil.GetGlyphIndex(ch, false, out glyphIndexWork))
                {
                    glyphIndex = glyphIndexWork;
                }
                else
                {
                    // Signals "no glyph in this font". The fallback paths in DoGlyphAction and the
                    // static GetGlyphOutlineSize catch this specific exception type.
                    throw new ArgumentOutOfRangeException();
                }
            }
            return (ushort)glyphIndex;
        }

        /// <summary>
        /// Only queues the glyph. Nothing reaches the canvas until a flush from DrawCachedGlyph,
        /// Clear, or a font or style change.
        /// </summary>
        public override void DrawCharacter(char ch, bool isVert, double x, double y)
        {
            //挿絵中にHTMLMemolineで使用されているので、想定外のフォントを使用した場合に備えてcheck
            DoGlyphAction(ch, isVert, (fontUtil, style, glyphIndex) =>
            {
                ContextProxy.Add(glyphIndex, x, y);
            });
        }

        /// <summary>
        /// Same queuing as DrawCharacter, but into the baseline context, which is drawn through the
        /// native baseline call.
        /// </summary>
        public override void DrawCharacterOnBaseline(char ch, bool isVert, double x, double y)
        {
            DoGlyphAction(ch, isVert, (fontUtil, style, glyphIndex) =>
            {
                GlyphOnBaselineContextProxy.Add(glyphIndex, x, y);
            });
        }

        /// <summary>
        /// Uses the unscaled point size, unlike drawing, which multiplies it by the DPI scale.
        /// </summary>
        public override double GetHorizontalBaseline()
        {
            return FontUtil.GetHorizontalBaseline(FontPtSize);
        }

        /// <summary>
        /// Measures with whichever font supplied the glyph, including the alternative font's style
        /// for boldness. When that is the alternative font, the swap also flushes pending glyphs.
        /// </summary>
        public override Size GetGlyphOutlineSize(char ch, bool isVert)
        {
            return DoGlyphAction(ch, isVert, (fontUtil, style, glyphIndex) =>
            {
                return GetGlyphOutlineSize(fontUtil, glyphIndex, FontEmSize, IsBold);
            });
        }

        /// <summary>
        /// Static counterpart that needs no renderer state. It applies the same fallback order as
        /// DoGlyphAction, but resolves the font itself and switches fontUtil and boldness only when
        /// the alternative lookup succeeds.
        /// </summary>
        public static Size GetGlyphOutlineSize(FontWithStyle font, char ch, bool useVertGlyph, double fontEmSize)
        {
            FontUtil fontUtil = FontManager.GetFontUtil(font);
            bool isBold = font.Style == System.Windows.Media.StyleSimulations.BoldSimulation ||
                          font.Style == System.Windows.Media.StyleSimulations.BoldItalicSimulation;
            try
            {
                uint glyphIndex;
                try
                {
                    glyphIndex = GetGlyphIndex(fontUtil, ch, useVertGlyph);
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (font.AlternativeFont != null)
                    {
                        try
                        {
                            var alternativeFontUtil = FontManager.GetFontUtil(font.AlternativeFont);
                            glyphIndex = GetGlyphIndex(alternativeFontUtil, ch, useVertGlyph);
                            fontUtil = alternativeFontUtil;
                            isBold = font.AlternativeFont.Style == System.Windows.Media.StyleSimulations.BoldSimulation ||
                                     font.AlternativeFont.Style == System.Windows.Media.StyleSimulations.BoldItalicSimulation;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // fontUtil is still the primary font here because it is reassigned
                            // only after a successful alternative lookup, so the placeholder comes
                            // from the primary font.
                            glyphIndex = GetGlyphIndex(fontUtil, UNKNOWN_CHAR, false);
                        }
                    }
                    else
                    {
                        glyphIndex = GetGlyphIndex(fontUtil, UNKNOWN_CHAR, false);
                    }
                }
                return GetGlyphOutlineSize(fontUtil, glyphIndex, fontEmSize, isBold);
            }
            catch (KeyNotFoundException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
            // Size.Empty is returned when a KeyNotFoundException or IndexOutOfRangeException is
            // thrown in the try block. ArgumentOutOfRangeException from the placeholder lookup
            // still propagates.
            return Size.Empty;
        }

        /// <summary>
        /// Converts the em size with EmToPt before calling native code. DrawCachedGlyph passes
        /// PtToEm(pixel size) into this helper, and the helper converts it back again.
        /// </summary>
        private static Size GetGlyphOutlineSize(FontUtil fontUtil, uint index, double fontEmSize, bool isBold)
        {
            if (fontUtil == null)
                return Size.Empty;

            int width, height;
            fontUtil.GetGlyphOutlineSize(index, EmToPt(fontEmSize), isBold, out width, out height);
            return new Size(width, height);
        }

        #endregion

        /// <summary>
        /// Draws pending glyphs instead of discarding them.
        /// </summary>
        public override void Clear()
        {
            DrawCachedGlyph();
        }
    }

    /// <summary>
    /// Owns one native handle and serializes every native call on _lock. A zero handle, whether
    /// from a failed init or after Dispose, makes each call return false or 0.
    /// </summary>
    public class FontUtil : IDisposable
    {
        [DllImport("fontutil.dll", EntryPoint = "initFontUtil", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool InitFontUtil(string filePath, uint face_index, int dpi, out IntPtr pUtil);

        [DllImport("fontutil.dll", EntryPoint = "initFontUtilWithMemory", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool InitFontUtilWithMemory(IntPtr data, int len, uint face_index, int dpi, out IntPtr pUtil);

        [DllImport("fontutil.dll", EntryPoint = "releaseFontUtil", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void ReleaseFontUtil(IntPtr pUtil);

        [DllImport("fontutil.dll", EntryPoint = "getGlyphIndex", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetGlyphIndex(IntPtr pUtil, char ch, byte isVert, out uint glyphIndex);

        [DllImport("fontutil.dll", EntryPoint = "getGlyphOutlineSize", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetGlyphOutlineSize(IntPtr pUtil, uint glyph_index, double char_height, byte isBold, out int width, out int height);

        [DllImport("fontutil.dll", EntryPoint = "getGlyphBitmap", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool GetGlyphBitmap(IntPtr pUtil, uint glyphIndex, double charHeight, out IntPtr bitmap, out int rows, out int width, out int pitch);

        [DllImport("fontutil.dll", EntryPoint = "drawGlyph", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool DrawGlyph(IntPtr pUtil,
          uint[] glyphIndex, int[] x, int[] y, int glyphCount, byte isVert, double charHeight, byte isBold, uint color,
          IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch);

        [DllImport("fontutil.dll", EntryPoint = "drawGlyphOnBaseline", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool DrawGlyphOnBaseline(IntPtr pUtil,
          uint[] glyphIndex, int[] pos, int[] baseline, int glyphCount, byte isVert, double charHeight, byte isBold, uint color,
          IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch);


        [DllImport("fontutil.dll", EntryPoint = "getHorizontalBaseline", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int GetHorizontalBaseline(IntPtr pUtil, double charHeight);

        private const int DPI = 96; // WPF(Windows) と Apple の 仕様にあわせる
        /// <summary>
        /// Native handle. It is set by the constructors and zeroed by Dispose, and it is read only
        /// under _lock.
        /// </summary>
        private IntPtr _pUtil;

        private object _lock = new object();

        /// <summary>
        /// Outline sizes keyed by char height, then by glyph index; bold sizes are kept in
        /// _boldOutlineSizeCache. A cache hit is served without taking the lock or calling native code.
        /// </summary>
        ConcurrentDictionary<double, ConcurrentDictionary<uint, IntSize>> _outlineSizeCache = new ConcurrentDictionary<double, ConcurrentDictionary<uint, IntSize>>();
        ConcurrentDictionary<double, ConcurrentDictionary<uint, IntSize>> _boldOutlineSizeCache = new ConcurrentDictionary<double, ConcurrentDictionary<uint, IntSize>>();

        private struct IntSize
        {
            public int Width;
            public int Height;
        }

        /// <summary>
        /// The native init result is not checked here; callers see a failed init through the
        /// zero-handle checks in later calls.
        /// </summary>
        public FontUtil(string filePath, uint face_index)
        {
            lock (_lock)
            {
                InitFontUtil(filePath, face_index, DPI, out _pUtil);
            }
        }

        public FontUtil(IntPtr data, int len, uint face_index)
        {
            lock (_lock)
            {
                InitFontUtilWithMemory(data, len, face_index, DPI, out _pUtil);
            }
        }

        public bool GetGlyphIndex(char ch, bool isVert, out uint glyphIndex)
        {
            lock (_lock)
            {
                if (_pUtil == IntPtr.Zero)
                {
                    glyphIndex = 0;
                    return false;
                }

                return GetGlyphIndex(_pUtil, ch, (byte)(isVert ? 1 : 0), out glyphIndex);
            }
        }

        /// <summary>
        /// Bold and regular sizes are kept in separate caches because the native call takes
        /// boldness as an input. Only successful native results are stored, and a hit is answered
        /// even after Dispose.
        /// </summary>
        public bool GetGlyphOutlineSize(uint glyphIndex, double charHeight, bool isBold, out int width, out int height)
        {
            ConcurrentDictionary<uint, IntSize> sizesForThisCharHeight;
            var outlineSizeCache = isBold ? _boldOutlineSizeCache : _outlineSizeCache;
            // If another thread adds the same height first, TryAdd returns false and this call
            // keeps working with its own local dictionary.
            if (!outlineSizeCache.TryGetValue(charHeight, out sizesForThisCharHeight))
            {
                sizesForThisCharHeight = new System.Collections.Concurrent.ConcurrentDictionary<uint, IntSize>();
                outlineSizeCache.TryAdd(charHeight, sizesForThisCharHeight);
            }

            IntSize size;
            if (sizesForThisCharHeight.TryGetValue(glyphIndex, out size))
            {
                width = size.Width;
                height = size.Height;
                return true;
            }
            else
            {
                // Only a cache miss takes the lock and calls native code.
                lock (_lock)
                {
                    if (_pUtil == IntPtr.Zero)
                    {
                        width = 0;
                        height = 0;
                        return false;
                    }
                    if (GetGlyphOutlineSize(_pUtil, glyphIndex, charHeight, (byte)(isBold ? 1 : 0), out width, out height))
                    {
                        sizesForThisCharHeight[glyphIndex] = new IntSize { Width = width, Height = height };
                        return true;
                    }
                }
            }
            return false;
        }

        public bool GetGlyphBitmap(uint glyphIndex, double charHeight, out IntPtr bitmap, out int rows, out int width, out int pitch)
        {
            lock (_lock)
            {
                if (_pUtil == IntPtr.Zero)
                {
                    bitmap = IntPtr.Zero;
                    rows = 0;
                    width = 0;
                    pitch = 0;
                    return false;
                }

                return GetGlyphBitmap(_pUtil, glyphIndex, charHeight, out bitmap, out rows, out width, out pitch);
            }
        }

        //注意！！
        //指定のwidthとheightに画像が収まらない場合書き込みが停止する
        public bool DrawGlyph(uint[] glyphIndex, int[] x, int[] y, int glyphCount,
            bool isVert, double charHeight, bool isBold, uint color,
            IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch)
        {
            // Each index has its own x and y entry at the same position, and glyphCount gives how
            // many entries are used. The bitmap pointer, size and pitch describe the locked back
            // buffer supplied by the caller.
            lock (_lock)
            {
                if (_pUtil == IntPtr.Zero)
                {
                    return false;
                }

                return DrawGlyph(_pUtil,
                    glyphIndex, x, y, glyphCount, (byte)(isVert ? 1 : 0), charHeight, (byte)(isBold ? 1 : 0), color,
                    bgraBitmap, bitmapWidth, bitmapHeight, bitmapPitch);
            }
        }

        public bool DrawGlyphOnBaseline(uint[] glyphIndex, int[] x, int[] y, int glyphCount,
          bool isVert, double charHeight, bool isBold, uint color,
          IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch)
        {
            lock (_lock)
            {
                if (_pUtil == IntPtr.Zero)
                {
                    return false;
                }

                // The native call takes an advance position and a baseline. Horizontal text
                // advances along x on a y baseline; vertical text advances along y on an x
                // baseline. So vertical (x = 50, y = 120) becomes pos 120, baseline 50.
                var pos = isVert ? y : x;
                var baseline = isVert ? x : y;

                return DrawGlyphOnBaseline(_pUtil,
                    glyphIndex, pos, baseline, glyphCount, (byte)(isVert ? 1 : 0), charHeight, (byte)(isBold ? 1 : 0), color,
                    bgraBitmap, bitmapWidth, bitmapHeight, bitmapPitch);
            }
        }

        public double GetHorizontalBaseline(double charHeight)
        {
            lock (_lock)
            {
                if (_pUtil == IntPtr.Zero)
                {
                    return 0;
                }

                return GetHorizontalBaseline(_pUtil, charHeight);
            }
        }

        /// <summary>
        /// Safe to call more than once; the handle is released only while it is non-zero.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if (_pUtil != IntPtr.Zero)
                {
                    ReleaseFontUtil(_pUtil);
                    this._pUtil = IntPtr.Zero;
                }
            }
        }
    }

    /// <summary>
    /// Collects glyph indices with absolute positions and turns them into one WPF GlyphRun. The
    /// positions are stored as offsets from where the run's advance widths would otherwise place
    /// each glyph.
    /// </summary>
    public class GlyphRunBuilder
    {
        public GlyphRunBuilder(GlyphTypeface glyphTypeface, System.Windows.Media.Brush color, double fontEmSize)
        {
            this.GlyphTypeface = glyphTypeface;
            this.GlyphIndices = new List<ushort>();
            this.GlyphOffsets = new List<System.Windows.Point>();
            this.CurrentOffsetX = 0;
            this.FontColor = color;
            this.FontEmSize = fontEmSize;
        }

        public System.Windows.Media.Brush FontColor { get; set; }
        private double FontEmSize { get; set; }
        public bool HasGlyph => GlyphIndices.Count > 0;

        private GlyphTypeface GlyphTypeface { get; set; }
        private List<ushort> GlyphIndices { get; set; }
        private List<System.Windows.Point> GlyphOffsets { get; set; }
        private double CurrentOffsetX { get; set; }

        /// <summary>
        /// index must be a valid key of GlyphTypeface.AdvanceWidths, or the lookup throws.
        /// </summary>
        public void AddGlyph(ushort index, double x, double y)
        {
            GlyphIndices.Add(index);
            // The offset is relative to the running advance. For example, a first glyph with
            // advance 0.5 em at size 20 puts CurrentOffsetX at 10, so a second glyph added at x 25
            // gets offset 15. The y value is stored negated.
            GlyphOffsets.Add(new System.Windows.Point(x - CurrentOffsetX, - y));
            // AdvanceWidths are fractions of an em, so multiplying by FontEmSize gives the
            // distance in the same units as x.
            CurrentOffsetX += GlyphTypeface.AdvanceWidths[index] * FontEmSize;
        }

        /// <summary>
        /// Returns null for an empty builder, because a GlyphRun cannot be built from zero glyphs.
        /// </summary>
        public GlyphRun BuildGlyphRun()
        {
            if (GlyphIndices.Count <= 0)
                return null;

            var advanceWidths = GlyphIndices.Select(
                    i => GlyphTypeface.AdvanceWidths[i] * FontEmSize)
                .ToList();

            // Uses bidi level 0, upright glyphs, and a baseline origin one em below the top. Each
            // glyph then sits at its advance plus its stored offset.
            return new GlyphRun(GlyphTypeface, 0, false,
                FontEmSize,
                GlyphIndices, new System.Windows.Point(0, FontEmSize),
                advanceWidths, GlyphOffsets,
                null, null, null, null, null);
        }
    }
}
