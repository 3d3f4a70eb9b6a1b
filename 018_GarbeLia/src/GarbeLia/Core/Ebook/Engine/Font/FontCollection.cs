/*
 * Groups the fonts of one font set: Normal, Mincho, Gothic and Gaiji, plus an AlternativeFont that
 * they fall back to. Assigning one of the four stores a copy whose fallback is built from
 * AlternativeFont with the assigned font's style, unless the given font already has a fallback.
 * Mincho, Gothic and Gaiji read as Normal while unset. A font assigned while AlternativeFont is
 * null gets a null fallback. Setting AlternativeFont later gives a fallback to any stored font
 * lacking one, and rebuilds any fallback that matched the previous alternative font.
 */
using System.Diagnostics;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.Font
{
    /// <summary>
    /// フォントの種別ごとの書体コレクション
    /// </summary>
    public class FontCollection
    {
        /// <summary>
        /// フォント書体の基底クラス
        /// </summary>
        public class FontWithStyle
        {
            private string _FamilyName;
            /// <summary>
            /// フォントの名前
            /// </summary>
            public string FamilyName
            {
                get { return _FamilyName; }
                set { _FamilyName = value; }
            }
            private uint _FaceIndex;
            /// <summary>
            /// 書体のインデックス
            /// </summary>
            public uint FaceIndex
            {
                get { return _FaceIndex; }
                set { _FaceIndex = value; }
            }
            private StyleSimulations _Style;
            /// <summary>
            /// 書体のスタイル疑似指定
            /// </summary>
            public StyleSimulations Style
            {
                get { return _Style; }
                set { _Style = value; }
            }
            private FontWithStyle _AlternativeFont;
            /// <summary>
            /// Fallback access is internal. FontCollection sets it when a font is assigned or when
            /// the alternative font changes.
            /// </summary>
            internal FontWithStyle GetFallback()
            {
                return _AlternativeFont;
            }
            internal void SetFallback(FontWithStyle value)
            {
                _AlternativeFont = value;
            }
        }

        private FontWithStyle _AlternativeFont;
        /// <summary>
        /// 代替フォント
        /// </summary>
        public FontWithStyle AlternativeFont
        {
            get { return _AlternativeFont; }
            set
            {
                // The previous value is kept so that stored fallbacks copied from it can be
                // recognized and replaced.
                var oldAlternativeFont = _AlternativeFont;
                _AlternativeFont = value;
                SetAlternativeFontIfNecessary(oldAlternativeFont);
            }
        }
        private FontWithStyle _Normal;
        /// <summary>
        /// 標準フォント
        /// </summary>
        public FontWithStyle Normal
        {
            get { return _Normal; }
            // When a fallback has to be added, the stored object is a copy, so the caller's object
            // is not modified and later edits to it do not reach the collection.
            set { _Normal = CheckAlternativeFont(value); }
        }
        private FontWithStyle _Mincho;
        /// <summary>
        /// 明朝フォント
        /// </summary>
        public FontWithStyle Mincho
        {
            // Unset falls back to Normal, which may itself be null.
            get { return _Mincho ?? Normal; }
            set { _Mincho = CheckAlternativeFont(value); }
        }
        private FontWithStyle _Gothic;
        /// <summary>
        /// ゴシックフォント
        /// </summary>
        public FontWithStyle Gothic
        {
            get { return _Gothic ?? Normal; }
            set { _Gothic = CheckAlternativeFont(value); }
        }
        private FontWithStyle _Gaiji;
        /// <summary>
        /// 外字用フォント
        /// </summary>
        public FontWithStyle Gaiji
        {
            get { return _Gaiji ?? Normal; }
            set { _Gaiji = CheckAlternativeFont(value); }
        }

        private FontWithStyle CheckAlternativeFont(FontWithStyle font)
        {
            if (font != null && font.GetFallback() == null)
            {
                var fontWithStyle = new FontWithStyle
                {
                    FamilyName = font.FamilyName,
                    FaceIndex = font.FaceIndex,
                    Style = font.Style
                };
                // The fallback takes AlternativeFont's name and face index but this font's style.
                // For example, a bold-simulated Normal gets a bold-simulated alternative.
                fontWithStyle.SetFallback(CheckAlternativeFont(font.Style));
                return fontWithStyle;
            }
            // Null, or a font that already carries a fallback, is stored as the same object.
            return font;
        }

        private void SetAlternativeFontIfNecessary(FontWithStyle oldAlternativeFont)
        {
            SetAlternativeFontIfNecessory(_Normal, oldAlternativeFont);
            SetAlternativeFontIfNecessory(_Mincho, oldAlternativeFont);
            SetAlternativeFontIfNecessory(_Gothic, oldAlternativeFont);
            SetAlternativeFontIfNecessory(_Gaiji, oldAlternativeFont);
        }

        private void SetAlternativeFontIfNecessory(FontWithStyle font, FontWithStyle checkFont)
        {
            if (font == null)
            {
                return;
            }
            // A font with no fallback yet gets one now, whatever the old alternative font was.
            if (font.GetFallback() == null)
            {
                font.SetFallback(CheckAlternativeFont(font.Style));
                return;
            }

            // A fallback equal to the old alternative in name, face index and style is replaced
            // with one built from the new alternative. A fallback that differs is left as it is.
            if (font.GetFallback().FamilyName == checkFont.FamilyName &&
                font.GetFallback().FaceIndex == checkFont.FaceIndex &&
                font.GetFallback().Style == checkFont.Style)
            {
                font.SetFallback(CheckAlternativeFont(checkFont.Style));
            }
        }

        private FontWithStyle CheckAlternativeFont(StyleSimulations style)
        {
            if (AlternativeFont == null)
            {
                // Writes a trace message and yields null, so the font stays without a fallback
                // until an alternative is set.
                Trace.WriteLine(EmbeddedResourceDecoder.LoadString(1296868384));
                return null;
            }
            // Creates a fresh object on each call, so no two fonts share a fallback instance.
            return new FontWithStyle
            {
                FamilyName = AlternativeFont.FamilyName,
                FaceIndex = AlternativeFont.FaceIndex,
                Style = style
            };
        }

        /// <summary>
        /// 表示名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Epub固有指定書体を使用するかどうか
        /// </summary>
        public bool EpubUseOriginal { get; set; }

        /// <summary>
        /// フォントセットのID
        /// </summary>
        public string setID { get; set; }
    }
}
