/*
 * Supplies the viewer's built-in font sets. There are three FontCollection entries, each naming
 * the families for normal, Mincho, Gothic, alternative and gaiji text, plus a static lookup of the
 * four family names they use. Each instance builds its set list lazily on first access, while the
 * selected set type is static and shared by all instances. SetFontCollectionType changes the
 * selection, and GetCurrentFontset finds the matching collection by comparing setID with the enum
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.Font;

namespace ValviZo {
    /// <summary>
    /// ビューワ内蔵ファイルフォントの、名前とファミリアクセス
    /// </summary>
    public sealed class EmbeddedFontList : IFontList {

        /// <summary>
        /// フォントリスト
        /// </summary>
        List<FontCollection> fontsetList = new List<FontCollection>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EmbeddedFontList() {

        }

        #region メンバ
        #region 静的メンバ

        /// <summary>
        /// フォントファミリの辞書
        /// </summary>
        private static Dictionary<string, bool> FontfamilyList = new Dictionary<string, bool>() {
            {ResourceLocator.us(1043353775), false},
            {ResourceLocator.us(1043353750), false},
            {ResourceLocator.us(1043353980), false},
            {ResourceLocator.us(1043353898), false}
        };

        /// <summary>
        /// 現在のフォントセット種別
        /// </summary>
        static USER_FONT_TYPE CurrentUserFontType = USER_FONT_TYPE.IPAEXMIN;

        #endregion 静的メンバ
        #endregion メンバ

        #region リスト取得アクセス
        /// <summary>
        /// 初期値のフォント名を取得
        /// </summary>
        /// <returns>
        /// フォント種別(全て半角)
        /// </returns>
        public string GetInitialFontsetName() {
            return USER_FONT_TYPE.IPAEXMIN.ToString();
        }
        /// <summary>
        /// フォントセットタイプを設定する
        /// </summary>
        /// <param name="userFontType"></param>
        /// <returns>変更前</returns>
        public string SetFontCollectionType(string userFontType) {
            InitializeFontCollections();
            var beforeFontType = string.Empty;

            // Enum.TryParse is case-sensitive here and also accepts numeric strings. Example: with
            // IPAEXMIN selected, the input "IPAEXGOTHIC" switches the selection and returns
            // "IPAEXMIN".
            if (Enum.TryParse(userFontType, out USER_FONT_TYPE newType)) {
                beforeFontType = CurrentUserFontType.ToString();
                CurrentUserFontType = newType;
            } else {
                // A name that does not parse only changes something when EPUB_USE_ORIGINAL is
                // selected, which then falls back to IPAEXMIN; otherwise the selection stays and
                // the empty string is returned.
                if (CurrentUserFontType == USER_FONT_TYPE.EPUB_USE_ORIGINAL) {
                    beforeFontType = CurrentUserFontType.ToString();
                    CurrentUserFontType = USER_FONT_TYPE.IPAEXMIN;
                }
            }

            return beforeFontType;
        }
        /// <summary>
        /// 現在のフォントセットを取得する
        /// </summary>
        /// <returns></returns>
        public FontCollection GetCurrentFontset() {
            InitializeFontCollections();
            // Sets are matched by using the enum name as setID. If the current type has no set,
            // the YUMIN set is looked up instead; none of the three sets built here has that ID,
            // so the result is then null.
            var fonts = fontsetList.Find(font => font.setID == CurrentUserFontType.ToString()) ?? fontsetList.Find(font => font.setID == USER_FONT_TYPE.YUMIN.ToString());
            return fonts;
        }

        private void InitializeFontCollections() {
            // Any existing entry means the list has already been built, so repeated calls add
            // nothing.
            if (0 < fontsetList.Count) {
                return;
            }

            // This set is the only one with EpubUseOriginal true, and its fallback families are
            // the same as in the IPAEXMIN set.
            fontsetList.Add(new FontCollection() {
                setID = USER_FONT_TYPE.EPUB_USE_ORIGINAL.ToString(),
                Name = ResourceLocator.us(1043353872),
                EpubUseOriginal = true,
                AlternativeFont = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353980), Style = StyleSimulations.None
                },
                Gaiji = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353898), Style = StyleSimulations.None
                },
                Normal = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353775), Style = StyleSimulations.None
                },
                Mincho = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353775), Style = StyleSimulations.None
                },
                Gothic = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353750), Style = StyleSimulations.None
                }
            });

            fontsetList.Add(new FontCollection() {
                setID = USER_FONT_TYPE.IPAEXMIN.ToString(),
                Name = ResourceLocator.us(1043354099),
                EpubUseOriginal = false,
                AlternativeFont = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353980), Style = StyleSimulations.None
                },
                Gaiji = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353898), Style = StyleSimulations.None
                },
                Normal = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353775), Style = StyleSimulations.None
                },
                Mincho = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353775), Style = StyleSimulations.None
                },
                Gothic = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353750), Style = StyleSimulations.None
                }
            });

            // This set uses the Gothic family for normal, Mincho and Gothic text alike.
            fontsetList.Add(new FontCollection() {
                setID = USER_FONT_TYPE.IPAEXGOTHIC.ToString(),
                Name = ResourceLocator.us(1043354054),
                EpubUseOriginal = false,
                AlternativeFont = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353980), Style = StyleSimulations.None
                },
                Gaiji = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353898), Style = StyleSimulations.None
                },
                Normal = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353750), Style = StyleSimulations.None
                },
                Mincho = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353750), Style = StyleSimulations.None
                },
                Gothic = new FontCollection.FontWithStyle() {
                    FamilyName = ResourceLocator.us(1043353750), Style = StyleSimulations.None
                }
            });
        }
        /// <summary>
        /// フォントセットリストを取得する
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FontCollection> GetFontsetList() {
            // InitializeFontCollections makes the same empty check itself. The instance's own list
            // is returned, not a copy.
            if (fontsetList.Count == 0) {
                InitializeFontCollections();
            }
            return fontsetList;
        }
        #endregion リスト取得アクセス

        #region フォント検索アクセス
        /// <summary>
        /// 既知のフォントファミリか判定する
        /// </summary>
        /// <param name="fontfamily"></param>
        /// <param name="flg"></param>
        /// <returns></returns>
        public static bool TryGetKnownFamily(string fontfamily, out bool flg) {
            flg = false;
            // flg is false after every call, because every stored value is false; the return value
            // tells whether the name is a key. Lookups use the default case-sensitive string
            // comparer, and a null name throws ArgumentNullException.
            return FontfamilyList.TryGetValue(fontfamily, out flg);
        }
        #endregion
    }
}
