/*
 * Resolves a family and style to a WPF GlyphTypeface, a FontUtil or a font stream, trying the
 * requested family first and then each DefaultFonts name in order. Typefaces and FontUtils are
 * memoized in static concurrent dictionaries shared by all instances and keyed by CreateFontId,
 * and FontUtils are built through the typeface lookup. Streams are neither cached nor read from
 * the typeface cache.
 */
using System;
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.Font
{
	public class DefaultFontManager : IFontManager
	{
		/// <summary>
		/// Fallbacks are tried in list order, and each try keeps the requested Style.
		/// </summary>
		protected static System.Collections.Generic.List<string> DefaultFonts = new System.Collections.Generic.List<string>
		{
			"Meiryo",
			"MS Mincho",
			"MS Gothic"
		};

		/// <summary>
		/// Null results are stored too, so a failed lookup is not retried; ReleaseCaches leaves
		/// this dictionary alone.
		/// </summary>
		protected static System.Collections.Concurrent.ConcurrentDictionary<string, System.Windows.Media.GlyphTypeface> _fontCache = new System.Collections.Concurrent.ConcurrentDictionary<string, System.Windows.Media.GlyphTypeface>();

		protected static System.Collections.Concurrent.ConcurrentDictionary<string, GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil> _fontUtilCache = new System.Collections.Concurrent.ConcurrentDictionary<string, GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil>();

		public static System.Windows.Media.GlyphTypeface GetGlyphTypeface(FontCollection.FontWithStyle font)
		{
			string key = CreateFontId(font);
			System.Windows.Media.GlyphTypeface result = null;
			// TryAdd keeps the first entry if two callers race, and each caller still returns the
			// value it computed.
			if (!_fontCache.TryGetValue(key, out result))
			{
				result = GetGlyphTypefaceImpl(font);
				if (result == null)
				{
					foreach (string defaultFont in DefaultFonts)
					{
						result = GetGlyphTypefaceImpl(new FontCollection.FontWithStyle
						{
							FamilyName = defaultFont,
							Style = font.Style
						});
						if (result != null)
						{
							break;
						}
					}
				}
				_fontCache.TryAdd(key, result);
			}
			return result;
		}

		private static System.Windows.Media.GlyphTypeface GetGlyphTypefaceImpl(FontCollection.FontWithStyle font)
		{
			System.Windows.Media.GlyphTypeface glyphTypeface = null;
			System.Windows.Media.GlyphTypeface glyphTypeface2 = null;
			System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily(font.FamilyName);
			// Prefers a typeface whose StyleSimulations equals the requested Style; FaceIndex is
			// ignored here and only separates cache keys.
			foreach (System.Windows.Media.Typeface typeface in fontFamily.GetTypefaces())
			{
				if (typeface.TryGetGlyphTypeface(out glyphTypeface) && glyphTypeface.StyleSimulations == font.Style)
				{
					glyphTypeface2 = glyphTypeface;
					break;
				}
			}
			// Otherwise takes the first typeface that yields any GlyphTypeface, so the style may
			// differ; the result is null if none does.
			if (glyphTypeface2 == null)
			{
				foreach (System.Windows.Media.Typeface typeface2 in fontFamily.GetTypefaces())
				{
					if (typeface2.TryGetGlyphTypeface(out glyphTypeface2))
					{
						break;
					}
				}
			}
			return glyphTypeface2;
		}

		public virtual GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil GetFontUtil(FontCollection.FontWithStyle font)
		{
			string key = CreateFontId(font);
			GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil result = null;
			if (!_fontUtilCache.TryGetValue(key, out result))
			{
				result = GetFontUtilImpl(font);
				// GetFontUtilImpl already gets the DefaultFonts fallback through GetGlyphTypeface,
				// so this loop matters when the resolved font is not a local file.
				if (result == null)
				{
					foreach (string defaultFont in DefaultFonts)
					{
						result = GetFontUtilImpl(new FontCollection.FontWithStyle
						{
							FamilyName = defaultFont,
							Style = font.Style
						});
						if (result != null)
						{
							break;
						}
					}
				}
				_fontUtilCache.TryAdd(key, result);
			}
			return result;
		}

		protected virtual GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil GetFontUtilImpl(FontCollection.FontWithStyle font)
		{
			GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil result = null;
			System.Windows.Media.GlyphTypeface glyphTypeface = GetGlyphTypeface(font);
			// Only fonts with a local file path qualify; any other font yields null here.
			if (glyphTypeface != null && glyphTypeface.FontUri != null && glyphTypeface.FontUri.IsFile)
			{
				uint fragmentValue = 0u;
				// A fragment such as '#1' gives face 1; an empty or unparsable fragment leaves 0,
				// because TryParse writes 0 on failure.
				if (glyphTypeface.FontUri.Fragment != null)
				{
					uint.TryParse(glyphTypeface.FontUri.Fragment.TrimStart(new char[]
					{
						'#'
					}), out fragmentValue);
				}
				result = new GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil(glyphTypeface.FontUri.LocalPath, fragmentValue);
			}
			return result;
		}

		public virtual System.IO.Stream GetFontStream(FontCollection.FontWithStyle font)
		{
			System.IO.Stream stream = GetFontStreamImpl(font);
			if (stream == null)
			{
				foreach (string defaultFont in DefaultFonts)
				{
					stream = GetFontStreamImpl(new FontCollection.FontWithStyle
					{
						FamilyName = defaultFont,
						Style = font.Style
					});
					if (stream != null)
					{
						break;
					}
				}
			}
			return stream;
		}

		protected virtual System.IO.Stream GetFontStreamImpl(FontCollection.FontWithStyle font)
		{
			System.Windows.Media.GlyphTypeface glyphTypeface = GetGlyphTypefaceImpl(font);
			if (glyphTypeface == null)
			{
				return null;
			}
			return glyphTypeface.GetFontStream();
		}

		protected static string CreateFontId(FontCollection.FontWithStyle font)
		{
			// Yields keys such as 'Meiryo_0_BoldSimulation'.
			return string.Concat(font.FamilyName, "_", font.FaceIndex, "_", font.Style);
		}

		/// <summary>
		/// Disposes each non-null cached FontUtil before clearing, so later calls rebuild them.
		/// </summary>
		public void ReleaseCaches()
		{
			foreach (GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil fontUtil in _fontUtilCache.Values)
			{
				if (fontUtil != null)
				{
					fontUtil.Dispose();
				}
			}
			_fontUtilCache.Clear();
		}
	}
}
