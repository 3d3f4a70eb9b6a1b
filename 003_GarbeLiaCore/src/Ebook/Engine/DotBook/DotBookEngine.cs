/*
 * Adapts a native .book engine to the reader's engine, renderer and layout interfaces. The
 * constructor opens the archive's .book entry and reads the native engine's ideal page size and
 * table of contents. Property setters push font, spacing, margin, size and direction into the
 * native engine and mark a reflow as needed. Reflow lays out pages synchronously up to a requested
 * character index, then continues on a background task that hands each page to the UI scheduler,
 * so the page list, pager and character count keep growing after it returns. Rendering, hit
 * testing and thumbnails turn page numbers into native page entities through a small cache, and
 * calls that drive the native engine lock on it.
 */
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.DotBook.Native;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace GarbeLia.Core.Ebook.Engine.DotBook
{
	class DotBookEngine : IEngine, IRenderer, IDisposable, IPolymorphicLayout, IComicLayout, IFixedLayout, IArrangedLayout, IReflowable
	{
		#region Implementation of IPage

		#region Contained types

		/// <summary>
		/// Pairs a page number with the native entity already built for it, so GetPageEntity can
		/// reuse a recent page without entitizing it again.
		/// </summary>
		protected struct CachePair
		{
			public int Index;
			public NativeDotBookEnginePageEntity PageEntity;
		}
		/// <summary>
		/// Result of one reflower step: the page following the one passed in, plus an entity for
		/// the page passed in, whose characters are added to TotalCharacters when it is present.
		/// </summary>
		protected struct ReflowNextPair
		{
			public NativeDotBookEnginePage NextPage;
			public NativeDotBookEnginePageEntity CurrentPageEntity;
		}

		#endregion

		#region Member fields

		protected IReader _reader;
		/// <summary>
		/// Opened from the .book entry in the constructor and handed to the native engine; Dispose
		/// closes it only after the native engine is disposed.
		/// </summary>
		protected Stream _stream;
		protected NativeDotBookEngine _nativeEngine;
		/// <summary>
		/// Reflower from the latest Reflow call; HitTest uses it to turn '#' fragment links into
		/// character positions.
		/// </summary>
		protected NativeDotBookEngineReflower _reflower;
		/// <summary>
		/// Cancels the background half of the running reflow; each new reflow replaces it, and the
		/// newest run clears it when it completes.
		/// </summary>
		protected CancellationTokenSource _reflowCanceller;

		/// <summary>
		/// Pages laid out so far, in reading order. Reflow swaps in a fresh list each time and
		/// builds the pager around that same list, so the pager sees pages as they are appended.
		/// </summary>
		protected List<NativeDotBookEnginePage> _pages = new List<NativeDotBookEnginePage>();
		/// <summary>
		/// Recently built page entities, oldest first, trimmed to four entries by GetPageEntity.
		/// </summary>
		protected LinkedList<CachePair> _pageCache = new LinkedList<CachePair>();
		/// <summary>
		/// Every layout-changing setter sets this, and Reflow rebuilds pages only while it is true;
		/// starting true forces the first layout.
		/// </summary>
		protected bool _reflowNeeded = true;
		protected IPager _pager;
		protected ISearchEngine _searchEngine;
		/// <summary>
		/// Size requested through Width and Height; it reaches the native engine only in
		/// ApplyRenderingSize, so the Width and Height getters can report a different, fitted size.
		/// </summary>
		protected Native.Size _renderingSize = new Native.Size(0, 0);
		protected SpacingLevel _lineSpacing = SpacingLevel.Medium;
		protected SpacingLevel _margin = SpacingLevel.Medium;
		/// <summary>
		/// Content's ideal page size, or 720 by 1024 when the content reports none; used for comic
		/// fitting and thumbnails.
		/// </summary>
		protected int _originalPageWidth;
		protected int _originalPageHeight;
		/// <summary>
		/// Running character count across laid-out pages; it grows while the background reflow runs
		/// and is complete only after ReflowCompleted.
		/// </summary>
		protected int _totalCharacters = 0;

		#endregion

		public DotBookEngine(IReader reader)
		{
			_reader = reader;
			_stream = DotBookStream(reader);
			_nativeEngine = NativeDotBookEngineFactory.newInstance(_stream);
			_nativeEngine.ScreenLayout = Native.Layout.Single;

			_pager = new DotBookEnginePager(_pages);
			_searchEngine = new DotBookEngineSearchEngine(_nativeEngine);
			// Comic content is put into two-page layout, which also selects the comic capability
			// set, zero margins and aspect-ratio fitting in ApplyRenderingSize.
			_layout = _nativeEngine.ContentIsComic ? LayoutMode.AlwaysTwo : LayoutMode.Default;

			var imageSize = _nativeEngine.ContentIdealSize;
			// Both dimensions must be positive; for example 0 by 900 falls back to 720 by 1024.
			if (imageSize.Width > 0 && imageSize.Height > 0) {
				_originalPageWidth  = (int)imageSize.Width;
				_originalPageHeight = (int)imageSize.Height;
			}
			else {
				_originalPageWidth  = 720;
				_originalPageHeight = 1024;
			}

			_totalCharacters = 0;

			// 목차
			_tableOfContents = new List<TableOfContents>();
			// Each entry keeps the native absolute character index, so the pager can map it to a
			// page once the page list reaches that position.
			foreach (var tocNode in _nativeEngine.TableOfContents)
			{
				var tocEntry = new TableOfContents()
				{
					Title = tocNode.Title,
					Index = new DotBookEngineCharacterIndex(tocNode.AbsoluteIndex),
				};
				_tableOfContents.Add(tocEntry);
			}

		}

		/// <summary>
		/// Only reports finalization to the GC monitor; the native engine and stream are released
		/// in Dispose, not here.
		/// </summary>
		~DotBookEngine()
		{
			GCMonitor.NotifyFinalize(GetType());
		}

		/// <summary>
		/// Matches the entry name case-insensitively through ToLower and opens the first match;
		/// returns null when the archive has no .book entry.
		/// </summary>
		private static Stream DotBookStream(IReader reader)
		{
			foreach (var entry in reader.Entries)
				if (entry.FileName.ToLower().EndsWith(".book"))
					return entry.OpenStream();
			return null;
		}

		#region Implementation of IEngine

		public int TotalPage
		{
			get { return _pages.Count; }
		}

		public int TotalCharacters
		{
			get { return _totalCharacters; }
		}

		public int OriginalPageWidth
		{ get { return _originalPageWidth; } }

		public int OriginalPageHeight
		{ get { return _originalPageHeight; } }

		/// <summary>
		/// The getter reports the size the native engine is using, which comic fitting may have
		/// changed; the setter only records the request and marks a reflow.
		/// </summary>
		public double Width
		{
			get { return _nativeEngine.RenderingSize.Width; }
			set { _reflowNeeded = true; _renderingSize.Width = value; }
		}

		public double Height
		{
			get { return _nativeEngine.RenderingSize.Height; }
			set { _reflowNeeded = true; _renderingSize.Height = value; }
		}

		private RendererCapability _capability = new RendererCapability()
		{
			CanChangeFont = true,
			CanScaleFont = true,
			CanChangeLineSpacing = true,
			CanChangeMargin = true,
			CanChangeTextDirection = true,
			CanSelectText = true,
		};
		/// <summary>
		/// Comic layout enables none of the text options and sets HideNombre.
		/// </summary>
		private RendererCapability _comicCapability = new RendererCapability()
		{
			HideNombre = true,
		};

		public RendererCapability Capability
		{
			get
			{
				if (Layout == LayoutMode.AlwaysTwo)
					return _comicCapability;
				else
					return _capability;
			}
		}

		public FontCollection Font
		{
			get { return _nativeEngine.Font; }
			set { _reflowNeeded = true; _nativeEngine.Font = value; }
		}

		public double FontScale
		{
			get { return _nativeEngine.FontScale; }
			// Reassigning LineSpacing to itself reruns its setter, so the native line spacing,
			// which is scaled by FontScale, follows the new scale.
			set { _reflowNeeded = true; _nativeEngine.FontScale = value; LineSpacing = LineSpacing; }
		}

		public FlowDirection PageDirection
		{
			get
			{
				// With no binding in the content, non-portrait (vertical) text reads right to
				// left; otherwise spine binding reads left to right and any other binding right to
				// left.
				if (_nativeEngine.ContentPageBinding == Binding.Unspecified)
					return _nativeEngine.TextOrientation != Orientation.Portrait ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
				else
					return _nativeEngine.ContentPageBinding == Binding.Spine ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
			}
		}

		public FlowDirection TextDirection
		{
			get { return _nativeEngine.TextOrientation != Orientation.Portrait ? FlowDirection.TopToBottom : FlowDirection.LeftToRight; }
			// Horizontal text is paired with spine binding and vertical text with edge binding;
			// any other direction throws before the reflow flag or the engine is touched.
			set
			{
				switch (value) {
				case FlowDirection.LeftToRight:
					_reflowNeeded = true;
					_nativeEngine.PageBinding = Binding.Spine;
					_nativeEngine.TextOrientation = Orientation.Portrait;
					break;
				case FlowDirection.TopToBottom:
					_reflowNeeded = true;
					_nativeEngine.PageBinding = Binding.Edge;
					_nativeEngine.TextOrientation = Orientation.Landscape;
					break;
				default:
					throw new ArgumentException();
				}
			}
		}

		public SpacingLevel LineSpacing
		{
			get { return _lineSpacing; }
			set
			{
				_reflowNeeded = true;
				_lineSpacing = value;
				// Native spacing is a per-level base times the current font scale, for example
				// Medium at scale 1.5 gives 21.0; a level outside these three cases leaves the
				// native value as it was.
				switch (value) {
				case SpacingLevel.Wide:
					_nativeEngine.LineSpacing = FontScale * 18.0;
					break;
				case SpacingLevel.Medium:
					_nativeEngine.LineSpacing = FontScale * 14.0;
					break;
				case SpacingLevel.Narrow:
					_nativeEngine.LineSpacing = FontScale * 10.0;
					break;
				}
			}
		}

		public SpacingLevel Margin
		{
			get { return _margin; }
			set
			{
				_reflowNeeded = true;
				_margin = value;
				// Two-page layout always gets zero margins, yet the chosen level is still stored
				// and returned by the getter.
				if (Layout == LayoutMode.AlwaysTwo) {
					_nativeEngine.RenderingMargin = new Margin(0, 0, 0, 0);
				}
				else {
					switch (value) {
					case SpacingLevel.Wide:
						_nativeEngine.RenderingMargin = new Margin(40, 70, 40, 70);
						break;
					case SpacingLevel.Medium:
						_nativeEngine.RenderingMargin = new Margin(30, 50, 30, 50);
						break;
					case SpacingLevel.Narrow:
						_nativeEngine.RenderingMargin = new Margin(20, 30, 20, 30);
						break;
					}
				}
			}
		}

		public bool HasCoverPage
		{
			get { return true; }
		}

		public bool CanShowSpread
		{ get { return true; } }

		/// <summary>
		/// Builds a fresh entity for the page, renders it into the caller's context under the
		/// engine lock, then adds every character with its absolute index, rectangle and vertical
		/// flag to pageElement.
		/// </summary>
		public void Render(RenderContext context, IPageIndex index, double magnification, RenderingPageHint hint, IPageElements pageElement)
		{
			context.SetMagnification(magnification);
			// Passing false discards any cached entity for this page and caches the newly built
			// one, which HitTest can then reuse.
			NativeDotBookEnginePageEntity pageEntity = GetPageEntity(index, false);
			lock (_nativeEngine)
				pageEntity.Render(context);
			foreach (NativeDotBookEngineCharacter character in pageEntity.CharacterElements)
				pageElement.Add(character.Unicode, character.AbsoluteIndex, rect(character.CharacterRect), character.IsVertical);
		}

		/// <summary>
		/// A link starting with '#' points inside the book and becomes a character index through
		/// the reflower, with a negative result giving null. Any other non-empty link is returned
		/// as a URI, and an empty or null hit gives null.
		/// </summary>
		public PageLink HitTest(IPageIndex index, Point pt)
		{
			string uri = GetPageEntity(index, true).HitTest(new Native.Point() { X = pt.X, Y = pt.Y });
			if (uri != null && uri.Length > 0) {
				if (uri[0] == '#') {
					int fragmentAbsoluteIndex = _reflower.ToFragmentAbsoluteIndex(uri);
					if (fragmentAbsoluteIndex < 0)
						return null;
					return new PageLink() { Index = new DotBookEngineCharacterIndex(fragmentAbsoluteIndex), Uri = null, };
				}
				else
					return new PageLink() { Index = null, Uri = uri, };
			}
			return null;
		}

		/// <summary>
		/// Each assignment marks a reflow; nothing is laid out until Reflow is called.
		/// </summary>
		public void Init(double width, double height, FontCollection font)
		{
			Width = width;
			Height = height;
			Font = font;
		}

		private List<TableOfContents> _tableOfContents;
		public IEnumerable<TableOfContents> TableOfContents
		{
			get { return _tableOfContents; }
		}
		private BookInfoManager _bookinfoManager;
		public IBookInfoManager BookInfoManager
		{
			// Created on first access, with GetBookInfo supplying the book details on demand.
			get { return _bookinfoManager ?? (_bookinfoManager = new BookInfoManager(_reader.FilePath, GetBookInfo)); }
		}

		public IPager Pager
		{
			get { return _pager; }
		}

		private BookmarkManager<DotBookEngineCharacterIndex> _bookmarkManager;
		public IBookmarkManager BookmarkManager
		{
			// Created on first access; ConvertBookmarkIndex is passed in to rewrite a bookmark's
			// position.
			get { return _bookmarkManager ?? (_bookmarkManager = new TextBookmarkManager<DotBookEngineCharacterIndex>(_reader.FilePath, ConvertBookmarkIndex)); }
		}
		private AnnotationManager<DotBookEngineCharacterIndex> _annotationManager;
		public IAnnotationManager AnnotationManager
		{
			get { return _annotationManager ?? (_annotationManager = new AnnotationManager<DotBookEngineCharacterIndex>(_reader.FilePath)); }
		}

		public ISearchEngine SearchEngine
		{
			get { return _searchEngine; }
		}

		/// <summary>
		/// Builds book details from the native metadata. A blank author leaves the author list
		/// empty, a blank publisher leaves Publisher unset, and the file format is the comic
		/// variant when the layout is two-page.
		/// </summary>
		private BookDetail GetBookInfo()
		{
			var metadata = _nativeEngine.ContentMetadata;

			var detail = new BookDetail();
			detail.Title = metadata.title;
			var authors = new List<Author>();
			if (!string.IsNullOrWhiteSpace(metadata.author)) {
				authors.Add(new Author()
				{
					Name = metadata.author,
				});
			}
			detail.Authors = authors;
			if (!string.IsNullOrWhiteSpace(metadata.publisher)) {
				detail.Publisher = new Publisher()
				{
					Name = metadata.publisher,
				};
			}
			detail.FileInfo = new EbookFile()
			{
				FileFormat = Layout == LayoutMode.AlwaysTwo ? EbookFile.FileFormatType.DotBookComic : EbookFile.FileFormatType.DotBook,
				FileVersion = "1.0",
			};

			return detail;
		}

		/// <summary>
		/// Moves a character-indexed bookmark halfway toward the start of the next page. For
		/// example, 1000 with the next page starting at 1401 gives 1000 + 401 / 2 = 1200. Other
		/// index types, positions outside any page, and bookmarks on the last page come back
		/// unchanged.
		/// </summary>
		private Bookmark ConvertBookmarkIndex(Bookmark bookmark)
		{
			var bookmarkCharacterIndex = bookmark.Index as DotBookEngineCharacterIndex;
			if (bookmarkCharacterIndex == null)
				return bookmark;
			var bookmarkPageIndex = Pager.CharacterIndexToPageIndex(bookmarkCharacterIndex);
			if (bookmarkPageIndex == null || !Pager.HasNext(bookmarkPageIndex))
				return bookmark;
			var nextPageIndex = Pager.Next(bookmarkPageIndex);
			var nextCharacterIndex = Pager.PageIndexToCharacterIndex(nextPageIndex);
			if (nextCharacterIndex == null)
				return bookmark;
			var forwardChars = ((DotBookEngineCharacterIndex)nextCharacterIndex).AbsoluteIndex - bookmarkCharacterIndex.AbsoluteIndex;
			return new Bookmark() { BookmarkId = bookmark.BookmarkId, Type = bookmark.Type, Title = bookmark.Title, Index = new DotBookEngineCharacterIndex(bookmarkCharacterIndex.AbsoluteIndex + forwardChars / 2) };
		}

		/// <summary>
		/// Temporarily sets the original page size, renders page 0 at magnification 1 and encodes
		/// it with the shared thumbnail encoder into a memory stream rewound to the start. The
		/// finally block restores the requested Width and Height, which also marks a reflow.
		/// </summary>
		public Stream GetThumbnail()
		{
			var originalWidth = _renderingSize.Width;
			var originalHeight = _renderingSize.Height;
			try {
				Width = OriginalPageWidth;
				Height = OriginalPageHeight;
				ApplyRenderingSize();
				// If no reflow has produced pages yet, one step of a new reflower supplies the
				// page rendered as page 0.
				if (_pages.Count <= 0) {
					NativeDotBookEngineReflower _reflower = _nativeEngine.Reflow();
					_pages = new List<NativeDotBookEnginePage>
					{
						LockedNext(_reflower, null).NextPage
					};
				}
				Size origSize;
				var image = GetImage(new DotBookEnginePageIndex(0), 1.0, out origSize) as BitmapSource;
				// Null here, whether from a missing bitmap or a non-bitmap image source, means no
				// thumbnail is returned.
				if (image == null)
					return null;
				var encoder = CommonEngineSetting.CreateThumbnailEncoder();
				encoder.Frames.Add(BitmapFrame.Create(image));

				var ms = new MemoryStream();
				encoder.Save(ms);
				ms.Seek(0, SeekOrigin.Begin);
				return ms;
			}
			finally {
				Width = originalWidth;
				Height = originalHeight;
			}
		}

		#endregion

		/// <summary>
		/// Cancelling and disposing under the engine lock means no background reflow step or render
		/// is inside the native engine at that moment. The stream is closed only after the native
		/// engine is disposed.
		/// </summary>
		public void Dispose()
		{
			lock (_nativeEngine) {
				if (_reflowCanceller != null)
					_reflowCanceller.Cancel();
				((IDisposable)_nativeEngine).Dispose();
			}
			_stream.Close();
			if (_bookmarkManager != null) {
				_bookmarkManager.Dispose();
				_bookmarkManager = null;
			}
			if (_annotationManager != null) {
				_annotationManager.Dispose();
				_annotationManager = null;
			}
		}

		#endregion

		#region Implementation of IRenderer

		#region Implementation of IPageLayout

		#region Implementation of IRenderer

		protected bool _isReflowing = false;
		protected LayoutMode _layout;

		public bool IsReflowing
		{
			get { return _isReflowing; }
			set { _isReflowing = value; }
		}

		public event EventHandler ReflowStarted;

		public event EventHandler ReflowCompleted;

		public event EventHandler<PageIndexUpdatedEventArgs> PageIndexUpdated;

		/// <summary>
		/// When settings changed, pages are built synchronously until one starts at or after the
		/// requested character, so that position can be shown at once; the rest are built on a
		/// background task. Each background page is appended through the UI scheduler, so _pages
		/// and _totalCharacters are updated from that scheduler. With nothing changed,
		/// ReflowStarted and ReflowCompleted are raised back to back unless a reflow is already
		/// running.
		/// </summary>
		public void Reflow(ICharacterIndex index = null, TaskScheduler uiTaskScheduler = null, double? magnification = default(double?))
		{
			if (_reflowNeeded) {
				_reflowNeeded = false;
				if (!IsReflowing) {
					IsReflowing = true;
					if (ReflowStarted != null)
						ReflowStarted(this, EventArgs.Empty);
				}

				// Each reflow gets a new list, pager and cache. The background work holds its own
				// list, which lets the continuation tell whether a newer reflow has replaced it.
				var pages = new List<NativeDotBookEnginePage>();
				_pages = pages;
				_pager = new DotBookEnginePager(_pages);
				_pageCache = new LinkedList<CachePair>();
				ApplyRenderingSize();
				var reflower = _nativeEngine.Reflow();
				_reflower = reflower;
				_totalCharacters = 0;
				var pagePair = LockedNext(reflower, null);
				var targetIndex = index as DotBookEngineCharacterIndex;
				// Without a character index the target is 0, so the synchronous loop stops after
				// the first page.
				int requestingTextIndex = targetIndex != null ? targetIndex.AbsoluteIndex : 0;
				while (pagePair.NextPage != null) {
					if (pagePair.CurrentPageEntity != null)
						_totalCharacters += CountCharactersInPage(pagePair.CurrentPageEntity);
					pages.Add(pagePair.NextPage);
					if (pagePair.NextPage.CharacterIndex >= requestingTextIndex) {
						// Stepping once more before breaking leaves pagePair holding the first
						// page the background task adds, plus the entity of the page just added,
						// which that task counts.
						pagePair = LockedNext(reflower, pagePair.NextPage);
						break;
					}
					pagePair = LockedNext(reflower, pagePair.NextPage);
				}

				// Cancelling the previous run's token stops its background loop and skips any page
				// additions it still has queued on the UI scheduler.
				if (_reflowCanceller != null)
					_reflowCanceller.Cancel();
				var nextCanceller = new CancellationTokenSource();
				_reflowCanceller = nextCanceller;
				var cancel = nextCanceller.Token;
				// Without an explicit scheduler, Reflow must run where a synchronization context
				// is current, because FromCurrentSynchronizationContext throws otherwise.
				var scheduler = uiTaskScheduler ?? TaskScheduler.FromCurrentSynchronizationContext();
				Task.Factory.StartNew(delegate() {
					while (pagePair.NextPage != null) {
						cancel.ThrowIfCancellationRequested();
						var pageToAdd = pagePair.NextPage;
						var charactersInPage = pagePair.CurrentPageEntity != null ? CountCharactersInPage(pagePair.CurrentPageEntity) : 0;
						Task.Factory.StartNew(delegate()
						{
							_totalCharacters += charactersInPage;
							pages.Add(pageToAdd);
						}, cancel, TaskCreationOptions.None, scheduler);
						// The cancellation check is repeated under the lock, so a run cancelled by
						// Dispose or a newer reflow while waiting here does not step the reflower
						// again.
						lock (_nativeEngine) {
							cancel.ThrowIfCancellationRequested();
							pagePair = LockedNext(reflower, pagePair.NextPage);
						}
					}
				}, cancel, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith(delegate(Task task)
				{
					// Faults from the background loop are marked handled so they are not rethrown
					// as unobserved task exceptions; a cancelled task has no Exception and passes
					// straight on.
					if (task.Exception != null)
						task.Exception.Flatten().Handle(delegate(Exception e)
						{
							return true;
						});
					// Only the newest reflow may count its last page, clear the flag and raise
					// ReflowCompleted. A cancelled older run ends here without touching state.
					if (pages == _pages) {
						if (pagePair.CurrentPageEntity != null)
							_totalCharacters += CountCharactersInPage(pagePair.CurrentPageEntity);
						_reflowCanceller = null;
						IsReflowing = false;
						if (ReflowCompleted != null)
							ReflowCompleted(this, EventArgs.Empty);
					}
				}, scheduler);
			}
			else {
				// When a reflow is already in progress nothing is raised here, since that run
				// raises its own completion.
				if (!IsReflowing) {
					IsReflowing = true;
					if (ReflowStarted != null)
						ReflowStarted(this, EventArgs.Empty);
					IsReflowing = false;
					if (ReflowCompleted != null)
						ReflowCompleted(this, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// For comics the requested size is shrunk on one axis to the original page's aspect ratio.
		/// A request 0 to 1 units below the original in both directions snaps to it, for example
		/// 719.6 by 1023.2 becomes 720 by 1024. A 1000 by 1000 request against 720 by 1024 has
		/// ratio 1 below 1.42, so width becomes 1000 * 720 / 1024 = 703.125.
		/// </summary>
		private void ApplyRenderingSize()
		{
			var size = _renderingSize;
			if (Layout == LayoutMode.AlwaysTwo) {
				if (Math.Abs((double)OriginalPageWidth - size.Width - 0.5) <= 0.5 &&
					Math.Abs((double)OriginalPageHeight - size.Height - 0.5) <= 0.5) {
					size.Width  = OriginalPageWidth;
					size.Height = OriginalPageHeight;
				} else if ((size.Height / size.Width) < ((double)OriginalPageHeight / (double)OriginalPageWidth))
					size.Width = size.Height * OriginalPageWidth / OriginalPageHeight;
				else
					size.Height = size.Width * OriginalPageHeight / OriginalPageWidth;
			}
			_nativeEngine.RenderingSize = size;
		}

		private NativeDotBookEnginePageEntity LockedEntitize(NativeDotBookEnginePage page)
		{
			lock (_nativeEngine)
				return page.Entitize();
		}

		/// <summary>
		/// Steps the reflower once under the engine lock; Reflow passes null to obtain the first
		/// page.
		/// </summary>
		private ReflowNextPair LockedNext(NativeDotBookEngineReflower reflower, NativeDotBookEnginePage page)
		{
			lock (_nativeEngine) {
				NativeDotBookEnginePageEntity currentPageEntity = null;
				NativeDotBookEnginePage nextPage = null;
				reflower.Next(page, ref currentPageEntity, ref nextPage);
				return new ReflowNextPair { NextPage = nextPage, CurrentPageEntity = currentPageEntity, };
			}
		}

		/// <summary>
		/// With useCache true a cached entity is returned as is; with false any cached one is
		/// dropped and a fresh entity is built. A new entity is appended and the oldest are removed
		/// to keep four. The cache reference is read once, so a reflow that swaps in a new cache
		/// during the call only changes the old one.
		/// </summary>
		private NativeDotBookEnginePageEntity GetPageEntity(IPageIndex index, bool useCache)
		{
			var localCache = _pageCache;
			lock (localCache) {
				foreach (var pair in localCache)
				{
					if (pair.Index == index.PageIndex) {
						if (useCache)
							return pair.PageEntity;
						else
							localCache.Remove(pair);
						break;
					}
				}
			}

			var entity = LockedEntitize(_pages[index.PageIndex]);
			lock (localCache) {
				localCache.AddLast(new CachePair() { Index = index.PageIndex, PageEntity = entity });

				while (localCache.Count > 4)
					localCache.RemoveFirst();
			}
			return entity;
		}

		/// <summary>
		/// An empty page counts 0. Only one trailing space is removed, so a page ending in two
		/// spaces still counts one of them.
		/// </summary>
		private static int CountCharactersInPage(NativeDotBookEnginePageEntity pageEntity)
		{
			int counting = pageEntity.CharacterElements.Length;
			var lastChar = pageEntity.CharacterElements.LastOrDefault();
			if (lastChar != null && lastChar.Unicode == ' ')
				counting -= 1; // 공백 문자 무시.
			return counting;
		}

		private static Rect rect(Native.Rect rect)
		{
			return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Changing Layout marks no reflow; Capability follows at once, but margins and fitting
		/// change only when Margin is next set or ApplyRenderingSize next runs.
		/// </summary>
		public LayoutMode Layout
		{
			get { return _layout; }
			set { _layout = value; }
		}

		#endregion

		#region Implementation of IPageImage

		/// <summary>
		/// Renders a fresh entity into a context sized to the native rendering size times
		/// magnification; imageSize stays Size.Empty when no bitmap comes back.
		/// </summary>
		public ImageSource GetImage(IPageIndex pageIndex, double magnification, out Size imageSize)
		{
			imageSize = Size.Empty;

			var renderingSize = _nativeEngine.RenderingSize;
			using (var context = new RenderContext(renderingSize.Width * magnification, renderingSize.Height * magnification))
			{
				context.SetMagnification(magnification);
				var pageEntity = GetPageEntity(pageIndex, false);
				lock (_nativeEngine)
					pageEntity.Render(context);

				var image = context.GetBitmapSource();
				if (image != null) {
					imageSize = new Size(image.Width, image.Height);
				}
				return image;
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Returns the native rendering size after any comic fitting, the same for every page.
		/// </summary>
		public Size GetImageRect(IPageIndex pageIndex)
		{
			return new Size() { Width = _nativeEngine.RenderingSize.Width, Height = _nativeEngine.RenderingSize.Height };
		}

		public PageLayoutPosition GetLayout(IPageIndex pageIndex)
		{
			return PageLayoutPosition.Auto;
		}

		/// <summary>
		/// Same rendering as the other overload, except that a null entity yields the context's
		/// bitmap with nothing drawn.
		/// </summary>
		public ImageSource GetImage(IPageIndex pageIndex, double magnification, PageImageHint hint)
		{
			var renderingSize = _nativeEngine.RenderingSize;
			using (var context = new RenderContext(renderingSize.Width * magnification, renderingSize.Height * magnification))
			{
				context.SetMagnification(magnification);
				var pageEntity = GetPageEntity(pageIndex, false);
				if (pageEntity != null)
				{
					lock (_nativeEngine)
						pageEntity.Render(context);
				}

				return context.GetBitmapSource();
			}
		}

		#endregion

		#region class DotBookEnginePageIndex

		/// <summary>
		/// Zero-based page number stored as decimal text; Deserialize uses int.Parse, so text that
		/// is not an integer throws.
		/// </summary>
		protected class DotBookEnginePageIndex : IPageIndex
		{
			public DotBookEnginePageIndex(int pageIndex)
			{
				PageIndex = pageIndex;
			}

			#region Implementation of IComparable<in IPageIndex>

			public int CompareTo(IPageIndex other)
			{
				return PageIndex.CompareTo(other.PageIndex);
			}

			#endregion

			#region Implementation of IPageIndex

			public int PageIndex { get; protected set; }

			public string Serialize()
			{
				return PageIndex.ToString();
			}

			public void Deserialize(string serializedData)
			{
				PageIndex = int.Parse(serializedData);
			}

			#endregion
		}

		#endregion

		#region class DotBookEngineCharacterIndex

		/// <summary>
		/// Absolute character position in the native content; it sorts before any other index type
		/// and keeps its previous value when deserialized text is not an integer.
		/// </summary>
		protected class DotBookEngineCharacterIndex : ICharacterIndex
		{
			public DotBookEngineCharacterIndex() : this(0) { }
			public DotBookEngineCharacterIndex(int absoluteIndex)
			{
				AbsoluteIndex = absoluteIndex;
			}

			#region Implementation of IComparable<in ICharacterIndex>

			public int CompareTo(ICharacterIndex other)
			{
				var otherPoint = other as DotBookEngineCharacterIndex;
				if (otherPoint == null)
					return 1; // 일단 우리 뒤로 보내.
				return AbsoluteIndex.CompareTo(otherPoint.AbsoluteIndex);
			}

			#endregion

			#region Implementation of ICharacterIndex

			public int AbsoluteIndex { get; protected set; }

			/// <summary>
			/// The version is fixed at 1, assignments are ignored, and Upgrade reports that nothing
			/// changed.
			/// </summary>
			public int Version
			{
				get { return 1; }
				set { }
			}
			public string Serialize()
			{
				return AbsoluteIndex.ToString();
			}

			public void Deserialize(string serializedData)
			{
				Deserialize(serializedData, Version);
			}

			public void Deserialize(string serializedData, int version)
			{
				int index;
				if (int.TryParse(serializedData, out index))
				{
					AbsoluteIndex = index;
				}
			}

			public bool Upgrade()
			{
				return false;
			}

			#endregion
		}

		#endregion

		#region class DotBookEnginePager

		/// <summary>
		/// Holds the engine's page list by reference, so pages appended by a running reflow are
		/// reachable without rebuilding the pager.
		/// </summary>
		protected class DotBookEnginePager : IPager
		{
			protected List<NativeDotBookEnginePage> _pages;
			public DotBookEnginePager(List<NativeDotBookEnginePage> pages)
			{
				_pages = pages;
			}

			public IPageIndex FirstPage()
			{
				return _pages.Count <= 0 ? null : new DotBookEnginePageIndex(0);
			}

			public bool HasNext(IPageIndex currentIndex)
			{
				return currentIndex.PageIndex + 1 < _pages.Count;
			}

			public IPageIndex Next(IPageIndex currentIndex)
			{
				int indexValue = currentIndex.PageIndex;
				if (indexValue + 1 >= _pages.Count)
					return null;
				return new DotBookEnginePageIndex(indexValue + 1);
			}

			public bool HasPrev(IPageIndex currentIndex)
			{
				return currentIndex.PageIndex > 0;
			}

			public IPageIndex Prev(IPageIndex currentIndex)
			{
				int indexValue = currentIndex.PageIndex;
				if (indexValue <= 0)
					return null;
				return new DotBookEnginePageIndex(indexValue - 1);
			}

			public IPageIndex CreatePageIndex(int index)
			{
				return index < 0 || index >= _pages.Count ? null : new DotBookEnginePageIndex(index);
			}

			public ICharacterIndex PageIndexToCharacterIndex(IPageIndex src)
			{
				var index = src.PageIndex;
				return index < 0 || index >= _pages.Count ? null : new DotBookEngineCharacterIndex(_pages[index].CharacterIndex);
			}

			/// <summary>
			/// A position maps to the page before the first page that starts after it; for example
			/// starts 0, 500 and 900 with position 600 give page 1. Positions at or past the last
			/// start fall to the last page, except int.MaxValue, which gives null, as do other
			/// index types and an empty list.
			/// </summary>
			public IPageIndex CharacterIndexToPageIndex(ICharacterIndex src)
			{
				var dotIndex = src as DotBookEngineCharacterIndex;
				if (dotIndex != null) {
					var absIndex = dotIndex.AbsoluteIndex;
					for (int i = 0; i + 1 < _pages.Count; ++i)
						if (_pages[i+1].CharacterIndex > absIndex)
							return new DotBookEnginePageIndex(i);
					if (_pages.Count > 0) {
						const int lastCharacterIndex = int.MaxValue;
						if (absIndex < lastCharacterIndex)
							return new DotBookEnginePageIndex(_pages.Count - 1);
					}
				}
				return null;
			}
		}

		#endregion

		#region class DotBookEngineSearchEngine

		/// <summary>
		/// Wraps the native forward search. Start indices are cast directly to
		/// DotBookEngineCharacterIndex, so other index types throw.
		/// </summary>
		protected class DotBookEngineSearchEngine : ISearchEngine
		{
			protected NativeDotBookEngine _nativeEngine;
			public DotBookEngineSearchEngine(NativeDotBookEngine nativeEngine)
			{
				_nativeEngine = nativeEngine;
			}

			public bool HighlightAlreadyDrawn
			{
				get { return false; }
			}

			public ICharacterIndex BeginSearch(string text, ICharacterIndex start)
			{
				var index = _nativeEngine.SearchForward(text, ((DotBookEngineCharacterIndex)start).AbsoluteIndex);
				return index < 0 ? null : new DotBookEngineCharacterIndex(index);
			}

			public ICharacterIndex SearchNext(string text, ICharacterIndex start)
			{
				// Starting one past the previous hit keeps the same match from being found again.
				var searchStart = ((DotBookEngineCharacterIndex)start).AbsoluteIndex + 1;
				var index = _nativeEngine.SearchForward(text, searchStart);
				return index < 0 ? null : new DotBookEngineCharacterIndex(index);
			}

			public ICharacterIndex SearchPrev(string text, ICharacterIndex start)
			{
				// Repeats forward searches from the start of the book and keeps the last hit at or
				// before one character before start. It stops when a hit lies past that target,
				// nothing is found, or a hit comes back before the search position. Example: hits
				// 10, 40 and 90 with start 60 give target 59; 10 and 40 are kept, 90 ends the
				// loop, and 40 is returned.
				var targetAbsIndex = Math.Max(((DotBookEngineCharacterIndex)start).AbsoluteIndex - 1, 0);

				int nextSearchingIndex = 0;
				int currentFoundIndex = -1;
				int prevFoundIndex = -1;
				while (true)
				{
					currentFoundIndex = _nativeEngine.SearchForward(text, nextSearchingIndex);
					if (targetAbsIndex < currentFoundIndex || currentFoundIndex < 0 || currentFoundIndex < nextSearchingIndex)
						break;
					prevFoundIndex = currentFoundIndex;
					nextSearchingIndex = currentFoundIndex + 1;
				}
				return prevFoundIndex < 0 ? null : new DotBookEngineCharacterIndex(prevFoundIndex);
			}

			/// <summary>
			/// Every search above runs to completion inside the call, so there is nothing here to
			/// cancel.
			/// </summary>
			public void CancelSearch()
			{
			}
		}

		#endregion
	}
}
