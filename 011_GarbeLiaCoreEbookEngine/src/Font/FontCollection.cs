/*
 * Holds a named set of font slots (normal, mincho and gothic, each with a bold variant) plus gaiji
 * fonts whose family names are built from GaijiFontDir. Every slot setter stores a font that
 * carries an AlternativeFont. When none is given, it adds a default one named '<GaijiFontDir>.hzg'
 * with the same style. Changing GaijiFontDir rewrites those default alternatives in place and
 * drops the cached gaiji fonts, so they are rebuilt from the new directory on next access. Unset
 * mincho and gothic slots fall back to the matching normal slot.
 */
using System;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.Font
{
	public class FontCollection
	{
		public class FontWithStyle
		{
			private uint _faceIndex;

			public string FamilyName
			{
				get;
				set;
			}

			public uint FaceIndex
			{
				get
				{
					return _faceIndex;
				}
				set
				{
					_faceIndex = value;
				}
			}

			public System.Windows.Media.StyleSimulations Style
			{
				get;
				set;
			}

			/// <summary>
			/// This is the fallback font; FontCollection setters fill it with a default when it is
			/// missing.
			/// </summary>
			public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle AlternativeFont
			{
				get;
				set;
			}
		}

		private const string YUMIN_GAIJI = "ymg";

		private const string ALTERNATIVE_FONT = "hzg";

		private const uint ALTERNATIVE_FONT_INDEX = 0u;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _normal;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _normalBold;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _mincho;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _minchoBold;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _gothic;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _gothicBold;

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _gaiji;

		/// <summary>
		/// Set up front with the default directory, unlike _gaiji, which is built lazily; the
		/// GaijiFontDir setter clears both.
		/// </summary>
		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle _gaijiBold = new GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle
		{
			FamilyName = "GarbeLia.Two.CustomResources.Font.ymg",
			Style = System.Windows.Media.StyleSimulations.BoldSimulation
		};

		/// <summary>
		/// Raw value as set; the getter returns a normalized form.
		/// </summary>
		private string _gaijiFontDir = "GarbeLia.Two.CustomResources.Font";

		public string Name
		{
			get;
			set;
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle Normal
		{
			get
			{
				return _normal;
			}
			set
			{
				_normal = AddAlternativeFontIfNone(value);
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle NormalBold
		{
			get
			{
				return _normalBold;
			}
			set
			{
				_normalBold = AddAlternativeFontIfNone(value);
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle Mincho
		{
			get
			{
				// Falls back to Normal, which is itself null if never set.
				return _mincho ?? Normal;
			}
			set
			{
				_mincho = AddAlternativeFontIfNone(value);
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle MinchoBold
		{
			get
			{
				return _minchoBold ?? NormalBold;
			}
			set
			{
				_minchoBold = AddAlternativeFontIfNone(value);
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle Gothic
		{
			get
			{
				return _gothic ?? Normal;
			}
			set
			{
				_gothic = AddAlternativeFontIfNone(value);
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle GothicBold
		{
			get
			{
				return _gothicBold ?? NormalBold;
			}
			set
			{
				_gothicBold = AddAlternativeFontIfNone(value);
			}
		}

		public string GaijiFontDir
		{
			get
			{
				// Backslashes become slashes and outer slashes are trimmed, so \Fonts\Gaiji\ reads
				// as 'Fonts/Gaiji'.
				return _gaijiFontDir.Replace('\\', '/').Trim(new char[]
				{
					'/'
				});
			}
			set
			{
				// This must run before the field is overwritten, because it needs the old
				// directory to recognize default alternatives; a null old or new value skips the
				// update.
				UpdateDefaultAlternativeFont(value, _gaijiFontDir);
				_gaijiFontDir = value;
				// Cleared so Gaiji and GaijiBold rebuild their names from the new directory.
				_gaiji = null;
				_gaijiBold = null;
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle Gaiji
		{
			get
			{
				if (_gaiji != null)
				{
					return _gaiji;
				}
				// Built lazily and cached until GaijiFontDir changes; gaiji fonts get no
				// AlternativeFont.
				_gaiji = new GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle
				{
					FamilyName = GaijiFontDir + ".ymg",
					Style = System.Windows.Media.StyleSimulations.None
				};
				return _gaiji;
			}
		}

		public GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle GaijiBold
		{
			get
			{
				if (_gaijiBold != null)
				{
					return _gaijiBold;
				}
				_gaijiBold = new GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle
				{
					FamilyName = GaijiFontDir + ".ymg",
					Style = System.Windows.Media.StyleSimulations.BoldSimulation
				};
				return _gaijiBold;
			}
		}

		/// <summary>
		/// Returns the given instance unchanged when it already has an alternative. Otherwise a
		/// copy is stored, so later edits to the caller's object do not reach the collection.
		/// </summary>
		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle AddAlternativeFontIfNone(GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle font)
		{
			if (font.AlternativeFont != null)
			{
				return font;
			}
			return new GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle
			{
				FamilyName = font.FamilyName,
				FaceIndex = font.FaceIndex,
				Style = font.Style,
				AlternativeFont = CreateDefaultAlternativeFont(GaijiFontDir, font.Style)
			};
		}

		private void UpdateDefaultAlternativeFont(string newFontDir, string oldFontDir)
		{
			if (newFontDir == null || oldFontDir == null)
			{
				return;
			}
			string newFontDir2 = newFontDir.Replace('\\', '/').Trim(new char[]
			{
				'/'
			});
			string oldFontDir2 = oldFontDir.Replace('\\', '/').Trim(new char[]
			{
				'/'
			});
			UpdateDefaultAlternativeFont(_normal, newFontDir2, oldFontDir2);
			UpdateDefaultAlternativeFont(_normalBold, newFontDir2, oldFontDir2);
			UpdateDefaultAlternativeFont(_mincho, newFontDir2, oldFontDir2);
			UpdateDefaultAlternativeFont(_minchoBold, newFontDir2, oldFontDir2);
			UpdateDefaultAlternativeFont(_gothic, newFontDir2, oldFontDir2);
			UpdateDefaultAlternativeFont(_gothicBold, newFontDir2, oldFontDir2);
		}

		/// <summary>
		/// Replaces the alternative only while it still has the exact default shape for the old
		/// directory: '&lt;old&gt;.hzg', face 0, the same style and no nested alternative. Example:
		/// with 'A/B' the default is 'A/B.hzg', and setting GaijiFontDir to 'C\D' turns it into
		/// 'C/D.hzg'; any other alternative is kept.
		/// </summary>
		private void UpdateDefaultAlternativeFont(GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle font, string newFontDir, string oldFontDir)
		{
			if (font != null && font.AlternativeFont != null && font.AlternativeFont.FamilyName == oldFontDir + ".hzg" && font.AlternativeFont.FaceIndex == 0 && font.AlternativeFont.Style == font.Style && font.AlternativeFont.AlternativeFont == null)
			{
				font.AlternativeFont = CreateDefaultAlternativeFont(newFontDir, font.Style);
			}
		}

		private GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle CreateDefaultAlternativeFont(string fontDir, System.Windows.Media.StyleSimulations style)
		{
			return new GarbeLia.Core.Ebook.Engine.Font.FontCollection.FontWithStyle
			{
				FamilyName = fontDir + ".hzg",
				FaceIndex = 0u,
				Style = style
			};
		}
	}
}
