/*
 * Adapts an EPUB library object to the reader's engine, layout and reflow interfaces: it loads a
 * book from an IReader, lays out and renders page images, and converts between page numbers and
 * character positions. Layout setters store their value, pass some of it to the library and only
 * flag that a reflow is needed; the public Reflow call then parses with the current settings, and
 * the library reports progress and completion through events that the engine relays. One lock
 * object is shared by parsing, rendering, index conversion, completion handling and disposal, and
 * rendering is skipped while IsReflowing is set. Book info, bookmarks, annotations and the table
 * of contents are created lazily on first use, and the table of contents is dropped after each
 * reflow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB;
using Dalneto.Event;
using ImageSource = System.Windows.Media.ImageSource;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using GarbeLia.Core.Ebook.Engine.Index;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Ebook.Engine.EPUB
{
    internal class EPUBEngine : IEngine, IRenderer
#region <IDispose>
        , IDisposable
#endregion
        , IPolymorphicLayout, IComicLayout, IFixedLayout, IArrangedLayout, IReflowable
    {
        protected IReader _reader;
        private EPUBLibrary _library;
        private bool _loaded = false;
        private WeakEventListenerLinger _listeners;
        private BookInfoManager _bookinfoManager;
        private IEnumerable<TableOfContents> _tableOfContents;
        /// <summary>
        /// Created with this engine's two conversion methods, so page/character mapping always goes
        /// through the library under the reflow lock.
        /// </summary>
        private BasePager _pager;
        private BookmarkManager<EPUBCharacterIndex> _bookmarkManager;
        private AnnotationManager<EPUBCharacterIndex> _annotationManager;
        private EPUBSearchEngine _searchEngine;
        // 再リフローが必要かどうか
        private bool _reflowNeeded = true;
        private double _width;
        private double _height;
        private FontCollection _font;
        private double _fontScale;

        /// <summary>
        /// Wires the pager, library and search engine together and subscribes to the library's
        /// progress and completion events through weak listeners, so those events drive TotalPage
        /// and the engine's own reflow events.
        /// </summary>
        public EPUBEngine(IReader reader)
        {
            _reader = reader;

            _pager = new AbstractPager(PageIndexToCharacterIndex, CharacterIndexToPageIndex);

            _library = new EPUBLibrary();
            _searchEngine = new EPUBSearchEngine(_library);

            _listeners = new WeakEventListenerLinger();
            _listeners.Add(_library.ReflowUpdated, OnReflowUpdated);
            _listeners.Add(_library.ReflowCompleted, OnReflowComplated);
        }

        /// <summary>
        /// Only reports finalization to the GC monitor; it releases nothing, so Dispose is still
        /// required.
        /// </summary>
        ~EPUBEngine()
        {
            Dalneto.Utils.Diagnostics.GCMonitor.NotifyFinalize(GetType());
        }

        /// <summary>
        /// Runs at most once per engine; it is reached from the Font setter, after the font streams
        /// have already been handed to the library. Setting TextDirection here also updates
        /// PageDirection and flags a reflow.
        /// </summary>
        private void Load()
        {
            if (_loaded)
                return;

            _library.Load(_reader);
            this.TextDirection = _library.TextDirection;
            Capability.CanChangeTextDirection = _library.CanChangeTextDirection;
            _loaded = true;
        }
        /// <summary>
        /// Only marks the layout as stale; the expensive work happens in the public Reflow
        /// overload, which returns at once unless this flag was set.
        /// </summary>
        private void Reflow()
        {
            _reflowNeeded = true;
        }

        /// <summary>
        /// Guards every library call that reads or changes the parsed layout, so rendering and
        /// index conversion never run in the middle of Parse, completion handling or Close.
        /// </summary>
        private object _reflowLock = new object();

        #region <IEngine>
        /*
         * 初期化
         */
        public void Init(double width, double height, FontCollection font)
        {
            Width = width;
            Height = height;
            Font = font;
        }

        public IBookInfoManager BookInfoManager
        {
            get
            {
                // Built on first access with the file path and GetBookInfo as a callback, so
                // metadata is read from the library only when the manager asks for it.
                return _bookinfoManager ?? (_bookinfoManager = new BookInfoManager(_reader.FilePath, GetBookInfo));
            }
        }

        public IEnumerable<TableOfContents> TableOfContents
        {
            get
            {
                // Cached until RaiseReflowComplated clears it, after which the next read fetches
                // the library's current table of contents.
                return _tableOfContents ?? (_tableOfContents = _library.TableOfContents);
            }
        }

        public IPager Pager
        {
            get { return _pager; }
        }

        public IBookmarkManager BookmarkManager
        {
            get
            {
                return _bookmarkManager ?? (_bookmarkManager = new BookmarkManager<EPUBCharacterIndex>(_reader.FilePath));
            }
        }

        public IAnnotationManager AnnotationManager
        {
            get
            {
                return _annotationManager ?? (_annotationManager = new AnnotationManager<EPUBCharacterIndex>(_reader.FilePath));
            }
        }

        public ISearchEngine SearchEngine
        {
            get
            {
                // Comic books get no search engine, so callers must handle a null result.
                if (_library.IsComic)
                    return null;

                return _searchEngine;
            }
        }

        public Stream GetThumbnail()
        {
            return _library.Thumbnail();
        }
        #endregion

        /// <summary>
        /// Builds metadata from the library: an author or publisher is added only when its text is
        /// not blank, so a book with no author yields an empty author list and a null publisher,
        /// and the OMF flag picks both the format type and the version string.
        /// </summary>
        private BookDetail GetBookInfo()
        {
            var info = new BookDetail();

            info.Title = _library.Title;

            var authors = new List<Author>();
            var author = _library.Author;
            if (!string.IsNullOrWhiteSpace(author))
                authors.Add(new Author { Name = author });
            info.Authors = authors;

            var publisher = _library.Publisher;
            if (!string.IsNullOrWhiteSpace(publisher))
                info.Publisher = new Publisher { Name = publisher };

            var omf = _library.IsOMF;

            info.FileInfo = new EbookFile
            {
                FileFormat = omf ? EbookFile.FileFormatType.Omf : EbookFile.FileFormatType.Epub,
                FileVersion = omf ? "1.0" : "3.0"
            };

            return info;
        }

        #region <IDispose>
        public void Dispose()
        {
            // Listeners go first so no reflow event arrives while the library is being closed.
            _listeners.Dispose();
            // Taking the reflow lock lets a render or conversion already in progress finish before
            // the library is closed and released.
            lock (_reflowLock)
            {
                _searchEngine = null;
                _library.Close();
                _library = null;
            }

            // The managers exist only if their properties were read, so each is disposed only when
            // created.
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

        #region IPolymorphicLayout の実装

        public int TotalPage
        {
            get { return _pager.TotalPage; }
            set { _pager.TotalPage = value; }
        }

        public int TotalCharacters { get { return _library.TotalCharacter; } }

        /*
         * 原寸大の幅
         */
        public int OriginalPageWidth { get { return _library.BaseSize().Width; } }

        /*
         * 原寸大の高さ
         */
        public int OriginalPageHeight { get { return _library.BaseSize().Height; } }

        /*
         * レイアウトする際の幅
         */
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                Reflow();
            }
        }

        /*
         * レイアウトする際の高さ
         */
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                Reflow();
            }
        }

        /// <summary>
        /// Fixed-layout books are parsed at their original page size rather than the view size;
        /// reflowable books use the current Width and Height.
        /// </summary>
        private double ParseWidth { get { return this.IsFixedLayout() ? OriginalPageWidth : Width; } }

        private double ParseHeight { get { return this.IsFixedLayout() ? OriginalPageHeight : Height; } }


        public RendererCapability Capability
        {
            get
            {
                // OMF is checked before comic, so a book that reports both gets the OMF
                // capabilities.
                if (_library.IsOMF)
                    return _capabilityOmf;
                else if (_library.IsComic)
                    return _capabilityComic;
                else
                    return _capabilityText;
            }
        }

        /// <summary>
        /// Normal is passed to the library as font slot 0 and Gothic as slot 2; each stream is
        /// disposed right after the library call returns.
        /// </summary>
        public FontCollection Font
        {
            get { return _font; }
            set
            {
                _font = value;

                var fontManager = FontManagerProvider.Factory.Get();
                using (var stream = fontManager.GetFontStream(_font.Normal))
                    _library.Font(stream, 0);
                using (var stream = fontManager.GetFontStream(_font.Gothic))
                    _library.Font(stream, 2);

                Load();
                Reflow();
            }
        }

        public double FontScale
        {
            get { return _fontScale; }
            set
            {
                _fontScale = value;
                Reflow();
                _library.FontScale = value;
                // Assigning the property to itself sends the current line spacing to the library
                // again after the new scale has been set, and flags another reflow.
                LineSpacing = LineSpacing;
            }
        }
        /// <summary>
        /// The three capability sets belong to this engine; Load and RaiseReflowComplated write
        /// CanChangeTextDirection into whichever set Capability returns at that time.
        /// </summary>
        private RendererCapability _capabilityText = new RendererCapability
        {
            CanChangeFont = true,
            CanScaleFont = true,
            CanChangeLineSpacing = true,
            CanChangeMargin = true,
            CanSelectText = true
        };
        private RendererCapability _capabilityComic = new RendererCapability
        {
            HideNombre = true
        };
        private RendererCapability _capabilityOmf = new RendererCapability
        {
            HideNombre = true,
            DisablePageEffect = true,
            SlideTransitionOnly = true
        };

        public FlowDirection PageDirection { get; private set; }

        private FlowDirection _textDirection = FlowDirection.TopToBottom;
        public FlowDirection TextDirection
        {
            get { return _textDirection; }
            set
            {
                _textDirection = value;
                // Vertical text (TopToBottom) turns pages right to left; any other direction turns
                // them left to right.
                PageDirection = value == FlowDirection.TopToBottom ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                Reflow();
            }
        }

        private SpacingLevel _lineSpacing = SpacingLevel.Normal;
        public SpacingLevel LineSpacing
        {
            get { return _lineSpacing; }
            set
            {
                _lineSpacing = value;
                _library.LineSpacing = value;
                Reflow();
            }
        }

        private SpacingLevel _margin = SpacingLevel.Normal;
        public SpacingLevel Margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                _library.Margin = value;
                Reflow();
            }
        }

        public bool HasCoverPage
        {
            // Always true, whatever the book, so every book is laid out as if page 0 were a cover.
            get { return true; }  // すべてカバー持ち
        }
        public bool CanShowSpread
        {
            get { return true; }
        }

        /*
         * レンダリング
         */
        public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElement)
        {
            // Only FixedPageIndex is rendered; a null index or any other index type draws nothing.
            if (index == null)
            {
                return;
            }

            var pageIndex = index as FixedPageIndex;
            if (pageIndex == null)
            {
                return;
            }

            // The target box is the layout size scaled by magnification; the image is fitted into
            // this box below.
            var width = Width * magnification;
            var height = Height * magnification;

            lock (_reflowLock)  // Parse中の描画は禁止
            {
                if (!IsReflowing)
                {
                    // Converts the context DPI to a factor relative to 96 DPI for drawing search
                    // highlights, e.g. 144 DPI gives 1.5.
                    var scale = context.Dpi.Value / 96d;

                    var image = _library.Render(index.PageIndex, pageElement, magnification, context.Dpi);
                    if (image == null)
                        return;
                    var rect = new Rect(0, 0, width, height);
                    // The test accepts an image that is between 0 and 1 unit larger than the box
                    // in both directions; e.g. box 600, image 600.7 gives |0.7 - 0.5| = 0.2 and
                    // the box takes the image's size, while image 599.9 gives 0.6 and falls
                    // through to aspect fitting.
                    if (Math.Abs(image.Width - rect.Width - 0.5) <= 0.5
                        && Math.Abs(image.Height - rect.Height - 0.5) <= 0.5) // 有効数字の関係で近くもない値になることもあるので
                    {
                        rect.Width = image.Width;
                        rect.Height = image.Height;
                    }
                    else if (rect.Height / rect.Width < image.Height / image.Width)
                    {
                        // The image is relatively taller than the box, so it fills the height and
                        // its width shrinks; e.g. box 800x600 with a 1000x1000 image gives width
                        // 600, placed at X = 200 for a right page, X = 100 for a single page and X
                        // = 0 otherwise.
                        rect.Width = rect.Height * image.Width / image.Height;
                        if (hint == RenderingPageHint.RightPage)
                            rect.X = width - rect.Width;
                        else if (hint == RenderingPageHint.SinglePage)
                            rect.X = (width - rect.Width) / 2f;
                    }
                    else
                    {
                        // The image is relatively wider, so it fills the width, its height shrinks
                        // and it is centred vertically whatever the hint.
                        rect.Height = rect.Width * image.Height / image.Width;
                        rect.Y = (height - rect.Height) / 2f;
                    }
                    context.DrawImage(image, rect);

                    // Highlights are drawn after the page image so they appear on top of it.
                    _searchEngine.DrawSearchResult(context, pageElement, magnification, scale);
                }
            }
        }

        // ページ内の絶対座標
        public PageLink HitTest(IPageIndex index, Point pt)
        {
            return _library.HitTest(index, pt);
        }

        /*
         * レイアウト
         */
        public LayoutMode Layout { get { return _library.Layout; } }
        public PageLayoutPosition GetLayout(IPageIndex index)
        {
            var pos = _library.GetLayout(index.PageIndex);

            // The library reports no cover position of its own (011's positions name none), so a
            // cover page is passed on as the library places it.

            return pos;
        }

        /*
         * 画像サイズ取得
         */
        public ImageSource GetImage(IPageIndex index, double magnification, out Size imageSize)
        {
            // Stays Size.Empty whenever null is returned, including while a reflow is running.
            imageSize = Size.Empty;
            if (index == null)
            {
                return null;
            }

            var pageIndex = index as FixedPageIndex;
            if (pageIndex == null)
            {
                return null;
            }

            lock (_reflowLock)
            {
                if (!IsReflowing)
                {
                    var image = _library.Render(index.PageIndex, null, magnification);
                    if (image != null)
                    {
                        var size = _library.PageSize(index.PageIndex);
                        // A page size with zero or negative area means the library has no size for
                        // the page, so the rendered image's own dimensions are reported instead.
                        if (size.Width * size.Height <= 0)
                        {
                            imageSize = new Size(image.Width, image.Height);
                        }
                        else
                        {
                            imageSize = new Size(size.Width, size.Height);
                        }
                    }
                    return image;
                }
            }

            return null;
        }

        public ImageSource GetImage(IPageIndex index, double magnification, PageImageHint hint)
        {
            if (index == null)
            {
                return null;
            }

            var pageIndex = index as FixedPageIndex;
            if (pageIndex == null)
            {
                return null;
            }

            lock (_reflowLock)  // Parse中の描画は禁止
            {
                if (!IsReflowing)
                {
                    return _library.Render(index.PageIndex, null, magnification);
                }
            }

            return null;
        }

        /// <summary>
        /// 1倍での画像の大きさを返します。
        /// </summary>
        public Size GetImageRect(IPageIndex pageIndex)
        {
            // The page index is ignored; every page reports the book's base size at magnification
            // 1.
            return new Size { Width = OriginalPageWidth, Height = OriginalPageHeight };
        }

        public ImageSource GetImage(IPageIndex index, double pageWidth, double pageHeight, IPageElements pageElement)
        {
            if (index == null)
            {
                return null;
            }

            var pageIndex = index as FixedPageIndex;
            if (pageIndex == null)
            {
                return null;
            }

            lock (_reflowLock)  // Parse中の描画は禁止
            {
                if (!IsReflowing)
                {
                    return _library.Render(index.PageIndex, pageElement);
                }
            }

            return null;
        }
        #endregion

        #region IReflowable の実装
        /// <summary>
        /// Set before the reflow lock is taken and cleared only in RaiseReflowComplated; while
        /// true, all rendering methods return nothing.
        /// </summary>
        public bool IsReflowing { get; private set; }

        public event EventHandler ReflowStarted;
        public event EventHandler ReflowGrowing;
        public event EventHandler ReflowCompleted;

        public event EventHandler<PageIndexUpdatedEventArgs> PageIndexUpdated;

        /*
         * リフロー
         */
        public void Reflow(ICharacterIndex index = null, TaskScheduler uiTaskScheduler = null, double? magnification = null)
        {
            // Repeated calls with no intervening setter change are no-ops; the flag is cleared
            // before parsing, so a setter that runs during the parse flags the next reflow.
            if (!_reflowNeeded)
            {
                return;
            }

            _reflowNeeded = false;

            // Raised before waiting for the lock, so listeners learn a reflow is pending even
            // while a render still holds it.
            IsReflowing = true;
            if (ReflowStarted != null)
                ReflowStarted(this, EventArgs.Empty);

            lock (_reflowLock)
            {
                // A false result ends the reflow at once through the completion path, which resets
                // IsReflowing and raises ReflowCompleted; on success completion arrives later
                // through the library's ReflowCompleted event.
                if (!_library.Parse(ParseWidth, ParseHeight, FontScale, TextDirection, magnification))
                {
                    RaiseReflowComplated();
                    return;
                }
                // Passes the requested character position, or 0 when none is given, to the
                // library; the returned page is not used here.
                _library.CharacterIndexToPageIndex(index == null ? 0 : (index as EPUBCharacterIndex).Index);
            }
        }

        /// <summary>
        /// Runs on each library progress event so TotalPage grows while the parse continues.
        /// </summary>
        private void OnReflowUpdated(object sender, EventArgs e)
        {
            TotalPage = _library.TotalPage;

            if (ReflowGrowing != null)
                ReflowGrowing(this, EventArgs.Empty);
        }

        private void OnReflowComplated(object sender, EventArgs e)
        {
            RaiseReflowComplated();
        }

        /// <summary>
        /// Shared by a failed Parse and the library's completion event; it refreshes the page count
        /// and direction capability and drops the cached table of contents under the lock, then
        /// raises ReflowCompleted after the lock is released.
        /// </summary>
        private void RaiseReflowComplated()
        {
            lock (_reflowLock)
            {
                TotalPage = _library.TotalPage;
                _tableOfContents = null;
                Capability.CanChangeTextDirection = _library.CanChangeTextDirection;
                IsReflowing = false;
            }

            if (ReflowCompleted != null)
                ReflowCompleted(this, EventArgs.Empty);
        }

        /*
         * ページ番号を文字位置に変換する
         */
        private ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
        {
            lock (_reflowLock)
            {
                var index = src.PageIndex;

                // A negative result from the library is clamped to character 0, e.g. -1 becomes 0.
                var pos = (long)Math.Max(_library.PageIndexToCharacterIndex(index), 0);
                return new EPUBCharacterIndex(pos);
            }
        }

        /*
         * 文字位置をページ番号に変換する
         */
        private IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
        {
            lock (_reflowLock)
            {
                var index = (src as EPUBCharacterIndex).Index;

                // Negative page numbers from the library are clamped to page 0, so an unmapped
                // position opens the first page.
                var page = Math.Max(_library.CharacterIndexToPageIndex(index), 0);
                return new FixedPageIndex(page);
            }
        }
        #endregion
    }
}
