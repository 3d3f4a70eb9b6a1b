/*
 * Wraps one bookshelf background record and turns its stored colour strings, image paths and
 * resource names into WPF brushes for binding. The constructor may swap the record for one from
 * the background service when it has no label font colour, and each brush property builds its
 * brush lazily from that record on first read and caches it. GetBrush picks an image brush or a
 * solid colour brush by background type, falling back through GetDefaultImageBrush to a tiled
 * packaged wallpaper, and CreateImage loads each bitmap fully and freezes it. Two static URI sets,
 * keyed by lower-cased URI, are shared by all instances: one makes the next load of a URI bypass
 * the WPF image cache, the other records URIs marked as downloading. IsEqual compares two records
 * by type and by the one field that identifies the background for that type.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarbeLia.Two.Model
{
    /// <summary>
    /// 本棚の背景に関するデータの集合体
    /// </summary>
    public class BookShelfBackgroundData : GalaSoft.MvvmLight.ObservableObject
    {
        /// <summary>
        /// The wrapped record. It is null for an instance built with the parameterless constructor;
        /// the getters that check for null then return fallbacks, and the setters that check for
        /// null change nothing.
        /// </summary>
        Info.GarbeLia.Database.BookShelfBackgroundDataWrapper _src;
        /// <summary>
        /// 本棚の背景表示処理オブジェクトを作成します。
        /// </summary>
        /// <param name="src"></param>
        public BookShelfBackgroundData(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper src)
        {
            _src = src;
            // A record with no label font colour is looked up again by its background name in the
            // background service. When the lookup succeeds, the service's record replaces the one
            // passed in, so later reads and writes go to that record rather than the caller's
            // object.
            if (_src != null && string.IsNullOrWhiteSpace(_src.labelFontColor))
            {
                IBookShelfBackgroundService backgroundService = ViewModel.ViewModelLocator.GetBookShelfBackgroundService();
                Info.GarbeLia.Database.BookShelfBackgroundDataWrapper newBgData = null;
                if (backgroundService.TryGetBackground(_src.backgroundName, _src, out newBgData))
                {
                    _src = newBgData;
                }
            }
        }
        /// <summary>
        /// Leaves _src null, so BackgroundType reads NORMAL, the name and colour strings read
        /// empty, and FontColorBrush falls back to black.
        /// </summary>
        public BookShelfBackgroundData() { }

        /// <summary>
        /// Packaged image used as the tiled wallpaper when a NORMAL background has no bgImageRes,
        /// or when the image named by bgImageRes fails to load.
        /// </summary>
        private static string WALLPAPER_DEFAULT_URI => "pack://application:,,,/GarbeLia.Two;component/Resources/BookShelfBackgrounds/Common/defaultBgCover.png";

        #region 内部利用データ
        /// <summary>
        /// Cached result of GetDefaultBackgroundData, built on the first call and shared by all
        /// later callers.
        /// </summary>
        static BookShelfBackgroundData _defaultBgData;

        /// <summary>
        /// Brush caches filled by the property getters on first read. Null means "not built", so a
        /// getter that produced null tries again on its next read.
        /// </summary>
        private Brush _labelFontColorBrush;
        private Brush _lineColorBrush;
        private Brush _fontColorBrush;
        /// <summary>
        /// Backs BackgroundBrush. The next two back BgImageBrush and BGSolidColorBrush, and each of
        /// the three is derived separately from the same record.
        /// </summary>
        private Brush _wallpaperBrush;
        private ImageBrush _bgImageBrush;
        private SolidColorBrush _bgSolidColorBrush;

        /// <summary>
        /// イメージキャッシュの対象外リスト
        /// </summary>
        static readonly ConcurrentDictionary<string, bool> _ignoreImageCache = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// 現在ダウンロード中のイメージ
        /// </summary>
        static readonly ConcurrentDictionary<string, bool> _downloadingImages = new ConcurrentDictionary<string, bool>();
        #endregion



        #region プロパティ
        /// <summary>
        /// 元のデータ。
        /// </summary>
        /// <returns></returns>
        public Info.GarbeLia.Database.BookShelfBackgroundDataWrapper GetSrc() { return _src; }
        /// <summary>
        /// 本棚の背景のデフォルトデータを返す。
        /// </summary>
        /// <returns></returns>
        public static BookShelfBackgroundData GetDefaultBackgroundData()
        {
            // Built once per process. Later calls return the same instance even if the stored
            // default background changes afterwards.
            if (_defaultBgData == null)
            {
                IBookShelfBackgroundService backgroundService = ViewModel.ViewModelLocator.GetBookShelfBackgroundService();
                Info.GarbeLia.Database.BookShelfBackgroundDataWrapper newBgData = null;
                Info.GarbeLia.Database.CLI_BOOKSHELF_DISPLAY_TYPE displayType;
                // The result of the lookup is ignored; if it fails, newBgData stays null and the
                // constructor below keeps the null wrapper, so the empty defaults apply.
                backgroundService.TryGetBackground(BookshelfOptions.PrimaryKey, out newBgData, out displayType);
                // Passing the looked-up record through the constructor means a record with no
                // label font colour is looked up once more, this time by its background name.
                _defaultBgData = new BookShelfBackgroundData(newBgData);
            }
            return _defaultBgData;
        }
        /// <summary>
        /// 背景種別。
        /// </summary>
        public Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE BackgroundType
        {
            get
            {
                // Without a record the type reads as NORMAL, and the setter below silently does
                // nothing.
                if (_src != null)
                {
                    return _src.backgroundType;
                }
                return Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.NORMAL;
            }
            set
            {
                if (_src != null)
                {
                    _src.backgroundType = value;
                    this.RaisePropertyChanged(() => BackgroundType);
                }
            }
        }
        public string BackgroundName
        {
            get
            {
                // Returns empty when there is no record. The setter writes through to the record
                // only when one exists.
                if (_src != null)
                {
                    return _src.backgroundName;
                }
                return string.Empty;
            }
            set
            {
                if (_src != null)
                {
                    _src.backgroundName = value;
                    this.RaisePropertyChanged(() => BackgroundType);
                }
            }
        }
        /// <summary>
        /// タイトル表示色。
        /// </summary>
        public System.Windows.Media.Brush LabelFontColorBrush
        {
            get
            {
                // Parsed once from the record's ARGB string. An empty or whitespace string leaves
                // the brush null, so bindings get no brush rather than a default colour.
                if (_labelFontColorBrush == null &&
                    _src != null && !string.IsNullOrWhiteSpace(_src.labelFontColor))
                {
                    var color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(_src.labelFontColor);
                    _labelFontColorBrush = new System.Windows.Media.SolidColorBrush(color);
                }
                return _labelFontColorBrush;
            }
            set
            {
                // Set stores the value and returns true only when it differs from the current
                // brush.
                if (Set(() => LabelFontColorBrush, ref _labelFontColorBrush, value))
                {
                    this.RaisePropertyChanged(() => LabelFontColorBrush);
                }
            }
        }
        /// <summary>
        /// タイトルフォント色を上書きする。
        /// </summary>
        /// <param name="newColorStr">新しい色。</param>
        public void SetLabelFontColor(string newColorStr)
        {
            // Blank input is ignored. Otherwise the cached brush is replaced first and then the
            // string is written back to the record, so the brush and the stored string agree;
            // without a record only the brush changes.
            if (string.IsNullOrWhiteSpace(newColorStr)) return;
            var color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(newColorStr);
            LabelFontColorBrush = new System.Windows.Media.SolidColorBrush(color);
            if (_src != null)
            {
                _src.labelFontColor = newColorStr;
            }
        }

        /// <summary>
        /// 線色。
        /// </summary>
        public System.Windows.Media.Brush LineColorBrush
        {
            get
            {
                // Same lazy pattern as the label colour: the result stays null while the record
                // has no line colour.
                if (_lineColorBrush == null && _src != null && !string.IsNullOrWhiteSpace(_src.lineColor))
                {
                    var color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(_src.lineColor);
                    _lineColorBrush = new System.Windows.Media.SolidColorBrush(color);
                }
                return _lineColorBrush;
            }
            set
            {
                if (Set(() => LineColorBrush, ref _lineColorBrush, value))
                {
                    this.RaisePropertyChanged(() => LineColorBrush);
                }
            }
        }
        /// <summary>
        /// 線色を上書きする。
        /// </summary>
        /// <param name="newColorStr">新しい色。</param>
        public void SetLineColor(string newColorStr)
        {
            // Mirrors SetLabelFontColor for the line colour: the brush is replaced and lineColor
            // is written back when a record exists.
            if (string.IsNullOrWhiteSpace(newColorStr)) return;
            var color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(newColorStr);
            LineColorBrush = new System.Windows.Media.SolidColorBrush(color);
            if (_src != null)
            {
                _src.lineColor = newColorStr;
            }
        }

        /// <summary>
        /// フォント色。
        /// </summary>
        public System.Windows.Media.Brush FontColorBrush
        {
            get
            {
                // Built from the stored font colour, or from the label font colour when no font
                // colour is stored.
                if (_fontColorBrush == null)
                {
                    if (_src != null && !string.IsNullOrWhiteSpace(_src.fontColor))
                    {
                        System.Windows.Media.Color color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(_src.fontColor);
                        _fontColorBrush = new System.Windows.Media.SolidColorBrush(color);
                    }
                    else if (_src != null && !string.IsNullOrWhiteSpace(_src.labelFontColor))
                    {
                        System.Windows.Media.Color color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(_src.labelFontColor);
                        _fontColorBrush = new System.Windows.Media.SolidColorBrush(color);
                    }

                    // Black is the last fallback, so unlike the label and line colours this getter
                    // always returns a brush. For example, a record with neither fontColor nor
                    // labelFontColor, or no record at all, yields opaque black.
                    if (_fontColorBrush == null)
                    {
                        var color = System.Windows.Media.Color.FromRgb(0, 0, 0);
                        _fontColorBrush = new System.Windows.Media.SolidColorBrush(color);
                    }
                }
                return _fontColorBrush;
            }
            set
            {
                if (Set(() => FontColorBrush, ref _fontColorBrush, value))
                {
                    this.RaisePropertyChanged(() => FontColorBrush);
                }
            }
        }
        /// <summary>
        /// フォント色を上書きする。
        /// </summary>
        /// <param name="newColorStr">新しい色。</param>
        public void SetFontColor(string newColorStr)
        {
            // Writes fontColor only. labelFontColor, which the getter falls back to, is left
            // unchanged.
            if (string.IsNullOrWhiteSpace(newColorStr)) return;
            var color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(newColorStr);
            FontColorBrush = new System.Windows.Media.SolidColorBrush(color);
            if (_src != null)
            {
                _src.fontColor = newColorStr;
            }
        }
        /// <summary>
        /// 背景色ブラシもしくは背景画像ブラシ。
        /// </summary>
        public System.Windows.Media.Brush BackgroundBrush
        {
            // Nothing in this class clears _wallpaperBrush once it is built, and the setter
            // ignores its value, so a non-null brush is fixed for the life of the instance.
            get
            {
                // An instance built without a wrapper has no brush.
                return _wallpaperBrush ?? (_wallpaperBrush = _src != null ? GetBrush(_src) : null);
            }
            set
            {
                //Nopの模様。
            }
        }
        /// <summary>
        /// 背景画像ブラシ。
        /// </summary>
        public System.Windows.Media.ImageBrush BgImageBrush
        {
            get
            {
                // Unlike BackgroundBrush, this path prefers sampleImageRes, so for the same record
                // it can show a different picture from BackgroundBrush.
                if (_bgImageBrush == null)
                {
                    _bgImageBrush = GetImageBrush(_src);
                }
                return _bgImageBrush;
            }
        }
        /// <summary>
        /// 背景単色ブラシ、背景不透明度、背景色を持っている場合にだけ有効
        /// </summary>
        public System.Windows.Media.SolidColorBrush BGSolidColorBrush
        {
            get
            {
                if (_bgSolidColorBrush == null)
                {
                    // Holds a value only when GetBrush chooses a solid colour. That happens for
                    // PALETTE or an unlisted type, or for an image type whose image brush came
                    // back null while backgroundColor is set. An image-brush result leaves this
                    // field null, so GetBrush runs again on every read.
                    Brush tmpBrush = GetBrush(_src);
                    if (tmpBrush is SolidColorBrush)
                    {
                        _bgSolidColorBrush = tmpBrush as SolidColorBrush;
                    }
                }
                return _bgSolidColorBrush;
            }
        }
        /// <summary>
        /// Raw stored background colour string, or empty when there is no record.
        /// </summary>
        public string backgroundColor
        {
            get
            {
                if (_src != null)
                {
                    return _src.backgroundColor;
                }
                return string.Empty;
            }
        }
        #region カスタマイズ可否
        /// <summary>
        /// 現在自由に色を選んでいる状態ですか？
        /// </summary>
        public bool CanCustomize
        {
            get
            {
                // TYPE4, TYPE5 and DESIGN count as customisable; NORMAL, PALETTE and any other
                // value do not. An instance with no record reads as NORMAL, so it is not
                // customisable.
                if (this.BackgroundType == Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE4)
                {
                    return true;
                }
                else if (this.BackgroundType == Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE5)
                {
                    return true;
                }
                else if (this.BackgroundType == Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.DESIGN)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
        #endregion

        #region 登場するメソッド一覧。
        /// <summary>
        /// For NORMAL, DESIGN, TYPE4 and TYPE5, the image brush from GetDefaultImageBrush wins when
        /// there is one. Otherwise, and for PALETTE or any other type, a non-blank backgroundColor
        /// gives a solid brush.
        /// </summary>
        public static Brush GetBrush(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper src)
        {
            Brush brush = null;

            // src is dereferenced at once, so callers must pass a record.
            switch (src.backgroundType)
            {
                case Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.NORMAL:
                case Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.DESIGN:
                case Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE4:
                case Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE5:
                    brush = GetDefaultImageBrush(src);
                    if (brush != null)
                    {
                        return brush;
                    }
                    // When no image brush is produced, brush stays null. An image-type record
                    // without backgroundColor therefore yields null rather than an empty solid
                    // brush.
                    break;
                case Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.PALETTE: //単色
                default:
                    // A SolidColorBrush with WPF's default colour, kept only if backgroundColor is
                    // blank. For example, PALETTE with an empty backgroundColor returns this
                    // brush.
                    brush = new System.Windows.Media.SolidColorBrush();
                    break;
            }
            // Reached by every path that did not return early, so a set colour overrides both the
            // default solid brush and a null image result.
            if (!string.IsNullOrWhiteSpace(src.backgroundColor))
            {
                brush = new System.Windows.Media.SolidColorBrush(Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(src.backgroundColor));
            }
            return brush;
        }
        #endregion
        #region
        /// <summary>
        /// sampleImageRes is appended to the server resource URL and loaded without a local file
        /// check. A blank sampleImageRes falls back to GetDefaultImageBrush, while a non-blank one
        /// whose load fails still returns a brush with no image source.
        /// </summary>
        private static ImageBrush GetImageBrush(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper src)
        {
            if (!string.IsNullOrWhiteSpace(src.sampleImageRes))
            {
                var image = CreateImage(AppSettings.GetServerResourceURLFromDB() + src.sampleImageRes, false);
                return new ImageBrush() { ImageSource = image };
            }
            return GetDefaultImageBrush(src);
        }
        private static ImageBrush GetDefaultImageBrush(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper src)
        {
            ImageBrush imageBrush = new ImageBrush();

            // backgroundPath is loaded as a local file. CreateImage returns null when that file
            // does not exist, so a missing file takes the fallback branch below.
            if (!string.IsNullOrWhiteSpace(src.backgroundPath))
            {
                BitmapImage downloadImage = CreateImage(src.backgroundPath, true);
                imageBrush.ImageSource = downloadImage;
                if (imageBrush.ImageSource != null)
                {
                    // A loaded wallpaper is drawn once, scaled to cover the whole area and cropped
                    // where the aspect ratios differ.
                    imageBrush.TileMode = TileMode.None;
                    imageBrush.Stretch = Stretch.UniformToFill;
                    return imageBrush;
                }

                bool isTypeDesign_4_or_5 = ((src.backgroundType == Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE4) || (src.backgroundType == Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE5));
                // After a failed load, a record with its own backgroundColor, or of type TYPE4 or
                // TYPE5, gets null so the caller decides. Only other cases fall through to the
                // tiled default.
                if (!string.IsNullOrEmpty(src.backgroundColor) || isTypeDesign_4_or_5)
                {
                    return null;
                }
            }
            else
            {
                // With no backgroundPath, only NORMAL goes on to the tiled default image; any
                // other type gets null.
                if (src.backgroundType != Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.NORMAL)
                {
                    return null;
                }
            }

            BitmapImage bitmapDefaultImage = null;
            // bgImageRes is appended to the server resource URL. If it is blank or fails to load,
            // the packaged default image is used instead.
            if (!string.IsNullOrWhiteSpace(src.bgImageRes))
            {
                bitmapDefaultImage = CreateImage(AppSettings.GetServerResourceURLFromDB() + src.bgImageRes, false);
            }
            if (bitmapDefaultImage == null)
            {
                bitmapDefaultImage = new BitmapImage(new Uri(WALLPAPER_DEFAULT_URI, UriKind.Absolute));
            }
            imageBrush.ImageSource = bitmapDefaultImage;
            imageBrush.TileMode = TileMode.Tile;
            imageBrush.Stretch = Stretch.None;
            imageBrush.ViewportUnits = BrushMappingMode.Absolute;
            // Absolute viewport units sized to the image make each tile one copy of the image at
            // its natural size, repeated from the top-left. For example, a 200x100 image tiles in
            // 200x100 cells.
            imageBrush.Viewport = new System.Windows.Rect(0, 0, imageBrush.ImageSource.Width, imageBrush.ImageSource.Height);
            return imageBrush;
        }
        #endregion

        #region
        /// <summary>
        /// Returns null for a blank source, for a local path that is missing when checkFileExist is
        /// true, and for any exception during loading. OnLoad caches the whole image in memory
        /// during EndInit, and Freeze makes the bitmap read-only so it can be shared across
        /// threads.
        /// </summary>
        private static BitmapImage CreateImage(string src, bool checkFileExist = true)
        {
            if (string.IsNullOrWhiteSpace(src)) return null;
            if (checkFileExist && !System.IO.File.Exists(src))
            {
                return null;
            }
            try
            {
                BitmapImage downloadImage = new BitmapImage();
                downloadImage.BeginInit();
                // A relative or malformed src makes the Uri constructor throw, and the catch turns
                // that into null.
                downloadImage.UriSource = new Uri(src);
                downloadImage.CacheOption = BitmapCacheOption.OnLoad;
                // A URI registered by SetIgnoreImageCache bypasses WPF's image cache for this one
                // load and is then removed, so later loads of the same URI may use the cache
                // again. Keys are lower-cased on both sides, so the match ignores case.
                if (_ignoreImageCache.ContainsKey(src.ToLower()))
                {
                    downloadImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    bool isRemoved;
                    _ignoreImageCache.TryRemove(src.ToLower(), out isRemoved);
                }
                downloadImage.EndInit();
                if (downloadImage.CanFreeze)
                {
                    downloadImage.Freeze();
                }
                return downloadImage;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region イメージキャッシュ対象外の登録
        /// <summary>
        /// Marks a URI so that the next CreateImage call for it skips the image cache. Registering
        /// it twice before that load still gives only one bypass.
        /// </summary>
        public static void SetIgnoreImageCache(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return;
            if (string.IsNullOrWhiteSpace(uri)) return;
            _ignoreImageCache[uri.ToLower()] = true;
        }
        #endregion
        #region

        /// <summary>
        /// Tracks URIs marked as downloading, matched case-insensitively through lower-casing.
        /// Blank URIs are never stored and always read as not downloading; CreateImage does not
        /// consult this set.
        /// </summary>
        public static bool ContainsDownloadingImage(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return false;
            if (string.IsNullOrWhiteSpace(uri)) return false;
            return _downloadingImages.ContainsKey(uri.ToLower());
        }
        public static void SetDownloadingImage(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return;
            if (string.IsNullOrWhiteSpace(uri)) return;
            _downloadingImages[uri.ToLower()] = true;
        }
        /// <summary>
        /// Removing a URI that is not present does nothing.
        /// </summary>
        public static void RemoveDownloadingImage(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return;
            if (string.IsNullOrWhiteSpace(uri)) return;
            bool isRemoved;
            _downloadingImages.TryRemove(uri.ToLower(), out isRemoved);
        }
        #endregion
        #region 比較
        /// <summary>
        /// 背景情報が同じかどうかを比較します。
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public static bool IsEqual(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper src, Info.GarbeLia.Database.BookShelfBackgroundDataWrapper dest)
        {
            // Two null records are equal; a single null is not.
            if (src == null && dest == null) return true;
            if (src == null) return false;
            if (dest == null) return false;

            //backgroundTypeのCLI_BOOKSHELF_BACKGROUND_TYPEに登録してあるenum値がかわっていないかチェックする。
            if (src.backgroundType != dest.backgroundType) return false;

            //backgroundTypeに合わせた背景情報チェック。
            if (Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.PALETTE == src.backgroundType)
            {
                // For PALETTE only backgroundColor is compared. Strings that differ still count as
                // equal when both are null or empty, for example null against "". Colours that
                // differ only in letter case or format count as different.
                if (src.backgroundColor != dest.backgroundColor)
                {
                    if (string.IsNullOrEmpty(src.backgroundColor) && string.IsNullOrEmpty(dest.backgroundColor))
                    {
                        return true;
                    }
                    return false;
                }
            }
            else if (Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE4 == src.backgroundType || Info.GarbeLia.Database.CLI_BOOKSHELF_BACKGROUND_TYPE.TYPE5 == src.backgroundType)
            {
                // TYPE4 and TYPE5 compare backgroundUrl the same way, ignoring backgroundPath and
                // the colours.
                if (src.backgroundUrl != dest.backgroundUrl)
                {
                    if (string.IsNullOrEmpty(src.backgroundUrl) && string.IsNullOrEmpty(dest.backgroundUrl))
                    {
                        return true;
                    }
                    return false;
                }
            }
            else//NORMAL, DESIGN。
            {
                // Every other type, including any unlisted value, compares backgroundPath only.
                if (src.backgroundPath != dest.backgroundPath)
                {
                    if (string.IsNullOrEmpty(src.backgroundPath) && string.IsNullOrEmpty(dest.backgroundPath))
                    {
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// dest must not be null, since its _src is read directly. Two instances without records
        /// compare equal.
        /// </summary>
        public bool IsEqual(BookShelfBackgroundData dest)
        {
            return IsEqual(this._src, dest._src);
        }
        public bool IsEqual(Info.GarbeLia.Database.BookShelfBackgroundDataWrapper dest)
        {
            return IsEqual(_src, dest);
        }
        #endregion
    }
}
