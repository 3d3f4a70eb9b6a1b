/*
 * Opens a PDF from the reader's first entry and serves it through the engine, renderer and layout
 * interfaces. The work is done by a native WinIpv2 handle and a PDFInterface that starts Foxit.
 * The constructor must run its steps in order: singletons, native handle, direction and layout,
 * Foxit, metadata and page count, page-0 size, contents, search and cache. Render, GetThumbnail
 * and Dispose share mRenderMutex, so drawing and teardown never overlap. They also share
 * mPageWidth/mPageHeight, which calcPageSize and Render each overwrite.
 */
using Dalneto.Utils.Diagnostics;
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.PDF.Clr;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace GarbeLia.Core.Ebook.Engine.PDF
{
    public class PDFEngine : IEngine, IRenderer, IFixedTextLayout, IFixedLayout, IArrangedLayout, IDisposable
    {
        //Fields --- 共通情報
        private IReader mReader;
        /// <summary>
        /// Obtained from the singleton PDFClr created over the reader's first stream; Dispose
        /// disposes that stream and clears the instance.
        /// </summary>
        private PDFClr mClr;

        /// <summary>
        /// Zero means uninitialized or already terminated; Dispose checks it before touching native
        /// state.
        /// </summary>
        private int mPdfHandle = 0x0;

        //Fields --- ドキュメント情報
        private PDFInterface mPdfInterface;
        private PDFDocInfo mPdfDocInfo;

        private PDFSearchEngine mSearchEngine;
        private PDFCharacterCollectionCache mCharacterCollectionCache;



        /// <summary>
        /// Page count from Foxit; it is the upper bound checked by calcPageSize.
        /// </summary>
        private int mNumPages;
        // 表示方向
        private FlowDirection mDirection;

        /// <summary>
        /// Raw layout code from WinIpv2. Codes 2 and 4 disable the cover page, and codes 0 and 1
        /// disable spreads unless the layout is vertical.
        /// </summary>
        private int mLayout;

        /// <summary>
        /// Rounded PDF page size of the last page passed to calcPageSize. Render then replaces it
        /// with the pixel size it drew, so OriginalPageWidth/Height report whichever ran last.
        /// </summary>
        private int mPageWidth;
        private int mPageHeight;

        /// <summary>
        /// Control size, rounded to whole units by the setters; Render's short overload uses it.
        /// </summary>
        private double mWidth;
        private double mHeight;

        private FontCollection mFontCollection;

        private BookmarkManager<PDFCharacterIndex> mBookmarkManager;

        #region PDF属性情報

        /// <summary>
        /// Bit flags to test against mPermission, which holds the value returned by getPermissions.
        /// </summary>
        private const uint PERMIT_PRINT = 4;
        private const uint PERMIT_MODIFY = 8;
        private const uint PERMIT_COPY = 0x10;
        private const uint PERMIT_ANNOTATION = 0x20;
        private const uint PERMIT_FILL_INTERACTIVE = 0x100;
        private const uint PERMIT_EXTRACT = 0x200;
        private const uint PERMIT_ASSEMBLE = 0x400;
        private const uint PERMIT_HQ_PRINT = 0x800;
        private uint mPermission = 0;

        /// <summary>
        /// Filled by getMetaStrings after Foxit starts. Only title and author are passed on,
        /// through GetBookInfo.
        /// </summary>
        private string mTitle = null;
        private string mAuthor = null;
        private string mSubject = null;
        private string mKeywords = null;
        private string mCreator = null;
        private string mProducer = null;
        private string mCreationDate = null;
        private string mModDate = null;
        #endregion

        //Fields --- その他情報。Engineの機能
        private BookInfoManager _bookinfoManager;
        /// <summary>
        /// Created on first access of AnnotationManager and keyed by the reader's file path.
        /// </summary>
        private AnnotationManager<PDFCharacterIndex> mAnnotationManager;

        /// <summary>
        /// PDFインターフェース
        /// </summary>
        public PDFInterface PDFInterface
        {
            get { return mPdfInterface; }
        }
        /// <summary>
        /// 表示方向
        /// </summary>
        public FlowDirection FlowDirection
        {
            get { return mDirection; }
        }
        /// <summary>
        /// PDFハンドル
        /// </summary>
        public int PdfHandle
        {
            get { return mPdfHandle; }
        }
        /// <summary>
        /// 文書情報
        /// </summary>
        public PDFDocInfo DocInfo
        {
            get { return mPdfDocInfo; }
        }

        //Fields --- レイアウト
        private bool mHorizontalLayout = true;
        /// <summary>
        /// ページャー
        /// </summary>
        protected PDFPager mPager = new PDFPager();
        /// <summary>
        /// Stored and returned only; rendering here does not read it.
        /// </summary>
        private double mFontScale = 1.0;

        /// <summary>
        /// Flags fixed in the constructor: text selection off, text direction changeable.
        /// </summary>
        private RendererCapability mCapability = new RendererCapability();
        /// <summary>
        /// 目次情報
        /// </summary>
        private List<TableOfContents> mTableOfContents = new List<TableOfContents>();


        //描画の同期を保つためのMutex
        private System.Threading.Mutex mRenderMutex = new System.Threading.Mutex();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader"></param>
        public PDFEngine(IReader reader)
        {
            //メンバの初期化
            mReader = reader;

            //PDFDocInfoを初期化するため、PDFDocInfoを取得
            PDFDocInfo.clearInstance();
            // The previous PDFDocInfo instance is cleared first, so the instance taken here comes
            // from that reset.
            mPdfDocInfo = PDFDocInfo.getInstance();


            //PDFClrを初期化しておく。
            PDFClr.clearInstance();
            // FirstStream returns the first entry's stream, or null when the reader has no
            // entries.
            mClr = PDFClr.getInstance(FirstStream(reader));

            //PDFInterface startinstance
            mPdfHandle = PDFInterface.WinIpv2_init();
            // A zero handle means native initialization failed, and the constructor stops before
            // Foxit is touched.
            if (mPdfHandle == 0x0)
            {
                throw new Exception("WinIpv2を初期化できない。");
            }

            //描画方向。横か縦
            int dirCnst = PDFInterface.WinIpv2_getDirection(mPdfHandle);
            // Direction code 1 means right-to-left, used as vertical text by TextDirection. Any
            // other code means left-to-right.
            mDirection = (dirCnst == 1) ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            mLayout = PDFInterface.WinIpv2_getPageLayout(mPdfHandle);

            mPdfInterface = new PDFInterface(this, mPdfHandle);
            // A nonzero result is failure. The native handle is terminated, PDFClr cleared and the
            // handle zeroed before throwing, so no native session outlives the failed constructor.
            if (0 != mPdfInterface.startFoxit())
            {
                PDFInterface.WinIpv2_term(mPdfHandle);
                PDFClr.clearInstance();
                mPdfHandle = 0x0;
                throw new Exception("Foxitエンジンの起動が失敗。");
            }

            // 必要な情報はすべてMemberに突っ込む
            mPermission = mPdfInterface.getPermissions();
            // Must follow the creation of mPdfInterface; getMetaStrings returns early without it.
            getMetaStrings();

            mNumPages = mPdfInterface.getNumPages();

            // The pager's page count is set before any navigation can use it.
            mPager.TotalPage = mNumPages;

            // 文書情報から情報を取得する
            mHorizontalLayout = mPdfDocInfo.isHorizontalLayout();
            // For a document with zero pages this throws, because index 0 is not below mNumPages.
            calcPageSize(0);

            //目次（ツリーではなく、リスト）
            mPdfInterface.collectTableOfContents(mTableOfContents);

            //検索
            mSearchEngine = new PDFSearchEngine(this, mPdfInterface);

            //キャッシュ
            mCharacterCollectionCache = new PDFCharacterCollectionCache(this);

            // Text selection is reported as unavailable, even though a character cache exists for
            // search and highlighting.
            mCapability.CanSelectText = false;
            mCapability.CanChangeTextDirection = true;
        }

        ~PDFEngine()
        {
            // Only reports finalization to GCMonitor; native resources are released in Dispose,
            // not here.
            GCMonitor.NotifyFinalize(this.GetType());
        }

        /// <summary>
        /// ページサイズの計算を行っておく
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Size calcPageSize(int index)
        {
            // Valid indexes run from 0 to mNumPages − 1. With 10 pages, index 10 throws.
            if ((index < 0) || (this.mNumPages <= index))
            {
                throw new Exception("The index value is out of range.");
            }

            // Foxit's fractional page size is rounded to whole units and stored in the shared page
            // size fields as well as returned.
            mPageWidth = (int)Math.Round(mPdfInterface.getPageWidth(index));
            mPageHeight = (int)Math.Round(mPdfInterface.getPageHeight(index));

            return new Size(mPageWidth, mPageHeight);
        }

        //Utils
        private static Stream FirstStream(IReader reader)
        {
            foreach (IReaderEntry entry in reader.Entries)
            {
                // Returns on the first iteration, so only the first entry is ever opened.
                return entry.OpenStream();
            }
            return null;
        }
        private void getMetaStrings()
        {
            // Guards against being called before the Foxit interface exists.
            if (mPdfInterface == null)
            {
                return;
            }
            mTitle = mPdfInterface.getMetaString("Title");
            mAuthor = mPdfInterface.getMetaString("Author");
            mSubject = mPdfInterface.getMetaString("Subject");
            mKeywords = mPdfInterface.getMetaString("Keywords");
            mCreator = mPdfInterface.getMetaString("Creator");
            mProducer = mPdfInterface.getMetaString("Producer");
            mCreationDate = mPdfInterface.getMetaString("CreationDate");
            mModDate = mPdfInterface.getMetaString("ModDate");
        }

        //レンダリングに使うBitmapSourceを作る
        private BitmapSource createBitmapSourceFromByteArray(byte[] pixels, int pw, int ph)
        {
            //pixel format
            PixelFormat pf = PixelFormats.Bgra32;

            //create bitmap
            BitmapSource bs = BitmapSource.Create(pw,            //width
                                                 ph,            //height
                                                 96,            //DPI X
                                                 96,            //DPI Y
                                                 pf,            //pixel format
                                                 null,          //pallette
                                                 pixels,        //pixels
                                                 pw * 4);       //bitmap stride. 1byte for 1 channel.
            // The bitmap above is Bgra32 at 96 DPI with a stride of pw × 4 bytes, so pixels must
            // hold at least pw × 4 × ph bytes.
            return bs;

        }

        //Properties
        //--- 必須プロパティ ---
        /// <summary>
        /// 全ページ数。（実数）
        /// </summary>
        public int TotalPage
        {
            get { return mNumPages; }
        }
        /// <summary>
        /// 全文字数。（不明を示す）
        /// </summary>
        public int TotalCharacters
        {
            // int.MaxValue signals that the character count is unknown for PDF.
            get { return int.MaxValue; }
        }
        /// <summary>
        /// オリジナルのページサイズの幅
        /// </summary>
        public int OriginalPageWidth
        {
            get { return mPageWidth; }
        }
        /// <summary>
        /// オリジナルのページサイズの高さ
        /// </summary>
        public int OriginalPageHeight
        {
           get { return mPageHeight; } 
        }
        /// <summary>
        /// 画面表示コントロールの幅
        /// </summary>
        public double Width
        {
            get { return mWidth; }
            // Rounding keeps the fitted rectangle in Render on whole pixels.
            set { mWidth = Math.Round(value); }
        }
        /// <summary>
        /// 画面表示コントロールの高さ
        /// </summary>
        public double Height
        {
            get { return mHeight; }
            set { mHeight = Math.Round(value); }
        }
        /// <summary>
        /// エンジンのケイパビリティ
        /// </summary>
        public RendererCapability Capability
        {
            get { return mCapability; }
        }
        /// <summary>
        /// フォントの設定
        /// </summary>
        public FontCollection Font
        {
            get { return mFontCollection; }
            set { mFontCollection = value; }
        } 
        /// <summary>
        /// フォント拡大率
        /// </summary>
        public double FontScale
        {
            get { return mFontScale; }
            set { mFontScale = value; }
        }

        /// <summary>
        /// ページの並びの方向
        /// </summary>
        public FlowDirection PageDirection
        {
            get { return mDirection; }
        }
        /// <summary>
        /// ページ上の文字の並びの方向
        /// </summary>
        public FlowDirection TextDirection
        {
            get
            {
                // Page direction right-to-left is reported as vertical text. The setter stores
                // TopToBottom back as RightToLeft in the same field, so changing TextDirection
                // also changes PageDirection and FlowDirection.
                return (mDirection == FlowDirection.RightToLeft) ? FlowDirection.TopToBottom : mDirection;
            }
            set { mDirection = (value == FlowDirection.TopToBottom) ? FlowDirection.RightToLeft : value; }
        }
        /// <summary>
        /// 行間隔
        /// </summary>
        public SpacingLevel LineSpacing
        {
            // Spacing is fixed for PDF; the setter discards the value.
            get { return SpacingLevel.Default; }
            set { }
        }
        /// <summary>
        /// 左右にとる余白
        /// </summary>
        public SpacingLevel Margin
        {
            get { return SpacingLevel.Default; }
            set {  }
        }
        /// <summary>
        /// 表紙のレイアウト設定。
        /// </summary>
        public bool HasCoverPage
        {
            // Layout codes 2 and 4 mean no cover page; every other code has one.
            get { return mLayout != 2 && mLayout != 4; }
        }
        /// <summary>
        /// 見開きの設定
        /// </summary>
        public bool CanShowSpread
        {
            // Spreads are allowed for layout codes other than 0 and 1, and always when the layout
            // is not horizontal.
            get { return ((mLayout != 0 && mLayout != 1) || !mHorizontalLayout); }
        }

        // --- メソッド ---
        public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElements)
        {
            // Uses the stored control size; the other overload does the work.
            Render(context, index, this.Width, this.Height, magnification, hint, pageElements);
        }

        public bool waitMutex()
        {
            try
            {
                // Waits up to 60 seconds. It returns false on timeout or on any exception,
                // including the NullReferenceException raised after Dispose sets the mutex to
                // null, so later renders return without drawing.
                return mRenderMutex.WaitOne(60000);
            }
            catch (Exception)
            {
                
            }
            return false;
        }
        public void releaseMutex()
        {
            // System.Threading.Mutex has thread affinity, so this must run on the thread whose
            // waitMutex succeeded.
            mRenderMutex.ReleaseMutex();
        }
        public void Render(RenderContext context, IPageIndex index, double width, double height, double magnification, RenderingPageHint hint, IPageElements pageElements)
        {
            //レンダリング前の準備
            if (mPdfInterface == null)
            {
                // After Dispose the interface is null and nothing is drawn; this check comes
                // before the mutex is taken.
                return;
            }
            if (!waitMutex())
            {
                // Timed out waiting for another render, thumbnail or Dispose, so the page is
                // skipped.
                return ;
            }

            //マージンの計算
            double ctlw = width * magnification;
            double ctlh = height * magnification;
            // Loads this page's PDF size into mPageWidth/mPageHeight; an out-of-range page throws
            // here.
            calcPageSize(index.PageIndex);
            // Stays −1 when a page dimension is zero, so that axis never wins the comparison
            // below.
            double wrate = -1.0;
            double hrate = -1.0;
            if (mPageWidth > 0)
            {
                wrate = ctlw / mPageWidth;
            }
            if (mPageHeight > 0)
            {
                hrate = ctlh / mPageHeight;
            }

            Rect size = new Rect();
            // The smaller rate fits the whole page. For a control of 800×600 and a page of
            // 600×800, wrate is 1.33 and hrate is 0.75, so the page is drawn at 450×600.
            if (wrate < hrate)
            {
                size.Width = ctlw;
                size.Height = ((double)mPageHeight) * wrate;
            }
            else
            {
                size.Width = ((double)mPageWidth) * hrate;
                size.Height = ctlh;
            }
            size.Width = Math.Round(size.Width);
            size.Height = Math.Round(size.Height);
            
            // A left page is pushed to the right edge, a right page to the left edge, and anything
            // else is centred. With a width of 800 and a page of 450, X is 350, 0 or 175.
            if (hint == RenderingPageHint.LeftPage)
            {
                size.X = Math.Max(ctlw - Math.Round(size.Width), 0.0);
            }
            else if (hint == RenderingPageHint.RightPage)
            {
                size.X = 0.0;
            }
            else
            {
                size.X = Math.Max((ctlw - size.Width) / 2.0, 0.0);
            }
            // Centred vertically, clamped so an oversized page starts at 0 rather than a negative
            // offset.
            size.Y = Math.Max((ctlh - size.Height) / 2.0, 0.0);

            size.X = Math.Round(size.X);
            size.Y = Math.Round(size.Y);

            //ページ文字のキャッシュ
            //各ページで文字情報を取得し、ページの文字座標を構築している
            //この処理が比較的重いため、裏でバックグラウンドで処理を
            //行うことで、表示時の高速化をはかる。
            //ここで取得しなかった場合は、検索機能やテキストハイライトの処理のパフォーマンスが落ちる
            try
            {
                // Builds or reuses the page's character collection for search and highlighting.
                // Failures here are swallowed so the bitmap is still drawn.
                mCharacterCollectionCache.getAtByPageIndex(index.PageIndex);

                mPdfInterface.startFoxit();
            }
            catch (Exception)
            {

            }


            // Already rounded above, so the casts do not change the size.
            int pw = (int)(size.Width);
            int ph = (int)(size.Height);
            //DLLからデータバッファを受け取ってビットマップを作る
            BitmapSource bmpSource = mPdfInterface.renderPage(index.PageIndex, pw, ph);

            //レンダリング
            if (bmpSource != null)
            {
                // Search highlights are drawn over the page image in the same rectangle, so hit
                // positions line up with the bitmap.
                context.DrawImage(bmpSource, size);
                mSearchEngine.Draw(context, bmpSource, size, index.PageIndex);
            }

            // Replaces the PDF page size with the pixel size just drawn; OriginalPageWidth/Height
            // now report that size.
            mPageWidth = pw;
            mPageHeight = ph;

            releaseMutex();
        }
        /// <summary>
        /// ヒットテスト
        /// </summary>
        /// <param name="index"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public PageLink HitTest(IPageIndex index, Point pt)
        {
            // Always null: no links are reported for PDF pages.
            return null;
        }

        public void Init(double width, double height, FontCollection font)
        {
            this.Width = width;
            this.Height = height;
            this.Font = font;
        }

        public IBookInfoManager BookInfoManager
        {
            // Created on first access with GetBookInfo as its callback, so the metadata read in
            // the constructor supplies the details.
            get { return _bookinfoManager ?? (_bookinfoManager = new BookInfoManager(mReader.FilePath, GetBookInfo)); }
        }

        private Ebook.Book.BookDetail GetBookInfo()
        {
            // An author is added only when the Author string has visible text; otherwise the list
            // stays empty.
            List<Ebook.Book.Author> authors = new List<Ebook.Book.Author>();
            if (!String.IsNullOrWhiteSpace(mAuthor))
            {
                authors.Add(new Ebook.Book.Author() { Name = mAuthor });
            }
            return new Ebook.Book.BookDetail()
            {
                Title = mTitle,
                Authors = authors,
                FileInfo = new Ebook.Book.EbookFile()
                {
                    FileFormat = Ebook.Book.EbookFile.FileFormatType.Pdf,
                    FileVersion = "1.0"
                }
            };
        }

        public IEnumerable<TableOfContents> TableOfContents
        {
            get { return mTableOfContents; }
        }

        public IPager Pager
        {
            get { return PagerImpl; }
        }

        protected PDFPager PagerImpl
        {
            get { return this.mPager; }
        }

        public IBookmarkManager BookmarkManager
        {
            // Created lazily and keyed by file path; Dispose disposes it and resets the field.
            get { return mBookmarkManager != null ? mBookmarkManager : (mBookmarkManager = new BookmarkManager<PDFCharacterIndex>(mReader.FilePath)); }
        }

        public IAnnotationManager AnnotationManager
        {
            get { return mAnnotationManager != null ? mAnnotationManager : (mAnnotationManager = new AnnotationManager<PDFCharacterIndex>(mReader.FilePath)); }
        }

        public ISearchEngine SearchEngine
        {
            get { return mSearchEngine; }
        }

        /// <summary>
        /// サムネイルを取得する
        /// </summary>
        /// <returns></returns>
        public Stream GetThumbnail()
        {
            // The thumbnail is fitted so its longer side is at most 500, keeping the aspect ratio.
            // A 600×800 page gives 375×500. A 300×200 page stays 300×200, since smaller pages are
            // not enlarged.
            calcPageSize(0);

            double but_width = mPageWidth;
            double but_height = mPageHeight;
            double rate = but_height / but_width;
            //縦のほうが長い
            if (rate >= 1)
            {
                if (but_height > 500)
                {
                    but_height = 500;
                }
                but_width = but_height / rate;
            }
            else
            {
                if (but_width > 500)
                {
                    but_width = 500;
                }
                but_height = but_width * rate;
            }

            // Returns null if rendering or teardown holds the mutex for more than 60 seconds.
            if (!waitMutex())  //ミューテックス待ち
            {
                return null;
            }

            int pw = (int)Math.Round(but_width);
            int ph = (int)Math.Round(but_height);
            // Always renders the first page, independent of the current reading position.
            byte[] pixels = mPdfInterface.renderPageToByteArray(0, pw, ph, 0xffffffff);

            if (pixels == null)
            {
                // Each early exit after the wait releases the mutex, as the final path does.
                mRenderMutex.ReleaseMutex();
                return null;
            }

            BitmapSource bmpSource = createBitmapSourceFromByteArray(pixels, pw, ph);
            if (bmpSource == null)
            {
                //Mutex指定を解除
                releaseMutex();
                return null;
            }
            var frame = BitmapFrame.Create(bmpSource);

            MemoryStream tempStream = new MemoryStream();

            // The encoder type comes from CommonEngineSetting, so the thumbnail format is decided
            // there.
            BitmapEncoder encoder = CommonEngineSetting.CreateThumbnailEncoder();
            encoder.Frames.Add(frame);
            encoder.Save(tempStream);

            // Rewound so the caller reads the encoded image from the start; the caller owns and
            // disposes the stream.
            tempStream.Seek(0, SeekOrigin.Begin);

            releaseMutex();

            return tempStream;

        }

        public GarbeLia.Core.Ebook.Engine.Layout.PageLayoutPosition GetLayout(IPageIndex pageIndex)
        {
            // Layout position is always left to automatic placement.
            return PageLayoutPosition.Auto;
        }

        public ImageSource GetImage(IPageIndex index, double pageWidth, double pageHeight, IPageElements pageElements)
        {
            // Renders into a new context sized to the request at magnification 1 as a single page,
            // so the page is centred in it.
            RenderContext context = new RenderContext(pageWidth, pageHeight);
            Render(context, index, pageWidth, pageHeight, 1.0, RenderingPageHint.SinglePage, pageElements);
            return context.GetBitmapSource();
        }

        public void Dispose()
        {
            // Waiting lets any render in progress finish before Foxit and the native handle go
            // away. A zero handle means this block already ran.
            if (mPdfHandle != 0 && waitMutex())      //待機することで、レンダリングをすべて終了させる
            {
                mPdfInterface.endFoxit();

                PDFInterface.WinIpv2_term(mPdfHandle);
                mPdfHandle = 0;
                releaseMutex();

                // With the mutex null, later waitMutex calls fail and render or thumbnail calls
                // return early.
                mRenderMutex = null;
            }

            // Cleared even if the wait failed, so Render returns immediately from now on.
            mPdfInterface = null;

            // The PDFClr stream is disposed only after the native session is terminated above.
            if (PDFClr.getStream() != null)
            {
                //ここまでに、アンマネージド部分の解放を行う。（Termの部分）
                PDFClr.getStream().Dispose();
            }
            PDFClr.clearInstance();

            // The bookmark manager is disposed here; the annotation manager is not.
            if (mBookmarkManager != null)
            {
                mBookmarkManager.Dispose();
                mBookmarkManager = null;
            }
        }
    }
}
