using Dalneto.Event;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Ionic.Zip;
using GarbeLia.Core.Ebook.Engine.EPUB;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Reader;
using Ionic.Zlib;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using System.Drawing;

namespace GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB
{
    using Engine = GarbeLia.Core.Ebook.Engine;

    class EPUBLibrary
    {
        private nint _epubLib = IntPtr.Zero;
        public WeakEvent ReflowUpdated = new WeakEvent();
        public WeakEvent ReflowCompleted = new WeakEvent();
        private EPUBReader _reader = null;

        private int _width;
        private int _height;
        /// <summary>
        /// Both callback delegates are kept in fields so they stay reachable while the native
        /// engine holds them for reflow notifications that arrive after Parse returns.
        /// </summary>
        private ReflowUpdatedFunc _reflowUpdatedFunc;
        private ReflowCompletedFunc _reflowCompletedFunc;
        private double _lastdpiScale = 1;
        private double _lastMagnification = 1;

        private double? _lastdpiVal = null;
        private int _reflowedPage = -1;

        /// <summary>
        /// Divisor for the font scale handed to the engine: a font scale of 1.3 reaches EPUBParse
        /// as 1.0, and 2.6 as 2.0.
        /// </summary>
        private const double FontScaleBase = 1.3;

        //---------------------------------------------------------------------
        // Export / Import
        //---------------------------------------------------------------------

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBInit(out nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBClose(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBFont(nint handle, byte[] data, int length, int type);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBLineHeight(nint handle, float rate);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBMargin(nint handle, float rate);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool EPUBParse(nint handle, int width, int height, float scale, int binding, bool doublePage, Delegate reflowUpdated, Delegate reflowCompleted);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBRender(nint handle, int pageIndex, byte[] pixels, int width, int height, Delegate addPageElement);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBThumbnailSize(nint handle, out int width, out int height);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool EPUBThumbnail(nint handle, byte[] pixels, int width, int height);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBTitle(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBAuthor(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBPublisher(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool EPUBIsComic(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool EPUBIsOMF(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EPUBTotalPage(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EPUBTotalCharacter(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EPUBBinding(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool EPUBForceBinding(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EPUBPageLayout(nint handle, int pageIndex);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBToc(nint handle, int tocIndex, out int pageIndex);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern int EPUBPageIndexAtCharacterIndex(nint handle, long characterIndex);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBCharacterIndexAtPageIndexAt(nint handle, int pageIndex);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBPageSize(nint handle, int pageIndex, out int width, out int height);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBOriginalSize(nint handle, int pageIndex, out int width, out int height);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBBaseSize(nint handle, out int width, out int height);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchText(nint handle, string text, int start);
        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchTextW(nint handle, [MarshalAs(UnmanagedType.LPWStr)] string text, int start);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchNext(nint handle, string text, int start);
        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchNextW(nint handle, [MarshalAs(UnmanagedType.LPWStr)] string text, int start);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchPrev(nint handle, string text, int start);
        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern long EPUBSearchPrevW(nint handle, [MarshalAs(UnmanagedType.LPWStr)] string text, int start);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBHitTest(nint handle, ref int pageIndex, float x, float y);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBRefreshAllPageInfo(nint handle);

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint EPUBGetRendererVersion(nint handle);

        /**
         * Add page element.
         * @param unicode  unicode character value.
         * @param characterIndex  character index of book.
         * @param x  x position of the character.
         * @param y  y position of the character.
         * @param width  width of the character box.
         * @param height  height of the character box.
         * @param isVertical Set true if vertical writing mode.
         * @retval true No error.
         * @retval false An error occurred.
         */
        private delegate bool AddPageElement(int unicode, long characterIndex, float x, float y, float width, float height, bool isVertical);
        private delegate void ReflowUpdatedFunc(int maxPage);
        private delegate void ReflowCompletedFunc(int offset);

        //---------------------------------------------------------------------
        // Class for internal use
        //---------------------------------------------------------------------

        #region Class for internal use

        public double FontScale { set; get; }

        #endregion

        /**
         * Initilize EPUB library.
         */
        public EPUBLibrary()
        {
            // The handle from EPUBInit is passed to every other call on this instance, including
            // the archive reader created in Load.
            EPUBInit(out _epubLib);

            // The delegates are created once, so every Parse passes the same instances that the
            // fields keep alive.
            _reflowUpdatedFunc = new ReflowUpdatedFunc(ReflowUpdatedImpl);
            _reflowCompletedFunc = new ReflowCompletedFunc(ReflowCompletedImpl);
        }

        /**
         * Close the epub document.
         */
        public void Close()
        {
            EPUBClose(_epubLib);

            // The handle is zeroed after EPUBClose so the closed handle is not held here.
            _epubLib = IntPtr.Zero;
            // Dropping the reader also drops the archive callbacks it kept alive; the engine must
            // not read entries after this.
            _reader = null;
        }

        /**
         * Set an embedded font data. Must call before loading the epub book.
         * @param stream font stream
         * @param type Font type.
         * @see EPUBFontType
         */
        public void Font(Stream stream, int type)
        {
            // The font bytes are copied into a managed array, so the stream is not held after the
            // call.
            MemoryStream ms;
            // A MemoryStream is used directly; ToArray returns its whole contents whatever its
            // current Position.
            if (stream is MemoryStream)
                ms = (MemoryStream)stream;
            else
            {
                // Pre-sizing uses stream.Length, so a stream that cannot report its length throws
                // here.
                ms = new MemoryStream((int)stream.Length);
                // CopyTo copies from the current position to the end of the stream.
                stream.CopyTo(ms);
            }
            byte[] buffer = ms.ToArray();

            EPUBFont(_epubLib, buffer, buffer.Length, type);
        }

        /**
         * Set Line Spacing.
         */
        public Engine.SpacingLevel LineSpacing
        {
            set
            {
                // Any level other than Spacing3 or Spacing5 sends the neutral rate 1.0.
                float rate = 1f;
                switch (value)
                {
                    case Engine.SpacingLevel.Spacing3: //narrow
                        // Above a font scale of 2 the step is halved, 5% instead of 10%. The
                        // result depends on FontScale at the moment of assignment, so FontScale
                        // must be set first.
                        if (this.FontScale > 2)
                            rate = 0.95f;
                        else
                            rate = 0.9f;
                        break;
                    case Engine.SpacingLevel.Spacing5: //widen
                        if (this.FontScale > 2)
                            rate = 1.05f;
                        else
                            rate = 1.1f;
                        break;
                }

                EPUBLineHeight(_epubLib, rate);
            }
        }

        /**
         * Set Margin.
         */
        public Engine.SpacingLevel Margin
        {
            set
            {
                // Any level other than Spacing3 or Spacing5 sends the neutral margin rate 1.0.
                float rate = 1f;
                switch (value)
                {
                    case Engine.SpacingLevel.Spacing3: //narrow
                        rate = 0.8f;
                        break;
                    case Engine.SpacingLevel.Spacing5: //widen
                        rate = 1.2f;
                        break;
                }

                EPUBMargin(_epubLib, rate);
            }
        }

        /**
         * Import/Open an existing eBook.
         * @param reader Reader of the book files
         */
        public void Load(IReader reader)
        {
            // The reader registers its archive callbacks with the engine in its constructor, so
            // the book files are available to EPUBParse from here on.
            _reader = new EPUBReader(_epubLib, reader);
        }

        /**
         * Prepare eBook to add page elements.
         * @param width  viewing width
         * @param height  viewing height
         * @param fontScale  font scale setting
         * @param textDirection  text direction setting
         */
        public bool Parse(double width, double height, double fontScale, Engine.FlowDirection textDirection, double? magnification = null)
        {
            // Always use SystemParameters.DpiX for reflow
            var sysDpi = (int)(typeof(SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null, null)) / 96.0;
            
            // Without a magnification the factor is 1, so only the system DPI scales the page.
            double scale = magnification ?? 1;       // ex) 175% -> 1.75
            double fontScale1 = fontScale;

            // Comic books (Speak layout) are reflowed at the raw view size with the unscaled font
            // scale.
            if (Engine.Layout.LayoutMode.Speak == Layout)
            {
                _width = (int)Math.Ceiling(width);
                _height = (int)Math.Ceiling(height);
            }
            else
            {
                // Example: 800 x 600 at 144 DPI (sysDpi 1.5) and magnification 1.75 gives 2100 x
                // 1575 device pixels, rounded up.
                _width = (int)Math.Ceiling(width * sysDpi * scale);          // scaled by DPI
                _height = (int)Math.Ceiling(height * sysDpi * scale);
                // The font is scaled by the same factor as the page, so text keeps its size
                // relative to the view: 1.3 x 1.5 x 1.75 = 3.4125, sent as 2.625.
                fontScale1 = fontScale * sysDpi * scale;                       // Scale stretched by DPI
            }

            // Columns is sent as binding 1 and every other direction as 2, the same value that
            // PageDirection and TextDirection read back as vertical binding.
            int direction = textDirection == Engine.FlowDirection.Columns ? 1 : 2;

            // Two-page layout is always requested. _width and _height keep the device-pixel size
            // used for this reflow.
            return EPUBParse(_epubLib, _width, _height, (float)(fontScale1 / FontScaleBase), direction, true, _reflowUpdatedFunc, _reflowCompletedFunc);
        }

        /// <summary>
        /// The engine calls this while reflow is in progress; maxPage is the number of pages laid
        /// out so far.
        /// </summary>
        private void ReflowUpdatedImpl(int maxPage)
        {
            // Until reflow completes, TotalPage reports this partial count instead of asking the
            // engine.
            _reflowedPage = maxPage;
            this.ReflowUpdated.Raise(this, EventArgs.Empty);
        }

        private void ReflowCompletedImpl(int offset)
        {
            // A negative value marks reflow as finished, so TotalPage queries the engine again.
            _reflowedPage = -1;
            // Page info is refreshed before ReflowCompleted is raised, so handlers read final page
            // data.
            EPUBRefreshAllPageInfo(_epubLib);
            this.ReflowCompleted.Raise(this, EventArgs.Empty);
        }

        /**
         * Retrieve the appropriately sized rendered image of eBook.
         * @param pageIndex  page index of eBook.
         * @param pageElement  page element shall receive information of rendered page elements. 
         * @param magnification  magnification scale of rendered image. MUST be greater than 0.
         * @param dpiVal  DPI value to render the image.
         * @retval image of eBook page render in the WPF. NULL if an error occurred.
         */
        public ImageSource Render(int pageIndex, IPageElements pageElement, double magnification = 1.0, double? dpiVal = null)
        {
            int width, height;
            // The page size comes from the engine in device pixels, set by the last Parse.
            EPUBPageSize(_epubLib, pageIndex, out width, out height);
            // A page with zero area is rendered as 1 x 1, so the pixel buffer and
            // BitmapSource.Create get positive sizes.
            if ((width * height) == 0)
                width = height = 1;

            // The DPI scale is cached and also used by HitTest, which maps view points back to
            // engine coordinates.
            if (_lastdpiVal == null || _lastdpiVal != dpiVal)
            {
                // A null DPI means 96, a scale of 1.0. Example: 144 gives a scale of 1.5.
                if (dpiVal != null)
                {
                    _lastdpiVal = (double)dpiVal;
                    _lastdpiScale = (double)dpiVal / 96.0;
                }
                else
                {
                    _lastdpiVal = 96.0;
                    _lastdpiScale = 1.0;
                }
            }
            _lastMagnification = magnification;

            // The engine reports character boxes in device pixels; they are divided by the DPI
            // scale before reaching pageElement. At 144 DPI a box at x = 300 is stored at x = 200.
            var callback = new AddPageElement((unicode, characterIndex, x, y, w, h, isVertical) =>
            {
                // With no receiver, false is returned to the engine for every character.
                if (pageElement == null)
                    return false;
                // At scale 1 no transform is needed and the box is passed unchanged.
                if (_lastdpiScale == 1 && _lastMagnification == 1)
                    return pageElement.Add((char)unicode, characterIndex, new Rect(x, y, w, h), isVertical);
                var r = new Rect(x, y, w, h);
                var tr = new ScaleTransform(1.0 / _lastdpiScale, 1.0 / _lastdpiScale);
                r.Transform(tr.Value);
                return pageElement.Add((char)unicode, characterIndex, r, isVertical);
            });

            // Bgr32 uses 4 bytes per pixel, so the buffer is width x height x 4 bytes and the
            // stride is width x 4.
            byte[] pixels = new byte[width * height * 4];
            EPUBRender(_epubLib, pageIndex, pixels, width, height, callback);
            // The bitmap is tagged with the render DPI, so WPF shows it at its device-independent
            // size.
            return BitmapSource.Create(width, height, (double)_lastdpiVal, (double)_lastdpiVal, PixelFormats.Bgr32, null, pixels, width * 4);
        }

        /**
         * Create thumbnail.
         * @retval Stream Thumbnail image represent stream. NULL if an error occurred.
         */
        public Stream Thumbnail()
        {
            int width, height;
            EPUBThumbnailSize(_epubLib, out width, out height);

            // Same Bgr32 layout as Render: 4 bytes per pixel and a stride of width x 4.
            byte[] pixels = new byte[width * height * 4];
            if (EPUBThumbnail(_epubLib, pixels, width, height) == false)
                return null;

            var frame = BitmapFrame.Create(BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr32, null, pixels, width * 4));
            var encoder = Engine.CommonEngineSetting.CreateThumbnailEncoder();
            encoder.Frames.Add(frame);

            // The MemoryStream passes to the caller, who must dispose it.
            var stream = new MemoryStream();
            encoder.Save(stream);
            // The stream is rewound so the caller reads the encoded image from the start.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /**
         * Get the book title.
         * @retval string Title.
         */
        public string Title
        {
            get
            {
                // The engine returns a BSTR that the caller owns; it is copied and then freed
                // once. A zero pointer means no title.
                var ptr = EPUBTitle(_epubLib);
                if (ptr == IntPtr.Zero)
                    return null;
                
                var title = Marshal.PtrToStringBSTR(ptr);
                Marshal.FreeBSTR(ptr);
                return title;
            }
        }

        /**
         * Get the book author.
         * @retval string Author.
         */
        public string Author
        {
            get
            {
                var ptr = EPUBAuthor(_epubLib);
                if (ptr == IntPtr.Zero)
                    return null;
                
                var author = Marshal.PtrToStringBSTR(ptr);
                Marshal.FreeBSTR(ptr);
                return author;
            }
        }

        /**
         * Get the book publisher.
         * @retval string Publisher.
         */
        public string Publisher
        {
            get
            {
                var ptr = EPUBPublisher(_epubLib);
                if (ptr == IntPtr.Zero)
                    return null;

                var publisher = Marshal.PtrToStringBSTR(ptr);
                Marshal.FreeBSTR(ptr);
                return publisher;
            }
        }

        /**
         * Check for comic book.
         * @retval true comic book
         * @retval false Not comic book
         */
        public bool IsComic
        {
            get { return EPUBIsComic(_epubLib); }
        }

        public bool IsOMF
        {
            get { return EPUBIsOMF(_epubLib); }
        }

        /**
         * Get total number of page.
         * @retval Total number of page.
         */
        public int TotalPage
        {
            get
            {
                // During reflow this is the count of pages laid out so far, not the final total.
                if (_reflowedPage >= 0)
                    return _reflowedPage;
                return EPUBTotalPage(_epubLib);
            }
        }

        /**
         * Get total number of character.
         * @retval Total number of character.
         */
        public int TotalCharacter
        {
            get { return EPUBTotalCharacter(_epubLib); }
        }

        /**
         * Get table of contents.
         * @retval Item of table of contents.
         */
        public IEnumerable<TableOfContents> TableOfContents
        {
            get
            {
                // A new list is built from the engine on every get.
                List<TableOfContents> toc = new List<TableOfContents>();
                int index = 0;

                // Entries are requested by increasing index until the engine returns a zero
                // pointer, so an empty table of contents gives an empty list.
                while (true)
                {
                    int pageIndex = 0;
                    IntPtr ptr = EPUBToc(_epubLib, index, out pageIndex);
                    if (ptr == IntPtr.Zero)
                        break;

                    string item = Marshal.PtrToStringBSTR(ptr);
                    Marshal.FreeBSTR(ptr);

                    // Each entry is stored as a character index, which stays valid across reflows
                    // while page indexes do not.
                    long characterIndex = EPUBCharacterIndexAtPageIndexAt(_epubLib, pageIndex);

                    TableOfContents tableOfContents = new TableOfContents();
                    tableOfContents.Title = item;
                    tableOfContents.Index = new EPUBCharacterIndex(characterIndex);
                    // Displayed page numbers are 1-based: page index 0 shows as "1".
                    tableOfContents.PageNum = (pageIndex + 1).ToString();
                    toc.Add(tableOfContents);

                    ++index;
                }

                return toc;
            }
        }

        /**
         * Get the direction of page.
         * @retval Engine.FlowDirection.Columns Left to right and top to bottom.
         * @retval Engine.FlowDirection.Rows Top to bottom and right to left.
         */
        public Engine.FlowDirection PageDirection
        {
            get
            {
                // Binding 2 means vertical writing with pages flowing in rows; every other value
                // means horizontal columns.
                if (EPUBBinding(_epubLib) == 2)
                    return Engine.FlowDirection.Rows;
                return Engine.FlowDirection.Columns;
            }
        }

        /**
         * Get the direction of text writing.
         * @retval Engine.FlowDirection.Vertical Vertical writing.
         * @retval Engine.FlowDirection.Columns Horizontal writing.
         */
        public Engine.FlowDirection TextDirection
        {
            get
            {
                if (EPUBBinding(_epubLib) == 2)
                    return Engine.FlowDirection.Vertical;
                return Engine.FlowDirection.Columns;
            }
        }

        /**
         * Check for whether it is possible to change writing direction.
         */
        public bool CanChangeTextDirection
        {
            // When the engine forces the binding, the writing direction cannot be changed.
            get { return !EPUBForceBinding(_epubLib); }
        }

        /**
         * Get the layout setting.
         * @retval Engine.Layout.LayoutMode.Speak Speak mode.
         */
        public Engine.Layout.LayoutMode Layout
        {
            get
            {
                // Comic books use Speak layout, which also makes Parse skip DPI and magnification
                // scaling.
                if (EPUBIsComic(_epubLib))
                    return Engine.Layout.LayoutMode.Speak;
                return Engine.Layout.LayoutMode.Default;
            }
        }

        /**
         * Retrieves the layout of the page.
         * @param pageIndex  The index of eBook.
         * @retval PageLayoutPositionLeft Left position of two page.
         * @retval PageLayoutPositionRight Right position of two page.
         * @retval PageLayoutPositionCenter Center position.
         * @retval PageLayoutPositionUnknown retivial failed.
         */
        public Engine.Layout.PageLayoutPosition GetLayout(int pageIndex)
        {
            switch (EPUBPageLayout(_epubLib, pageIndex))
            {
                case 1: /* kEPUBPageLayoutLeft */
                    return Engine.Layout.PageLayoutPosition.Left;

                case 2: /* kEPUBPageLayoutRight */
                    return Engine.Layout.PageLayoutPosition.Right;

                case 3: /* kEPUBPageLayoutCenter */
                    return Engine.Layout.PageLayoutPosition.Center;

                // Original-size pages have no matching position and are reported as Unknown, like
                // any unlisted code.
                case 4: /* kEPUBPageLayoutOriginalSize */
                    return Engine.Layout.PageLayoutPosition.Unknown;

                case 5: /* kEPUBPageLayoutContinuous */
                    return Engine.Layout.PageLayoutPosition.Auto;
            }

            return Engine.Layout.PageLayoutPosition.Unknown;
        }

        /**
         * Retrieves the character index at the specified page index.
         * @param pageIndex  The page index of eBook.
         * @retval The character index.
         */
        public long PageIndexToCharacterIndex(int pageIndex)
        {
            return EPUBCharacterIndexAtPageIndexAt(_epubLib, pageIndex);
        }

        /**
         * Retrieves the page index at the specified character index.
         * @param characterIndex  The character index of eBook.
         * @retval The page index.
         */
        public int CharacterIndexToPageIndex(long characterIndex)
        {
            return EPUBPageIndexAtCharacterIndex(_epubLib, characterIndex);
        }

        /**
         * Retrieves the base size of the content (at magnification 100%).
         * @retval The base size of the content.
         */
        public System.Drawing.Size BaseSize()
        {
            EPUBBaseSize(_epubLib, out int width, out int height);
            return new System.Drawing.Size(width, height);
        }

        /**
         * Retrieves the size of the page.
         * @param pageIndex  The page index of eBook.
         * @retval The page size.
         */
        public System.Drawing.Size PageSize(int pageIndex)
        {
            EPUBPageSize(_epubLib, pageIndex, out int width, out int height);
            return new System.Drawing.Size(width, height);
        }


        //---------------------------------------------------------------------
        // Search plugin
        //---------------------------------------------------------------------

        #region Search plugin

        public long BeginSearch(string text, long start)
        {
            // The engine searches page by page, so the start is reduced to its page and a match
            // comes back as the first character of its page.
            int pageIndex = CharacterIndexToPageIndex(start);

            long result = EPUBSearchTextW(_epubLib, text, pageIndex);
            // -1 means no match in both the engine result and this method's result.
            if (result != -1L)
                return PageIndexToCharacterIndex((int)result);
            return -1L;
        }

        public long SearchNext(string text, long start)
        {
            int pageIndex = CharacterIndexToPageIndex(start);

            long result = EPUBSearchNextW(_epubLib, text, pageIndex);
            if (result != -1L)
                return PageIndexToCharacterIndex((int)result);
            return -1L;
        }

        public long SearchPrev(string text, long start)
        {
            int pageIndex = CharacterIndexToPageIndex(start);
            // The EPUB search plugin cannot search the contents of the same page,
            // so we will subtract one page to avoid that.
            pageIndex--;

            long result = EPUBSearchPrevW(_epubLib, text, pageIndex);
            if (result != -1L)
                return PageIndexToCharacterIndex((int)result);
            return -1L;
        }

        #endregion


        //---------------------------------------------------------------------
        // Hit test
        //---------------------------------------------------------------------

        /**
         * Retrieves the uri at the specified position.
         * @param index  Page index for identifying the page to be tested.
         * @param pt  Position to be tested.
         * @retval The uri, or null if there's none available.
         */
        public Engine.PageLink HitTest(Engine.IPageIndex index, System.Windows.Point pt)
        {
            if (index == null)
                return null;

            int pageIndex = index.PageIndex;

            // Points arrive in device-independent units and are scaled up by the DPI of the last
            // Render, the inverse of the scaling applied to character boxes there.
            IntPtr uriPtr = EPUBHitTest(_epubLib, ref pageIndex, (float)(pt.X * _lastdpiScale), (float)(pt.Y * _lastdpiScale));
            // On return, pageIndex holds a link target page or -1. Only when both that and the URI
            // are empty is there no link.
            if (uriPtr == IntPtr.Zero && pageIndex == -1)
                return null;

            Engine.PageLink result = new Engine.PageLink();

            // An internal link target is stored as a character index so it survives reflow.
            if (pageIndex != -1)
                result.Index = new EPUBCharacterIndex(PageIndexToCharacterIndex(pageIndex));

            if (uriPtr != IntPtr.Zero)
            {
                // The URI BSTR belongs to the caller and is freed after copying.
                result.Uri = Marshal.PtrToStringBSTR(uriPtr);
                Marshal.FreeBSTR(uriPtr);
            }

            return result;
        }

        public string RendererVersion
        {
            get
            {
                // A BSTR owned by the caller; a zero pointer gives null.
                var ptr = EPUBGetRendererVersion(_epubLib);
                if (ptr == IntPtr.Zero)
                    return null;

                var viewerVersion = Marshal.PtrToStringBSTR(ptr);
                Marshal.FreeBSTR(ptr);
                return viewerVersion;
            }
        }
    }
}
