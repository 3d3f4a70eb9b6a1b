/*
 * Adapts an XMDF book to the viewer's engine, renderer and reflow interfaces, with most of the
 * work delegated to one XMDFLibrary object. The constructor hands that library the stream of the
 * reader's first entry, a reference back to the engine, and shares it with the search engine. Init
 * sets the viewer size and fonts, initializes the library context and reads the book's binding
 * into the text direction. Reflow maps viewer settings to library values, loads cached page
 * indexes through XMDFCache and pushes them with the page config. updateReflowState then refreshes
 * the page count, the table of contents and the cache, and raises ReflowCompleted. The
 * explicit-layout structs at the end fix the byte layout of points, rectangles and drawn elements.
 */
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Index;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    /// <summary>
    /// The one XMDFLibrary instance is shared with the search engine through setLibrary. The page
    /// config pushed by Reflow or GetThumbnail is therefore the library's current state for every
    /// later call.
    /// </summary>
    internal class XMDFEngine : IEngine, IRenderer, IDisposable, IReflowable
    {
        private const int DIRECTION_RIGHT = 0;
        private const int DIRECTION_LEFT = 1;
        /// <summary>
        /// Base point size for the library context and for the glyph-width tables, where it is
        /// multiplied by the font scale.
        /// </summary>
        private const float DEFAULT_FONT_SIZE = 18f;

        private XMDFCache _xmdfCache = new XMDFCache();
        private XMDFLibrary _library = new XMDFLibrary();
        private XMDFSearchEngine _searchEngine = new XMDFSearchEngine();

        protected IReader _reader;

        private AbstractPager _pager;

        /// <summary>
        /// Once true, _setupFontWidthTable returns false without rebuilding; nothing here sets it
        /// back to false.
        /// </summary>
        private bool _setupFontSize = false;
        private Dictionary<ushort, float> _fontWidth = new Dictionary<ushort, float>();
        private Dictionary<ushort, float> _fontBoldWidth = new Dictionary<ushort, float>();

        /// <summary>
        /// Filled by the library when a reflow finishes and written to the cache; it is reused
        /// across reflows.
        /// </summary>
        private List<PageIndex> _pageIndexs = new List<PageIndex>();

        // IEngine
        private BookInfoManager _bookinfoManager;
        private List<TableOfContents> _toc = new List<TableOfContents>();
        private BookmarkManager<XMDFCharacterIndex> _bookmarkManager;
        private AnnotationManager<XMDFCharacterIndex> _annotationManager;

        // IRenderer
        private double _width; // viewer(m_page) width
        private double _height; // viewer(m_page) height
        private Font.FontCollection _font;
        private double _fontScale;
        private RendererCapability _capability = new RendererCapability() { CanChangeFont = true, CanScaleFont = true, CanChangeLineSpacing = true, CanChangeMargin = true, CanChangeTextDirection = true, CanSelectText = true };
        private FlowDirection _textDirection = FlowDirection.TopToBottom;
        private SpacingLevel _lineSpacing = SpacingLevel.Normal;
        private SpacingLevel _margin = SpacingLevel.Normal;

        public XMDFEngine(IReader reader)
        {
            // The pager is given the two conversion methods below as delegates, so all of its
            // page/character conversions go through the library.
            _pager = new AbstractPager(PageIndexToCharacterIndex, CharacterIndexToPageIndex);

            // XMDF
            Load(reader);
            // Only the first entry's stream is given to the library; a reader with no entries
            // passes null.
            _library.setReader(FirstStream(reader));
            _library.setEngine(this);

            _searchEngine.setLibrary(_library);
        }

        ~XMDFEngine()
        {
            GCMonitor.NotifyFinalize(GetType());
        }

        protected void Load(IReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Returns the opened stream of the first entry, or null when Entries is empty. The stream
        /// is not disposed here; it belongs to whoever receives it.
        /// </summary>
        private static Stream FirstStream(IReader reader)
        {
            foreach (var entry in reader.Entries)
            {
                return entry.OpenStream();
            }
            return null;
        }

        /// <summary>
        /// The total page count is refreshed on every call. Only when theEnd is 1 is the table of
        /// contents rebuilt, the page indexes saved and the reflow marked complete; any other value
        /// leaves IsReflowing unchanged.
        /// </summary>
        public void updateReflowState(int theEnd, int offset)
        {
            _pager.TotalPage = (int)_library.maxPage();

            if (theEnd == 1)
            {
                // Cleared first so that repeated completions do not append duplicate entries.
                _toc.Clear();
                _library.getTableOfContents(_toc);

                // 現在の設定でキャッシュした内容のcheckはしないので、いつ起動しても保存..
                if (_library.GetPageIndexs(_pageIndexs) > 0)
                {
                    // Saved only when the library reported at least one page index, so an empty
                    // result never overwrites the cache.
                    _xmdfCache.Save(_pageIndexs, TotalCharacters);
                }
            }

            // Runs after the save, so ReflowCompleted handlers see the cache already written and
            // the new table of contents.
            if (theEnd == 1)
            {
                IsReflowing = false;
                if (ReflowCompleted != null)
                    ReflowCompleted(this, EventArgs.Empty);
            }
        }

        #region functions for C# plugin
        /// <summary>
        /// An isBold of 0 selects the normal face and any other value selects bold. The result is
        /// the glyph outline width at the given point size.
        /// </summary>
        public float queryFontWidth(int charCode, int isBold, int fontSize)
        {
            var typeface = isBold == 0 ? Font.Normal : Font.NormalBold;
            return (float)RenderContext.GetGlyphOutlineSize(typeface, (char)charCode, false, fontSize).Width;
        }

        /// <summary>
        /// Width and Height must be assigned before InitializeContextPath reads them. This also has
        /// to run before Reflow, which pushes these values to the library.
        /// </summary>
        public void Init(double width, double height, Font.FontCollection font)
        {
            Width = width;
            Height = height;
            Font = font;

            _library.InitializeContextPath(Width, Height, DEFAULT_FONT_SIZE, _reader.FilePath);

            _initializeBookParam();
        }

        #endregion

        #region IEngine
        public IBookInfoManager BookInfoManager
        {
            get
            {
                // Created lazily and only once; GetBookInfo is passed as a delegate, so the
                // metadata is read only when the manager asks for it.
                return _bookinfoManager ??
                    (_bookinfoManager = new BookInfoManager(_reader.FilePath, GetBookInfo));
            }
        }

        public IEnumerable<TableOfContents> TableOfContents
        {
            get
            {
                return _toc;
            }
        }

        public IPager Pager
        {
            get
            {
                return _pager;
            }
        }

        public IBookmarkManager BookmarkManager
        {
            get
            {
                return _bookmarkManager ??
                    (_bookmarkManager = new BookmarkManager<XMDFCharacterIndex>(_reader.FilePath));
            }
        }

        public IAnnotationManager AnnotationManager
        {
            get
            {
                return _annotationManager ??
                    (_annotationManager = new AnnotationManager<XMDFCharacterIndex>(_reader.FilePath));
            }
        }

        public ISearchEngine SearchEngine
        {
            get { return _searchEngine; }
        }

        #region Thumbnail, content
        public Stream GetThumbnail()
        {
            MemoryStream stream = new MemoryStream();
            // Pushes a fixed 320x480 page with bind 0, margin 2 and line pitch 2, the values
            // _setupConfigVal gives for vertical text with Normal margin and spacing. This
            // replaces whatever config Reflow last pushed.
            _library.setPageConfig((float)320, (float)480, (float)_fontScale, 0, 2, 2);
            if (_library.getThumbnail(stream))
            {
                return stream;
            }
            return null;
        }

        /// <summary>
        /// The strings start empty and are filled by reference. A blank author gives an empty
        /// author list and a blank publisher gives a null Publisher.
        /// </summary>
        private BookDetail GetBookInfo()
        {
            string title = "";
            string author = "";
            string publisher = "";
            _library.getBookInfo(ref title, ref author, ref publisher);

            List<Author> authors = new List<Author>();
            if (!string.IsNullOrWhiteSpace(author))
            {
                authors.Add(new Author() { Name = author });
            }
            Publisher pub = null;
            if (!string.IsNullOrWhiteSpace(publisher))
            {
                pub = new Publisher() { Name = publisher };
            }
            return new BookDetail()
            {
                Title = title,
                Authors = authors,
                Publisher = pub,
                FileInfo = new EbookFile() { FileFormat = EbookFile.FileFormatType.Xmdf, FileVersion = "1.0" }
            };
        }
        #endregion
        #endregion

        #region IRenderer
        public int TotalPage
        {
            get
            {
                return _pager.TotalPage;
            }
        }

        public int TotalCharacters
        {
            get { return _library.GetMaxCharacters(); }
        }

        public int OriginalPageWidth { get { return 0; } } // not supported
        public int OriginalPageHeight { get { return 0; } } // not supported

        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public RendererCapability Capability
        {
            get { return _capability; }
        }

        public Font.FontCollection Font
        {
            get { return _font; }
            set
            {
                _font = value;
            }
        }

        public double FontScale
        {
            get { return _fontScale; }
            set
            {
                _fontScale = value;
            }
        }

        /// <summary>
        /// Vertical text (TopToBottom) turns pages right to left; every other text direction turns
        /// them left to right.
        /// </summary>
        public FlowDirection PageDirection
        {
            get
            {
                return TextDirection != FlowDirection.TopToBottom ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            }
        }

        public FlowDirection TextDirection
        {
            get { return _textDirection; }
            set
            {
                _textDirection = value;
            }
        }
        public SpacingLevel LineSpacing
        {
            get { return _lineSpacing; }
            set
            {
                _lineSpacing = value;
            }
        }

        public SpacingLevel Margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
            }
        }

        public bool HasCoverPage { get { return true; } }

        public bool CanShowSpread { get { return true; } }

        /// <summary>
        /// The index is cast with as, so a non-fixed index would fail at the PageIndex check.
        /// Magnification, font and colour are set even for the blank page, which returns before
        /// anything is drawn.
        /// </summary>
        public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, PageElement.IPageElements pageElement)
        {
            context.SetMagnification(magnification);
            context.SetFont(Font.Normal);
            context.SetTextColor(System.Windows.Media.Colors.Black);
            FixedPageIndex ppi = index as FixedPageIndex;

            if (ppi.PageIndex < 0) return; // Code for first blank Page
            _library.RenderAtPageIndex(context, ppi.PageIndex, pageElement);
        }
        #endregion

        #region PageIndexCharacters
        /// <summary>
        /// Returns null while a reflow is running or when the index is not a FixedPageIndex. A link
        /// is returned only when both the touch test and the tap test succeed.
        /// </summary>
        public PageLink HitTest(IPageIndex index, Point pt)
        {
            if (IsReflowing) return null;
            if (!(index is FixedPageIndex))
                return null;

            // In a spread, a point on the second page is moved into single-page coordinates; with
            // Width 500, X 620 becomes 120. The shift is applied once, so it covers at most two
            // pages.
            if (pt.X > Width)
            {
                pt.X -= Width;
            }
            CGRect rect = new CGRect();
            PageLink pl = new PageLink(); // tap
            if (!_library.ToucheToPage(index.PageIndex, pt, ref rect))
            {
                return null;
            }
            if (_library.TapToPage(index.PageIndex, pt, pl))
            {
                return pl;
            }
            return null;
        }

        /// <summary>
        /// A negative page index (the leading blank page) is clamped to 0 on the passed object
        /// itself, so -1 maps to the character index of page 0.
        /// </summary>
        public ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
        {
            FixedPageIndex fix = (FixedPageIndex)src;
            if (fix.PageIndex < 0) fix.PageIndex = 0;
            return new XMDFCharacterIndex(_library.PageIndexToCharIndex(fix.PageIndex));
        }

        public IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
        {
            // Returns null until a reflow has set a positive page count.
            if (TotalPage <= 0) return null;

            XMDFCharacterIndex xmdfci = (XMDFCharacterIndex)src;

            return new FixedPageIndex(_library.CharIndexToPageIndex(xmdfci.CharIndex));
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// After the managers are disposed they are set to null, so their getters would create
        /// fresh ones if called again.
        /// </summary>
        public void Dispose()
        {
            _library.UnInitialize();
            if (_bookmarkManager != null)
            {
                _bookmarkManager.Dispose();
                _bookmarkManager = null;
            }
            if (_annotationManager != null)
            {
                _annotationManager.Dispose();
                _annotationManager = null;
            }
        }
        #endregion

        #region IReflowable
        private bool _isReflowing = false;

        public bool IsReflowing
        {
            get
            {
                return _isReflowing;
            }
            private set
            {
                _isReflowing = value;
            }
        }

        public event EventHandler ReflowStarted;
        public event EventHandler ReflowCompleted;
        public event EventHandler<PageIndexUpdatedEventArgs> PageIndexUpdated;

        /// <summary>
        /// The index parameter only positions the library when there is no cache.
        /// </summary>
        public void Reflow(ICharacterIndex index = null, TaskScheduler uiTaskScheduler = null, double? magnification = null)
        {
            int bind = 0;
            int margin = 1;
            int linePitch = 1;
            // The initial values are overwritten by _setupConfigVal in every case.
            _setupConfigVal(ref bind, ref margin, ref linePitch);

            // If the cache rejects the configuration, Reflow returns before ReflowStarted is
            // raised and IsReflowing stays as it was.
            if (!_xmdfCache.setConfig(_reader.FilePath, Width, Height, FontScale, bind, margin, linePitch)) return;
            // A null result means there are no cached indexes for this configuration, which is the
            // case handled below.
            PageIndex[] indexs = _xmdfCache.Load();

            // キャッシュしているページインデックスを設定.
            _library.setPageIndex(indexs);

            // ビューワの設定をXMDF側に通知
            _library.setPageConfig((float)Width, (float)Height, (float)FontScale, bind, margin, linePitch);

            IsReflowing = true;
            if (ReflowStarted != null)
                ReflowStarted(this, EventArgs.Empty);

            // it is long character index value without header block.
            long charIndex = 0;
            if (index != null)
                charIndex = ((XMDFCharacterIndex)index).CharIndex;

            // Without a cache, the library is asked to locate the character index and the page
            // count is set. Reflow then returns with IsReflowing still true; only
            // updateReflowState with theEnd 1 clears it.
            if (indexs == null)
            {
                _library.CharIndexToPageIndex(charIndex);
                _pager.TotalPage = (int)_library.maxPage();
                return;
            }

            // With cached indexes, completion is reported at once, which also rebuilds the table
            // of contents and saves the cache again.
            updateReflowState(1, 0);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// A binding of 0 gives vertical text (TopToBottom) and any other value gives LeftToRight.
        /// If getBinding returns false, TextDirection keeps its current value.
        /// </summary>
        private void _initializeBookParam()
        {
            int dir = -1;
            if (_library.getBinding(ref dir))
            {
                //set to viewer.
                if (dir == 0)  //右
                {
                    TextDirection = FlowDirection.TopToBottom;
                }
                else //左
                {
                    TextDirection = FlowDirection.LeftToRight;
                }
            }
        }

        /// <summary>
        /// ビューアの見開き方向、行間、余白の各設定値をXMDFライブラリ用の値に変更.
        /// </summary>
        private void _setupConfigVal(ref int bind, ref int margin, ref int linePitch)
        {
            if (_textDirection == FlowDirection.TopToBottom)
                bind = 0;
            else
                bind = 1;

            switch (_margin)
            {
                case SpacingLevel.Narrow:
                    margin = 1;
                    break;
                case SpacingLevel.Normal:
                    margin = 2;
                    break;
                case SpacingLevel.Large:
                default:
                    margin = 3;
                    break;
            }

            switch (_lineSpacing)
            {
                case SpacingLevel.Narrow:
                    linePitch = 1;
                    break;
                case SpacingLevel.Normal:
                    linePitch = 2;
                    break;
                case SpacingLevel.Large:
                default:
                    linePitch = 3;
                    break;
            }
        }

        /// <summary>
        /// Measures normal and bold widths for the listed code ranges at DEFAULT_FONT_SIZE times
        /// the scale, rounded; a scale of 1.25 gives 22.5 + 0.5, so size 23. The loop stops before
        /// 0xffff, which also keeps the ushort counter from wrapping. Each code is visited once, so
        /// the overlapping ranges cannot add a key twice.
        /// </summary>
        private bool _setupFontWidthTable()
        {
            if (_setupFontSize) return false;

            _fontWidth.Clear();
            _fontBoldWidth.Clear();

            for (ushort code = 0x0000; code < 0xffff; code++)
            {
                if ((code >= 0x20 && code <= 0x7d) || (code >= 0xa1 && code <= 0xff)
                    || (code >= 0xff00 && code <= 0xfff0)
                    || (code >= 0xff61 && code <= 0xffdc)
                    || (code >= 0xffe8 && code <= 0xffee)
                    || code == 0x203e)
                {
                    int size = (int)(DEFAULT_FONT_SIZE * _fontScale + 0.5);
                    Size gs = RenderContext.GetGlyphOutlineSize(Font.Normal, (char)code, false, size);
                    _fontWidth.Add(code, (float)gs.Width);
                    gs = RenderContext.GetGlyphOutlineSize(Font.NormalBold, (char)code, false, size);
                    _fontBoldWidth.Add(code, (float)gs.Width);
                }
            }
            _setupFontSize = true;
            return true;
        }

        /// <summary>
        /// The source is encoded with ASCII first, so only 7-bit characters reach the conversion
        /// unchanged. The converted bytes are then decoded with destEnc.
        /// </summary>
        public static string ConvertEncoding(string src, Encoding destEnc)
        {
            byte[] srcBytes = Encoding.ASCII.GetBytes(src);
            byte[] destBytes = Encoding.Convert(Encoding.ASCII, destEnc, srcBytes);

            return destEnc.GetString(destBytes);
        }
        #endregion

        #region Structure
        // if increment is negative, then backward
        private IPageIndex UpdatePageIndex(IPageIndex index, int increment)
        {
            FixedPageIndex fi = index as FixedPageIndex;
            if (fi == null)
                return index;
            return new FixedPageIndex(fi.PageIndex + increment);
        }
        #endregion

    }

    /// <summary>
    /// Two floats at offsets 0 and 4, 8 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct CGPoint
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;

        public CGPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
    /// <summary>
    /// Four floats in x, y, width, height order, 16 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct CGRect
    {
        [FieldOffset(0)]
        public float x;
        [FieldOffset(4)]
        public float y;
        [FieldOffset(8)]
        public float width;
        [FieldOffset(12)]
        public float height;

        public CGRect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Bottom edge of the rectangle; y 10 with height 30 gives 40.
        /// </summary>
        public float CGRectGetMaxY()
        {
            return y + height;
        }
    }

    /// <summary>
    /// Each CGRect field takes 16 bytes, so rect spans offsets 4 to 19 and clipping spans 20 to 35,
    /// ahead of flowID at 36.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct Element
    {
        [FieldOffset(0)]
        public int type;
        [FieldOffset(4)]
        public CGRect rect;
        [FieldOffset(20)]
        public CGRect clipping;
        [FieldOffset(36)]
        public int flowID;
        [FieldOffset(40)]
        public int index;
        [FieldOffset(44)]
        public int unicode;
        [FieldOffset(48)]
        public int drawMode;
        [FieldOffset(52)]
        public int fgColor;
        [FieldOffset(56)]
        public int bgColor;
        [FieldOffset(60)]
        public int fontSize;
        [FieldOffset(64)]
        public int isVertical;
        [FieldOffset(68)]
        public IntPtr image;
        [FieldOffset(72)]
        public int imageIndex;

        /// <summary>
        /// The flow ID forms the upper 32 bits and the index is added below it. For example, flowID
        /// 2 and index 5 give 2 &lt;&lt; 32 + 5 = 8589934597.
        /// </summary>
        public long CharIndex()
        {
            return ((long)this.flowID << 32) + this.index;
        }
    }

}
