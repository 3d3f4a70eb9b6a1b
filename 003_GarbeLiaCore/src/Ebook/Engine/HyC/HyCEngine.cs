/*
 * Opens an HBC comic e-book through an IReader and serves it as fixed-layout page images. Load
 * parses the content once, then numbers every page entry: a spread page takes two page numbers but
 * one image. It also builds the table of contents and records the largest single-page size. The
 * page/image conversion and lookup methods walk the same episode and page sequence to map between
 * 1-based page numbers, 0-based page indexes and 0-based image indexes. The rendering and layout
 * members then fetch images, split spreads into halves and place anchors. Bookmark and book-info
 * managers are created lazily from the reader's file path.
 */
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.HyC.HBC;
using GarbeLia.Core.Ebook.Engine.Index;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Ebook.Source.HBC;
using GarbeLia.Core.Viewer.Properties;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarbeLia.Core.Ebook.Engine.HyC
{
    /// <summary>
    /// HyCビューアの基本的な機能の実装を提供します。
    /// </summary>
    internal class HyCEngine : IEngine,
        IRenderer,
        IDisposable,
        ITraceZoomable,
        IComicLayout,
        IFixedLayout,
        IArrangedLayout
    {
        #region Fields
        /// <summary>
        /// Kept after Load so the lazily created managers can use its FilePath.
        /// </summary>
        protected IReader _reader;
        /// <summary>
        /// Parsed book content; Load throws rather than leaving it null, so members that read it
        /// without a check rely on construction having succeeded.
        /// </summary>
        protected Content _content;
        /// <summary>
        /// One per page entry in the content, so a spread counts once here but twice in the page
        /// total.
        /// </summary>
        protected int _totalImage;
        private BookInfoManager _bookinfoManager;
        private BookmarkManager<FixedPageCharacterIndex> _bookmarkManager;

        /// <summary>
        /// Written only through the TotalPage property, which also pushes the value into the pager.
        /// </summary>
        private int _totalPage;
        private IEnumerable<TableOfContents> _toc = new List<TableOfContents>();
        #endregion

        #region HyCEngine
        /// <summary>
        /// <see cref="HyCEngine"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="reader"><see cref="IReader"/>、リーダー。</param>
        public HyCEngine(IReader reader)
        {

            // Load runs after the field initializers, so the pager already exists when TotalPage
            // is assigned inside it.
            Load(reader);
        }

        /// <summary>
        /// <see cref="HyCEngine"/>クラスのファイナライザ実装を提供します。
        /// </summary>
        ~HyCEngine()
        {
            GCMonitor.NotifyFinalize(this.GetType());
        }

        /// <summary>
        /// 指定された<see cref="IReader"/>を読み込みます。
        /// </summary>
        /// <param name="reader"><see cref="IReader"/>。</param>
        protected void Load(IReader reader)
        {
            // Counters are reset before parsing; TotalPage goes through its setter so the pager's
            // total is reset too.
            this._reader = reader;
            TotalPage = 0;
            _totalImage = 0;
            var list = new List<TableOfContents>();
            var source = new HBCSource();
            try
            {
                // An unknown format version is reported as an unsupported-version format error,
                // and a null result as an invalid-format error, so callers see only
                // InvalidFormatException.
                _content = source.Load(reader);
            }
            catch (UnknownVersionException)
            {
                throw new InvalidFormatException(Resources.ErrorUnsupportedEbookVersion);
            }
            if (_content == null)
                throw new InvalidFormatException(Resources.ErrorInvalidEbookFormat);

            int maxWidth = 0;
            int maxHeight = 0;

            foreach (var episode in _content.episodes)
            {

                // TotalPage still holds the count before this episode, so it is both the 0-based
                // index of the episode's first page and, plus one, its 1-based page number string;
                // after 4 earlier pages the entry shows "5" and points at index 4.
                list.Add(new TableOfContents()
                {
                    Title = episode.title,
                    PageNum = (TotalPage + 1).ToString(),
                    Index = new FixedPageCharacterIndex(TotalPage)
                });

                foreach (var page in episode.pages)
                {
                    // A spread occupies two page numbers. For pages single, spread, single the
                    // total goes 1, 3, 4 while the image count ends at 3.
                    if (page.pageSpread == PageSpread.Spread)
                    {
                        TotalPage += 2;
                    }
                    else
                    {
                        TotalPage += 1;
                    }
                    _totalImage++;

                    // A spread is shown as two halves, so only half its width competes for the
                    // widest page; a 2000-wide spread counts as 1000.
                    if (page.pageSpread == PageSpread.Spread)
                    {
                        if (maxWidth < page.width / 2)
                        {
                            maxWidth = page.width / 2;
                        }
                    }
                    else
                    {
                        if (maxWidth < page.width)
                        {
                            maxWidth = page.width;
                        }
                    }
                    if (maxHeight < page.height)
                    {
                        maxHeight = page.height;
                    }
                }
            }

            TableOfContents = list;
            OriginalPageWidth = maxWidth;
            OriginalPageHeight = maxHeight;
        }

        #endregion

        #region Methods

        /// <summary>
        /// サムネイル画像を取得します。
        /// </summary>
        /// <value>サムネイル画像。</value>
        public virtual ImageSource Thumbnail
        {
            // Each read loads the first image anew through GetImage, with no decode size limit.
            get { return GetImage(0); }
        }

        /// <summary>
        /// 指定されたサムネイル画像をファイルに出力します。
        /// </summary>
        /// <param name="dest">出力先ファイル名。</param>
        /// <returns>成功した場合は<code>true</code>、それ以外は<code>false</code>。</returns>
        public virtual bool CopyThumbnail(string dest)
        {
            // Renders the image at 96 dpi, so the bitmap's pixel size equals the image's
            // device-independent width and height, and the file is written as JPEG, replacing any
            // existing file. Returns false without touching the file when the book has no first
            // image.
            if (Thumbnail != null)
            {
                var bmp = new RenderTargetBitmap(
                    (int)Thumbnail.Width,
                    (int)Thumbnail.Height,
                    96, 96,
                    PixelFormats.Pbgra32);
                var dv = new DrawingVisual();
                var ctx = dv.RenderOpen();
                ctx.DrawImage(Thumbnail, new Rect(0, 0, Thumbnail.Width, Thumbnail.Height));
                ctx.Close();
                bmp.Render(dv);
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                using (var fs = System.IO.File.Open(dest, FileMode.Create))
                {
                    encoder.Save(fs);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定されたページ番号のページ画像を取得します。
        /// </summary>
        /// <param name="pageIndex">ページ番号。</param>
        /// <param name="decodePixelWidth">画像読み込み時の基準の幅。</param>
        /// <param name="decodePixelHeight">画像読み込み時の基準の高さ。</param>
        /// <returns>指定されたページ番号のページ画像。</returns>
        public ImageSource GetPageImage(int pageIndex, int decodePixelWidth, int decodePixelHeight)
        {
            // Get Page
            bool isSpreadSecond = false;
            // pageIndex is a 1-based page number here; GetPage also reports whether it lands on
            // the second number of a spread.
            var page = GetPage(pageIndex, out isSpreadSecond);
            if (page == null) return null;

            // Load
            var imgSource = GetIHBCImage();
            if (imgSource == null) return null;
            // A fresh builder is filled for each call; -1 for both sizes is what the other
            // overloads pass when no decode size is wanted.
            HBCImageLoader.LoadFromFile(page.file, imgSource, decodePixelWidth, decodePixelHeight);

            // BITMAP
            if (page.pageSpread != PageSpread.Spread)
            {
                return imgSource.GetImageSource();
            }
            // With left binding the first number of a spread is its left half and the second its
            // right half; with any other binding the halves swap, so the first number shows the
            // right half.
            if (_content.bindingDirection == BindingDirection.Left)
            {
                if (isSpreadSecond)
                {
                    return imgSource.GetRightHalfImageSource();
                }
                else
                {
                    return imgSource.GetLeftHalfImageSource();
                }
            }
            else
            {
                if (isSpreadSecond)
                {
                    return imgSource.GetLeftHalfImageSource();
                }
                else
                {
                    return imgSource.GetRightHalfImageSource();
                }
            }
        }

        /// <summary>
        /// 指定された画像番号の画像を取得します。
        /// </summary>
        /// <param name="imageIndex">画像番号。</param>
        /// <returns>指定された画像番号の画像。</returns>
        public ImageSource GetImage(int imageIndex)
        {
            // Passes -1 for both decode sizes, so the image is loaded without a requested decode
            // size.
            return GetImage(imageIndex, -1, -1);
        }

        /// <summary>
        /// 指定された画像番号の画像を取得します。
        /// </summary>
        /// <param name="imageIndex">画像番号。</param>
        /// <param name="decodePixelWidth">画像読み込み時の基準の幅。</param>
        /// <param name="decodePixelHeight">画像読み込み時の基準の高さ。</param>
        /// <returns>指定された画像番号の画像。</returns>
        public ImageSource GetImage(int imageIndex, int decodePixelWidth, int decodePixelHeight)
        {
            // Get Page
            var page = GetPageFromImageIndex(imageIndex);
            if (page == null) return null;

            // Load
            var imgSource = GetIHBCImage();
            if (imgSource == null) return null;
            HBCImageLoader.LoadFromFile(page.file, imgSource, decodePixelWidth, decodePixelHeight);
            // Returns the whole image, so a spread comes back unsplit.
            return imgSource.GetImageSource();
        }

        /// <summary>
        /// 指定された画像番号の画像ストリームを取得します。
        /// </summary>
        /// <param name="imageIndex">画像番号。</param>
        /// <returns>画像ストリーム。</returns>
        public Stream GetImageStream(int imageIndex)
        {
            // Get Page
            var page = GetPageFromImageIndex(imageIndex);
            if (page == null) return null;

            // Load
            var imgSource = GetIHBCImage();
            if (imgSource == null) return null;
            Stream stream;
            // The loader may hand back the stored image data directly as a stream; when it does
            // not, the decoded bitmap is re-encoded below.
            HBCImageLoader.LoadFromFile(page.file, imgSource, out stream);
            if (stream == null)
            {
                var source = imgSource.GetImageSource() as BitmapSource;
                if (source != null)
                {
                    // Re-encodes with the shared thumbnail encoder into memory and rewinds it so
                    // the caller reads from the start. If the decoded source is not a BitmapSource
                    // the method returns null.
                    var encoder = CommonEngineSetting.CreateThumbnailEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    stream = new MemoryStream();
                    encoder.Save(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                }
            }
            return stream;
        }

        /// <summary>
        /// <see cref="IHBCImage"/>インスタンスを取得します。
        /// </summary>
        /// <returns><see cref="IHBCImage"/>インスタンス。</returns>
        protected virtual HBCImageSourceBuilder GetIHBCImage()
        {
            // Virtual factory so a derived engine can supply another builder; a new one is made
            // per call, so no image state is shared between calls.
            return new HBCImageSourceBuilder();
        }

        /// <summary>
        /// 総画像数を取得します。
        /// </summary>
        /// <returns>総画像数。</returns>
        public int GetTotalImage()
        {
            return _totalImage;
        }

        /// <summary>
        /// ページ番号から画像番号に変換します。
        /// </summary>
        /// <param name="pageIndex">ページ番号。</param>
        /// <returns>画像番号。</returns>
        public int PageIndexToImageIndex(int pageIndex)
        {

            // Takes a 1-based page number. Zero, negatives and a missing content map to image 0.
            if (_content == null) return 0;
            if (pageIndex <= 0) return 0;
            pageIndex--;

            int imageIndex = 0;
            int beforeImageIndex = imageIndex;
            int pIndex = 0;
            foreach (var episode in _content.episodes)
            {
                foreach (var page in episode.pages)
                {
                    // A spread matches both its own position and the next one. For pages single,
                    // spread, single, page 3 becomes 2 after the decrement, and the walk returns
                    // image 1 at the spread because 2 equals its position 1 plus one.
                    if (pageIndex == pIndex) return imageIndex;
                    if (page.pageSpread == PageSpread.Spread && pageIndex == pIndex + 1) return imageIndex;
                    beforeImageIndex = imageIndex;
                    if (page.pageSpread == PageSpread.Spread)
                    {
                        pIndex += 2;
                    }
                    else
                    {
                        pIndex += 1;
                    }
                    imageIndex += 1;
                }
            }
            // Past the last page the walk ends and this holds the index of the last image, so
            // numbers beyond the end map to the last image rather than failing.
            return beforeImageIndex;
        }

        /// <summary>
        /// 画像番号からページ番号に変換します。
        /// </summary>
        /// <param name="imageIndex">画像番号。</param>
        /// <returns>ページ番号。</returns>
        public int ImageIndexToPageIndex(int imageIndex)
        {
            // Inverse of PageIndexToImageIndex: gives the 1-based number of the image's first
            // page. For single, spread, single, image 1 returns page 2 and image 2 returns page 4.
            if (_content == null) return 0;
            if (imageIndex < 0) return 0;

            int pageIndex = 1;
            int beforePageIndex = pageIndex;
            int IIndex = 0;
            foreach (var episode in _content.episodes)
            {
                foreach (var page in episode.pages)
                {
                    if (imageIndex == IIndex) return pageIndex;
                    beforePageIndex = pageIndex;
                    IIndex += 1;
                    if (page.pageSpread == PageSpread.Spread)
                    {
                        pageIndex += 2;
                    }
                    else
                    {
                        pageIndex += 1;
                    }
                }
            }
            // An image index past the end returns the first page number of the last image.
            return beforePageIndex;
        }

        /// <summary>
        /// 指定された番号にあたる<see cref="Page"/>オブジェクトを取得します。
        /// </summary>
        /// <param name="pageIndex">ページ番号。</param>
        /// <param name="isSpreadSecond">見開きの２ページ目に該当するかを格納します。</param>
        /// <returns><see cref="Page"/>オブジェクト。</returns>
        private Page GetPage(int pageIndex, out bool isSpreadSecond)
        {
            isSpreadSecond = false;
            // Same walk as PageIndexToImageIndex but returns the page entry itself. Null for a
            // missing content, a number below 1, or one past the last page.
            if (_content == null) return null;
            if (pageIndex <= 0) return null;
            pageIndex--;

            int p = 0;
            foreach (var episode in _content.episodes)
            {
                foreach (var page in episode.pages)
                {
                    if (pageIndex == p) return page;
                    // The second number of a spread returns the same page entry with
                    // isSpreadSecond set, which GetPageImage and GetLayout use to choose the half.
                    if (page.pageSpread == PageSpread.Spread && pageIndex == p + 1)
                    {
                        isSpreadSecond = true;
                        return page;
                    }
                    if (page.pageSpread == PageSpread.Spread)
                    {
                        p += 2;
                    }
                    else
                    {
                        p += 1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 指定された画像番号にあたる<see cref="Page"/>オブジェクトを取得します。
        /// </summary>
        /// <param name="imageIndex">画像番号。</param>
        /// <returns><see cref="Page"/>オブジェクト。</returns>
        private Page GetPageFromImageIndex(int imageIndex)
        {
            // Image indexes count page entries across all episodes in order, 0-based, ignoring
            // spreads; null when out of range.
            if (_content == null) return null;
            if (imageIndex < 0) return null;

            int i = 0;
            foreach (var episode in _content.episodes)
            {
                foreach (var page in episode.pages)
                {
                    if (imageIndex == i) return page;
                    i += 1;
                }
            }
            return null;
        }

        #endregion

        #region IEngine

        /// <summary>
        /// Stores the viewport size that Render scales page images to, and the font, which this
        /// engine does not use for drawing.
        /// </summary>
        public void Init(double width, double height, FontCollection font)
        {
            Width = width;
            Height = height;
            this.Font = font;
        }

        public IBookInfoManager BookInfoManager
        {
            get
            {
                // Created on first access and then reused; GetBookInfo is passed as a callback
                // rather than called here.
                return _bookinfoManager ??
                    (_bookinfoManager = new BookInfoManager(_reader.FilePath, GetBookInfo));
            }
        }
        private Ebook.Book.BookDetail GetBookInfo()
        {
            // Falls back to an empty Content so the fields read below take their defaults instead
            // of throwing.
            var hbopc = this._content ?? new Content();

            string title = hbopc.title;
            string titleKana = hbopc.title_yomi;

            var authors = new List<Ebook.Book.Author>();
            // An author or publisher is added only when its name has visible text; otherwise the
            // list stays empty and the publisher stays null.
            if(!string.IsNullOrWhiteSpace(hbopc.author))
                authors.Add(new Ebook.Book.Author()
                { Name = hbopc.author, Kana = hbopc.author_yomi });

            Ebook.Book.Publisher publisher = null;
            if (!string.IsNullOrWhiteSpace(hbopc.publisher))
                publisher = new Ebook.Book.Publisher() { Name = hbopc.publisher, Kana = hbopc.publisher_yomi };

            var bookinfo = new Ebook.Book.BookDetail()
            {
                Title = title,
                TitleKana = titleKana,
                Authors = authors,
                Publisher = publisher,
                FileInfo = new Ebook.Book.EbookFile()
                {
                    FileFormat = Ebook.Book.EbookFile.FileFormatType.HyC,
                    FileVersion = "1.0",
                },
            };
            return bookinfo;
        }

        public IEnumerable<TableOfContents> TableOfContents
        {
            get { return _toc; }
            set { _toc = value; }
        }

        public IPager Pager
        {
            get { return PagerImpl; }
        }

        /// <summary>
        /// Conversions for the pager: an integer becomes a FixedPageIndex, a page index becomes a
        /// FixedPageCharacterIndex with the same number (null stays null), and back again. Any
        /// character index that is not a FixedPageCharacterIndex yields null.
        /// </summary>
        AbstractPager _pager = new AbstractPager(
            index => new FixedPageIndex(index),
            src => src == null ? null : new FixedPageCharacterIndex(src.PageIndex),
            src =>
            {
                var derived = src as FixedPageCharacterIndex;
                return derived == null ? null : new FixedPageIndex(derived.PageIndex);
            });
        protected AbstractPager PagerImpl
        {
            get { return _pager; }
        }

        public IBookmarkManager BookmarkManager
        {
            get
            {
                // Created lazily for the reader's file and released in Dispose; after Dispose a
                // later read makes a new one.
                return _bookmarkManager ??
                    (_bookmarkManager = new BookmarkManager<FixedPageCharacterIndex>(_reader.FilePath));
            }
        }

        public IAnnotationManager AnnotationManager
        {
            // Returns null, as does SearchEngine.
            get { return null; }
        }

        public ISearchEngine SearchEngine
        {
            get { return null; }
        }

        public Stream GetThumbnail()
        {
            // Returns the first image as a stream, either its stored data or re-encoded with the
            // thumbnail encoder.
            return GetImageStream(0);
        }

        public int TotalPage
        {
            get { return _totalPage; }
            // Keeps the pager's total in step; every change goes through here, including the
            // running count in Load.
            set
            {
                _totalPage = value;
                PagerImpl.TotalPage = _totalPage;
            }
        }

        public int TotalCharacters
        {
            get { return 0; }
        }

        public int OriginalPageWidth { get; set; }

        public int OriginalPageHeight { get; set; }

        public FlowDirection PageDirection
        {
            get
            {
                // Needs _content, which Load guarantees. Right binding and any value other than
                // Left read right to left.
                switch (_content.bindingDirection)
                {
                    default:
                    case BindingDirection.Right:
                        return FlowDirection.RightToLeft;
                    case BindingDirection.Left:
                        return FlowDirection.LeftToRight;
                }
            }
        }

        #endregion
        #region IRenderer
        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// The book is fixed images, so no text setting can be changed or selected; HideNombre is
        /// set.
        /// </summary>
        private RendererCapability _capability = new RendererCapability()
        {
            CanChangeFont = false,
            CanScaleFont = false,
            CanChangeLineSpacing = false,
            CanChangeMargin = false,
            CanChangeTextDirection = false,
            HideNombre = true,
            CanSelectText = false
        };

        public RendererCapability Capability
        {
            get { return _capability; }
        }

        public Font.FontCollection Font
        {
            get;
            set;
        }

        public double FontScale
        {
            get;
            set;
        }

        public FlowDirection TextDirection
        {
            get
            {
                // Follows the binding: left binding gives LeftToRight and anything else
                // TopToBottom. The setter ignores the value.
                return PageDirection == FlowDirection.LeftToRight ?
                         FlowDirection.LeftToRight :
                         FlowDirection.TopToBottom;
            }
            set { }
        }

        public SpacingLevel LineSpacing
        {
            get
            {
                // Always Normal, and the setter ignores assignments; Margin below works the same
                // way.
                return SpacingLevel.Normal;
            }
            set { }
        }

        public SpacingLevel Margin
        {
            get
            {
                return SpacingLevel.Normal;
            }
            set { }
        }

        public void Render(RenderContext context, IPageIndex index,
            double magnification, RenderingPageHint hint,
            IPageElements pageElement)
        {
            //ページ番号からページを取得
            var pageWidth = Width * magnification;
            var pageHeight = Height * magnification;
            // The index is cast to FixedPageIndex, so any other IPageIndex type throws
            // InvalidCastException. Its 0-based number is made 1-based, and spreads come back as
            // the half for that number.
            ImageSource img = GetPageImage(((FixedPageIndex)index).PageIndex + 1, -1, -1);
            //倍率を算出
            var wscale = -1d;
            var hscale = -1d;
            if (img.Width > 0)
                wscale = pageWidth / img.Width; //ページ幅に対する画像倍率
            if (img.Height > 0)
                hscale = pageHeight / img.Height; //ページ高に対する画像倍率
            //大きくなりすぎないように画像倍率を設定
            var outputRect = new Rect();
            // Takes the smaller of the two scales so the image fits both ways while keeping its
            // aspect ratio. With an 800x600 area and a 1000x1000 image, wscale is 0.8 and hscale
            // 0.6, so the image is drawn at 600x600.
            if (wscale < hscale)
            {
                outputRect.Width = pageWidth;
                outputRect.Height = img.Height * wscale;
            }
            else
            {
                outputRect.Width = img.Width * hscale;
                outputRect.Height = pageHeight;
            }
            // A left page of a spread is pushed against the right edge, and a right page against
            // the left edge, so the two halves meet at the spine. A single page is centred
            // horizontally.
            if (hint == RenderingPageHint.LeftPage)
            {
                outputRect.X = Math.Max(pageWidth - outputRect.Width, 0);
            }
            else if (hint == RenderingPageHint.RightPage)
            {
                outputRect.X = 0;
            }
            else
            {
                outputRect.X = Math.Max((pageWidth - outputRect.Width) / 2, 0);
            }
            // Vertical placement is always centred; in the example above Y is 0 and X is 100 for a
            // single page, or 200 for a left page.
            outputRect.Y = Math.Max((pageHeight - outputRect.Height) / 2, 0);
            //ページ画像をROに書き込む
            context.DrawImage(img, outputRect);
        }

        public PageLink HitTest(IPageIndex index, Point pt)
        {
            // Returns null for every point.
            return null;
        }
        #endregion

        #region IComicLayout
        /// <summary>
        /// 指定した <see cref="IPageIndex"/> から見開きページ情報を取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/>インスタンス。</param>
        /// <returns>見開きページ情報。</returns>
        public PageLayoutPosition GetLayout(IPageIndex pageIndex)
        {
            bool isSpreadSecond;
            // The first number of a spread is always Left and the second Right, whatever the
            // binding direction; single pages are Auto.
            if (IsSpreadPage(pageIndex, out isSpreadSecond))
            {
                return isSpreadSecond ? PageLayoutPosition.Right : PageLayoutPosition.Left;
            }
            return PageLayoutPosition.Auto;
        }

        /// <summary>
        /// 指定した <see cref="IPageIndex"/> から <see cref="ImageSource"/> オブジェクトを取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/> インスタンス。</param>
        /// <param name="magnification">倍率。</param>
        /// <param name="imageSize">画像のサイズ。</param>
        /// <returns><see cref="ImageSource"/>オブジェクト。</returns>
        public ImageSource GetImage(IPageIndex pageIndex, double magnification, out Size imageSize)
        {
            imageSize = Size.Empty;
            // Converts the 0-based index to a page number, then to its image, so a spread returns
            // the whole unsplit image and its full size. The size is Size.Empty when there is no
            // image.
            var imageIndex = PageIndexToImageIndex(ToHyCPageIndex(pageIndex));
            var img = GetImage(imageIndex);
            if (img != null)
            {
                imageSize = new Size(img.Width, img.Height);
            }
            return img;
        }

        /// <summary>
        /// 指定した <see cref="IPageIndex"/> から取得し、取得方法により加工した <see cref="ImageSource"/>を取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/> インスタンス。</param>
        /// <param name="magnification">倍率。</param>
        /// <param name="hint"><see cref="ImageSource"/> の取得方法。</param>
        /// <returns><see cref="ImageSource"/> オブジェクト。</returns>
        public ImageSource GetImage(IPageIndex pageIndex, double magnification, PageImageHint hint)
        {
            // Only SpreadHalf splits a spread, which needs the index to be a FixedPageIndex; every
            // other hint returns the whole image, as the overload above does.
            if (hint == PageImageHint.SpreadHalf)
            {
                return GetPageImage(((FixedPageIndex)pageIndex).PageIndex + 1, -1, -1);
            }
            var imageIndex = PageIndexToImageIndex(ToHyCPageIndex(pageIndex));
            return GetImage(imageIndex);
        }

        /// <summary>
        /// 指定した <see cref="IPageIndex"/> の画像サイズを取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/> インスタンス。</param>
        /// <returns>指定したページの画像サイズ。</returns>
        public Size GetImageRect(IPageIndex pageIndex)
        {
            // Every page reports the same size: the widest single or half-spread page and the
            // tallest page found in Load.
            return new Size
            {
                Width = OriginalPageWidth, 
                Height = OriginalPageHeight
            };
        }
        #endregion

        #region IFixedLayout
        /// <summary>
        /// アンカーが存在するかどうかを取得します。
        /// </summary>
        /// <value>アンカーが存在する場合は<code>true</code>、それ以外は<code>false</code>。</value>
        public bool HasAnchor
        {
            get
            {
                // True when any non-null page has at least one anchor; null anchor lists count as
                // none.
                return _content.episodes.Any(delegate(Episode e)
                {
                    return e.pages.Any(delegate(Page p)
                    {
                        return p != null && p.anchors != null && p.anchors.Count > 0;
                    });
                });
            }
        }

        /// <summary>
        /// 表示領域とマスク領域が異なるアンカーが存在するかどうかを取得します。
        /// </summary>
        /// <value>該当するアンカーが存在する場合は<code>true</code>、それ以外は<code>false</code>。</value>
        public bool HasAnchorMask
        {
            get
            {
                // True when any anchor's view and mask differ under the != operator of their type.
                return _content.episodes.Any(delegate(Episode e)
                {
                    return e.pages.Any(delegate(Page p)
                    {
                        return p != null && p.anchors != null &&
                            p.anchors.Any(delegate(HBC.Anchor a)
                            {
                                return a.view != a.mask;
                            });
                    });
                });
            }
        }

        /// <summary>
        /// 指定した <see cref="IPageIndex"/> のアンカー情報を取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/> インスタンス。</param>
        /// <returns>指定したページのアンカー情報。</returns>
        public List<Anchor> GetAnchor(IPageIndex pageIndex)
        {
            // pageIndex is 0-based and converted to a 1-based number. A missing page or no anchors
            // gives an empty list, not null.
            var page_ = this.ToHyCPageIndex(pageIndex);
            bool _null;
            var page = this.GetPage(page_, out _null);
            if (page == null || page.anchors == null)
            {
                return new List<Anchor>();
            }
            HBC.Anchor prevAnchor = null;
            // The previous page number supplies the anchor that precedes this page's first one.
            // For the second half of a spread it is the same page entry, so its last anchor is
            // used. For page 1, number 0 gives null.
            var prev = this.GetPage(page_ - 1, out _null);
            if (prev != null && prev.anchors != null)
            {
                prevAnchor = prev.anchors.LastOrDefault();
            }
            // Each anchor's Speed is the time of the anchor before it, carried in prevAnchor,
            // which the delegate reassigns. ToList runs the projection once in order; if the
            // previous page's last anchor has time 2 and this page has A (time 3) then B, A gets 2
            // and B gets 3.
            return page.anchors.Select(delegate(HBC.Anchor a)
            {
                var anchor = new Anchor
                {
                    View = new Anchor.Area
                    {
                        Left = a.view.Left,
                        Top = a.view.Top,
                        Width = a.view.Width,
                        Height = a.view.Height,
                    },
                    Clip = new Anchor.Area
                    {
                        Left = a.mask.Left,
                        Top = a.mask.Top,
                        Width = a.mask.Width,
                        Height = a.mask.Height,
                    },
                    Speed = prevAnchor != null ? (int?)prevAnchor.time : null,
                    PageWidth = page.width,
                    PageHeight = page.height,
                };
                prevAnchor = a;
                return anchor;
            }).ToList();
        }
        #endregion

        #region IArrangedLayout
        /// <summary>
        /// 指定した <see cref="IPageIndex"/> が見開きページかどうかを取得します。
        /// </summary>
        /// <param name="pageIndex"><see cref="IPageIndex"/>インスタンス。</param>
        /// <param name="isSpreadSecond">見開きの２ページ目かどうかを格納します。</param>
        /// <returns>見開きページの場合は<code>true</code>、それ以外は<code>false</code>。</returns>
        public bool IsSpreadPage(IPageIndex pageIndex, out bool isSpreadSecond)
        {
            isSpreadSecond = false;
            // GetPage fills isSpreadSecond; on a missing page it stays false and the result is
            // false.
            var page = GetPage(ToHyCPageIndex(pageIndex), out isSpreadSecond);
            if (page == null)
            {
                return false;
            }
            return (page.pageSpread == PageSpread.Spread);
        }
        #endregion

        /// <summary>
        /// Used by every member that receives an IPageIndex before calling GetPage or
        /// PageIndexToImageIndex.
        /// </summary>
        private int ToHyCPageIndex(IPageIndex pageIndex)
        {
            // HyCではページ番号の開始が1。
            return pageIndex.PageIndex + 1;
        }

        public bool HasCoverPage
        {
            // Fixed: a cover page is always reported and spreads can always be shown.
            get { return true; }
        }

        public bool CanShowSpread
        {
            get { return true; }
        }

        #region IDisposable 実装
        /// <summary>
        /// Releases only the bookmark manager; clearing the field makes a second Dispose do
        /// nothing. The finalizer only reports to GCMonitor and releases nothing.
        /// </summary>
        public void Dispose()
        {
            if (_bookmarkManager != null)
            {
                _bookmarkManager.Dispose();
                _bookmarkManager = null;
            }
        }
        #endregion
    }
}
