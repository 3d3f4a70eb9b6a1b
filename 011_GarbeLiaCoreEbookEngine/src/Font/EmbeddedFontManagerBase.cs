/*
 * Builds FontUtils from font data that subclasses supply through the abstract URI-based
 * GetFontStream. A family name may end in '#n' to pick face n: GetFontUtil reads the face index
 * from that suffix, and the public GetFontStream strips it to form a relative URI. The bytes are
 * copied into an array that is pinned while FontUtil is constructed. Results go into one static
 * dictionary shared by every subclass, which ReleaseCaches disposes and clears.
 */
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.Font
{
	public abstract class EmbeddedFontManagerBase : IFontManager
	{
		protected static System.Collections.Concurrent.ConcurrentDictionary<string, GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil> _fontUtilCache = new System.Collections.Concurrent.ConcurrentDictionary<string, GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil>();

		protected abstract System.IO.Stream GetFontStream(System.Uri fontUri);

		public virtual GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil GetFontUtil(FontCollection.FontWithStyle font)
		{
			string key = CreateFontId(font);
			GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil fontUtil = null;
			// Only non-null FontUtils are stored, so a missing font is tried again on the next
			// call.
			if (!_fontUtilCache.TryGetValue(key, out fontUtil))
			{
				ParseFontName(font, out string _, out uint num);
				System.IO.Stream stream = null;
				System.IO.MemoryStream memoryStream = null;
				try
				{
					stream = GetFontStream(font);
					if (stream != null)
					{
						byte[] array;
						// A MemoryStream is copied whole with ToArray; any other stream is copied
						// from its current position.
						if (stream is System.IO.MemoryStream)
						{
							array = ((System.IO.MemoryStream)stream).ToArray();
						}
						else
						{
							memoryStream = new System.IO.MemoryStream();
							stream.CopyTo(memoryStream);
							array = memoryStream.ToArray();
						}
						// The pin is released as soon as the constructor returns, so the array is
						// fixed in memory only during construction.
						System.Runtime.InteropServices.GCHandle gCHandle = System.Runtime.InteropServices.GCHandle.Alloc(array, System.Runtime.InteropServices.GCHandleType.Pinned);
						try
						{
							fontUtil = new GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer.FontUtil(gCHandle.AddrOfPinnedObject(), array.Length, num);
							_fontUtilCache.TryAdd(key, fontUtil);
						}
						finally
						{
							gCHandle.Free();
						}
					}
				}
				finally
				{
					// Both streams are disposed here whether or not a FontUtil was built.
					memoryStream?.Dispose();
					stream?.Dispose();
				}
			}
			return fontUtil;
		}

		public virtual System.IO.Stream GetFontStream(FontCollection.FontWithStyle font)
		{
			ParseFontName(font, out string familyName, out uint _);
			try
			{
				return GetFontStream(new System.Uri(familyName, System.UriKind.Relative));
			}
			catch (System.ArgumentException)
			{
			}
			catch (System.IO.IOException)
			{
			}
			return null;
		}

		/// <summary>
		/// Example: 'fonts/a.ttc#2' gives 'fonts/a.ttc' and face 2, and an unparsable suffix gives
		/// 0. With no '#' after the first character, the request's FaceIndex is used.
		/// </summary>
		protected void ParseFontName(FontCollection.FontWithStyle font, out string familyName, out uint faceIndex)
		{
			familyName = font.FamilyName;
			faceIndex = 0u;
			int num = familyName.LastIndexOf("#");
			if (num > 0)
			{
				uint.TryParse(familyName.Substring(num + 1), out faceIndex);
				familyName = familyName.Remove(num);
				return;
			}
			faceIndex = font.FaceIndex;
		}

		protected static string CreateFontId(FontCollection.FontWithStyle font)
		{
			return string.Concat(font.FamilyName, "_", font.FaceIndex, "_", font.Style);
		}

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
