/*
 * Implements the engine and renderer contracts as a skeleton for a fixed-page book. The
 * constructor stores the reader, opens its first entry and resets the page count and both
 * directions. Every layout setter stores its value and then calls Reflow, which has an empty body
 * here. Navigation goes through one FixedPagePager whose total page count the TotalPage setter
 * keeps in step. The book info and bookmark managers are built on first access from the reader's
 * file path. Render and HitTest accept fixed-page indexes but draw nothing and find no link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Index;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;

namespace GarbeLia.Core.Ebook.Engine.BlankTemplate
{
    //テンプレートクラス
    class BlankTemplateEngine : IEngine, IRenderer
    {
        /// <summary>
        /// Set by Load; BookInfoManager and BookmarkManager read its FilePath when they are first
        /// created.
        /// </summary>
        protected IReader _reader;

        /// レンダリング機能。
        private RendererCapability _capability = new RendererCapability
        {
            CanChangeFont = true,
            CanScaleFont = true,
            CanChangeLineSpacing = true,
            CanChangeMargin = true,
            CanChangeTextDirection = true,
            CanSelectText = true,
        };

        private int _totalPage;     //総ページ数
        private double _width;      // 画面幅
        private double _height;     // 高さ
        private FontCollection _font;  // フォント
        private double _fontScale;  // 拡大率 (30 - 100[%])
        private FlowDirection _pageDirection = FlowDirection.R2L; // ページめくり方向
        private FlowDirection _textDirection = FlowDirection.TopToBottom; // 縦書き表示
        private SpacingLevel _lineSpacing = SpacingLevel.Default; // 行間
        private SpacingLevel _margin = SpacingLevel.Default; // 余白

        /// <summary>
        /// Created on the first read of BookInfoManager and reused after that.
        /// </summary>
        private BookInfoManager _bookinfoManager;		    // Book情報(リソースキャッシュ情報)
        /// <summary>
        /// Created on the first read of BookmarkManager and reused after that.
        /// </summary>
        private BookmarkManager<FixedPageCharacterIndex> _bookmarkManager;	// 書き込み情報(しおり、マーカー、メモなど)

        //--------------------------------------
        // 目次情報
        IEnumerable<TableOfContents> _toc = new List<TableOfContents>();
        //--------------------------------------
        // 固定ページ情報
        Index.FixedPagePager _pager = new FixedPagePager();

        /// <summary>
        /// Loading runs inside the constructor, so the reader is already stored before any manager
        /// property can be read.
        /// </summary>
        public BlankTemplateEngine(IReader reader)
        {
            this.Load(reader);
        }

        // ファイルを読み込む
        private void Load(IReader reader)
        {
            _reader = reader;

            // Only the first entry is opened; a reader with no entries leaves the page count and
            // both directions at their field defaults.
            var entry = reader.Entries.FirstOrDefault();
            if (entry != null)
            {
                // The stream is disposed when the using block ends, so nothing read from it
                // outlives Load.
                using (var stream = entry.OpenStream())
                {
                    // Assigning through the property rather than the field also pushes 0 into the
                    // pager.
                    TotalPage = 0;
                    _pageDirection = FlowDirection.R2L;
                    _textDirection = FlowDirection.TopToBottom;
                }
            }
        }

        // 文書を再構成し表示するのに最適な状態にする
        private void Reflow()
        {
        }

        /// <summary>
        /// Returns null both for a null index and for an index of another type, so a caller needs
        /// only one null check.
        /// </summary>
        private FixedPageIndex CastPI(IPageIndex index)
        {
            if (index == null) return null;
            return index as FixedPageIndex;
        }
        /// <summary>
        /// Same pattern as CastPI: a null input and a wrong type both give null.
        /// </summary>
        private FixedPageCharacterIndex CastCI(ICharacterIndex index)
        {
            if (index == null) return null;
            return index as FixedPageCharacterIndex;
        }

        #region IEngine メンバ

        // 総ページ数を取得
        public int TotalPage
        {
            get { return _totalPage; }
            // The pager keeps its own copy of the count, so the count must be set here rather than
            // on the field to keep the two equal.
            set
            {
                _totalPage = value;
                this.PagerImpl.TotalPage = _totalPage;
            }
        }

        // 画像の全文字数
        public int TotalCharacters
        {
            get { return 0; }
        }

        public int OriginalPageWidth
        {
            get { return 0; }
        }
        public int OriginalPageHeight
        {
            get { return 0; }
        }

        // 描画Widthを取得
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                // Each layout setter ends with Reflow, so a change in size, font, scale, text
                // direction, spacing or margin rebuilds the layout; the call runs even when the
                // value is unchanged.
                Reflow();
            }
        }

        // 描画Heightを取得
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                Reflow();
            }
        }

        // 描画機能を取得
        public RendererCapability Capability
        {
            get
            {
                return _capability;
            }
        }

        // 現在のフォント情報を取得
        public FontCollection Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
                Reflow();
            }
        }

        // 描画の拡大率を取得
        public double FontScale
        {
            get
            {
                return _fontScale;
            }
            set
            {
                _fontScale = value;
                Reflow();
            }
        }

        // ページの送り方向を取得
        public FlowDirection PageDirection
        {
            get { return _pageDirection; }
            // Only settable inside the class, and unlike the other layout properties it does not
            // call Reflow.
            private set { _pageDirection = value; }
        }

        // 文字の送り方向を取得
        public FlowDirection TextDirection
        {
            get
            {
                return _textDirection;
            }
            set
            {
                _textDirection = value;
                Reflow();
            }
        }

        // 行間を取得
        public SpacingLevel LineSpacing
        {
            get
            {
                return _lineSpacing;
            }
            set
            {
                _lineSpacing = value;
                Reflow();
            }
        }

        // 余白を取得
        public SpacingLevel Margin
        {
            get
            {
                return _margin;
            }
            set
            {
                _margin = value;
                Reflow();
            }
        }

        // 表紙の概念を持つ文書か
        public bool HasCoverPage
        {
            get
            {
                return true;
            }
        }

        // 見開き表示が行われているか
        public bool CanShowSpread
        {
            get { return true; }
        }

        // レンダリングページの取得
        public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElement)
        {
            // A null index and a non-fixed-page index both return early with nothing drawn.
            if (index == null) return;
            var pi = this.CastPI(index);
            if (pi == null) return;
        }

        // 指定したページの指定した位置にあるリンクを取得
        public PageLink HitTest(IPageIndex index, Point pt)
        {
            return null;
        }

#endregion

        /// <summary>
        /// Sets width, height and font in that order, so Reflow runs three times, once for each
        /// setter.
        /// </summary>
        public void Init(double width, double height, FontCollection font)
        {
            this.Width = width;
            this.Height = height;
            this.Font = font;
        }

        #region IEngine メンバ
        //---ブックマーク情報(Book情報)

        // 書籍ファイルが埋め込んでいるメタ情報を取得
        public IBookInfoManager BookInfoManager
        {
            get
            {
                // The manager is given GetBookInfo as a callback and is cached in the field after
                // the first read.
                return _bookinfoManager ?? (_bookinfoManager = new BookInfoManager(_reader.FilePath, this.GetBookInfo));
            }
        }

        // 書籍ファイルのメタ情報をオブジェクトへと変換して返す
        private BookDetail GetBookInfo()
        {
            // Always hands null to the manager's callback.
            BookDetail ret = null;
            return ret;
        }

        // 目次情報取得
        public IEnumerable<TableOfContents> TableOfContents
        {
            // The same list instance created at field initialisation is returned on every read.
            get
            {
                return _toc;
            }
        }
        // 参照機能取得
        public IPager Pager
        {
            get
            {
                // Exposes the same pager instance as PagerImpl, typed as the interface.
                return this.PagerImpl;
            }
        }

        // ページの参照処理
        protected FixedPagePager PagerImpl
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
                // Created lazily and cached, keyed by the reader's file path.
                return _bookmarkManager ?? (_bookmarkManager = new BookmarkManager<FixedPageCharacterIndex>(_reader.FilePath));
            }
        }

        public IAnnotationManager AnnotationManager
        {
            get
            {
                // Returns null, so callers must handle a missing annotation manager.
                return null;
            }
        }

        // 検索エンジンを取得
        public ISearchEngine SearchEngine
        {
            get
            {
                // Returns null, so callers must handle a missing search engine.
                return null;
            }
        }

        public System.IO.Stream GetThumbnail()
        {
            // Returns null, so callers must handle a missing thumbnail.
            return null;
        }

        #endregion


        #region IDisposable メンバ

        /// <summary>
        /// Holds nothing to release, and the reader is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
