/*
 * Wraps a native glyph library behind one opaque handle. A constructor opens a font from a file
 * path or a memory block at 96 dpi. The instance methods then look up glyph indices, measure
 * glyphs, rasterize them, or draw them into a caller's BGRA bitmap, and Dispose releases the
 * handle. Every native call runs under mLock after checking that the handle is non-zero, so once
 * the handle is zero those paths return false, zero or empty outputs. Outline sizes are memoized
 * in two caches, one for bold and one for regular, each keyed by character height and then glyph
 * index.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer
{
    /// <summary>
    /// fontutil.dll を使って書式付きの文字を扱うためのクラスです。
    /// </summary>
    public class FontUtil : IDisposable
    {
        /// <summary>
        /// The native functions return a one-byte bool, hence the I1 marshaling on each
        /// bool-returning import.
        /// </summary>
        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool initFontUtil(string font_file_path, uint face_index, int dpi, out IntPtr handle);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool initFontUtilWithMemory(IntPtr face_data, int face_len, uint face_index, int dpi, out IntPtr handle);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void releaseFontUtil(IntPtr handle);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool getGlyphIndex(IntPtr handle, char ch, byte is_vert, out uint glyph_index);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool getGlyphOutlineSize(IntPtr handle, uint glyph_index, double char_height, byte is_bold, out int width, out int height);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool getGlyphBitmap(IntPtr handle, uint glyph_index, double char_height, out IntPtr bitmap, out int rows, out int width, out int pitch);

        /// <summary>
        /// glyph_count is passed separately from the lengths of the three parallel arrays.
        /// </summary>
        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool drawGlyph(IntPtr handle, uint[] glyph_index, int[] x, int[] y, int glyph_count, byte is_vert, double char_height, byte is_bold, uint color, IntPtr bgra_bitmap, int bitmap_width, int bitmap_height, int bitmap_pitch);

        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool drawGlyphOnBaseline(IntPtr handle, uint[] glyph_index, int[] x, int[] y, int glyph_count, byte is_vert, double char_height, byte is_bold, uint color, IntPtr bgra_bitmap, int bitmap_width, int bitmap_height, int bitmap_pitch);

        /// <summary>
        /// Returns an int, which GetHorizontalBaseline widens to double.
        /// </summary>
        [DllImport("fontutil.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int getHorizontalBaseline(IntPtr handle, double char_height);

        /// <summary>
        /// Every method compares this with IntPtr.Zero before a native call, and Dispose resets it
        /// to zero.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Serializes the native calls and the handle changes made on this instance.
        /// </summary>
        private object mLock = new object();

        public FontUtil(string filePath, uint face_index)
        {
            lock (mLock)
            {
                // Both constructors pass 96 as the dpi, so every instance renders at that
                // resolution.
                initFontUtil(filePath, face_index, 96, out handle);
            }
        }

        public FontUtil(IntPtr data, int len, uint face_index)
        {
            lock (mLock)
            {
                // len gives the size of the block at data, and face_index picks the face within
                // it.
                initFontUtilWithMemory(data, len, face_index, 96, out handle);
            }
        }

        public bool GetGlyphIndex(char ch, bool isVert, out uint glyphIndex)
        {
            lock (mLock)
            {
                if (handle == IntPtr.Zero)
                {
                    glyphIndex = 0;
                    return false;
                }

                // The native signature takes a byte, so isVert is sent as 1 or 0.
                return getGlyphIndex(handle, ch, (byte)(isVert ? 1 : 0), out glyphIndex);
            }
        }

        /// <summary>
        /// Keyed first by charHeight, then by glyph index; bold sizes are kept in boldSizeCache.
        /// </summary>
        private ConcurrentDictionary<double, ConcurrentDictionary<uint, GlyphMetrics>> sizeCache = new ConcurrentDictionary<double, ConcurrentDictionary<uint, GlyphMetrics>>();
        /// <summary>
        /// Same layout as sizeCache but used only when isBold is true, so the regular and bold
        /// sizes of one glyph never overwrite each other.
        /// </summary>
        private ConcurrentDictionary<double, ConcurrentDictionary<uint, GlyphMetrics>> boldSizeCache = new ConcurrentDictionary<double, ConcurrentDictionary<uint, GlyphMetrics>>();

        /// <summary>
        /// A struct, so each cache entry stores the width and height as a value.
        /// </summary>
        private struct GlyphMetrics
        {
            public int Width;
            public int Height;
        }
        /// <summary>
        /// フォントのデータを操作して、グリフの大きさをキャッシュから取る
        /// </summary>
        public bool GetGlyphOutlineSize(uint glyphIndex, double charHeight, bool isBold, out int width, out int height)
        {
            ConcurrentDictionary<uint, GlyphMetrics> glyphSizeCache;
            // Picks the cache by boldness, then finds or creates the inner dictionary for this
            // exact charHeight. Heights that differ by any fraction, such as 12.0 and 12.5, get
            // separate entries.
            var heightCache = isBold ? boldSizeCache : sizeCache;
            if (!heightCache.TryGetValue(charHeight, out glyphSizeCache))
            {
                glyphSizeCache = new ConcurrentDictionary<uint, GlyphMetrics>();
                heightCache.TryAdd(charHeight, glyphSizeCache);
            }

            GlyphMetrics extent;
            // A cached size is returned only for the same isBold, glyph and height.
            if (glyphSizeCache.TryGetValue(glyphIndex, out extent))
            {
                width = extent.Width;
                height = extent.Height;
                return true;
            }

            // The cache reads above take no lock, because ConcurrentDictionary allows concurrent
            // access. Only a cache miss reaches the native call under the lock.
            lock (mLock)
            {
                // With no handle, the result is false with zero sizes and nothing is cached. Sizes
                // cached earlier are still returned above even after Dispose.
                if (handle == IntPtr.Zero)
                {
                    width = 0;
                    height = 0;
                    return false;
                }

                if (getGlyphOutlineSize(handle, glyphIndex, charHeight, (byte)(isBold ? 1 : 0), out width, out height))
                {
                    // Only successful measurements are stored. For example, regular glyph 42 at
                    // height 16 goes into sizeCache[16][42], while a failed glyph is measured
                    // again on each call.
                    glyphSizeCache[glyphIndex] = new GlyphMetrics() { Width = width, Height = height };
                    return true;
                }
            }

            // Reached only when the native measurement fails.
            return false;
        }

        public bool GetGlyphBitmap(uint glyphIndex, double charHeight, out IntPtr bitmap, out int rows, out int width, out int pitch)
        {
            lock (mLock)
            {
                if (handle == IntPtr.Zero)
                {
                    bitmap = IntPtr.Zero;
                    rows = 0;
                    width = 0;
                    pitch = 0;
                    return false;
                }

                // This class neither copies nor frees the returned bitmap pointer. The pointer and
                // its size values come straight from the native call.
                return getGlyphBitmap(handle, glyphIndex, charHeight, out bitmap, out rows, out width, out pitch);
            }
        }

        public bool DrawGlyph(uint[] glyphIndex, int[] x, int[] y, int glyphCount, bool isVert, double charHeight, bool isBold, uint color, IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch)
        {
            lock (mLock)
            {
                if (handle == IntPtr.Zero)
                {
                    return false;
                }

                // Coordinates are passed as given, unlike DrawGlyphOnBaseline, which swaps them
                // for vertical text.
                return drawGlyph(handle, glyphIndex, x, y, glyphCount, (byte)(isVert ? 1 : 0), charHeight, (byte)(isBold ? 1 : 0), color, bgraBitmap, bitmapWidth, bitmapHeight, bitmapPitch);
            }
        }

        public bool DrawGlyphOnBaseline(uint[] glyphIndex, int[] x, int[] y, int glyphCount, bool isVert, double charHeight, bool isBold, uint color, IntPtr bgraBitmap, int bitmapWidth, int bitmapHeight, int bitmapPitch)
        {
            lock (mLock)
            {
                if (handle == IntPtr.Zero)
                {
                    return false;
                }

                // For vertical text the x and y arrays swap roles, so a glyph at x=10, y=200 is
                // sent as (200, 10). Only the array references swap, and the arrays themselves
                // stay unchanged.
                int[] sx = isVert ? y : x;
                int[] sy = isVert ? x : y;

                return drawGlyphOnBaseline(handle, glyphIndex, sx, sy, glyphCount, (byte)(isVert ? 1 : 0), charHeight, (byte)(isBold ? 1 : 0), color, bgraBitmap, bitmapWidth, bitmapHeight, bitmapPitch);
            }
        }

        public double GetHorizontalBaseline(double charHeight)
        {
            lock (mLock)
            {
                if (handle == IntPtr.Zero)
                {
                    return 0;
                }

                // The native int result is widened to double. A missing handle gives 0.
                return getHorizontalBaseline(handle, charHeight);
            }
        }

        public void Dispose()
        {
            lock (mLock)
            {
                // The guard makes repeated Dispose calls harmless, because a second call finds the
                // zero handle and does nothing. The size caches are not cleared.
                if (handle != IntPtr.Zero)
                {
                    releaseFontUtil(handle);
                    handle = IntPtr.Zero;
                }
            }
        }
    }
}
