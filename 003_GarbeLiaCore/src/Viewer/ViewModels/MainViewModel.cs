/*
 * Runs the main ebook viewer window. It opens a file, builds a reader and an engine for it, and
 * exposes reading state, display settings, search, navigation history, the table of contents,
 * bookmarks and annotations to WPF bindings and commands. Loading happens in stages: settings are
 * read in a separate task, the reader and engine are created on the UI thread, bookmarks and
 * annotations are warmed up on the thread pool, and a reflow runs before the saved or first page
 * is shown. Display settings go first into the current PageViewModel and then, through a debounced
 * reflow, into the engine; reflow events from the engine are posted back to a captured dispatcher.
 * The reading position is kept both as a page index and as a character index, so it can be
 * restored after a reflow changes the page count. Releasing the engine, which Load and Dispose
 * both do, saves settings, the last page, bookmarks and annotations before the engine is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.EPUB;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PDF;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Behaviors;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.Properties;
using GarbeLia.Core.Viewer.ViewModels.Dialog;
using GarbeLia.Core.Viewer.ViewModels.Page;
using FlowDirection = GarbeLia.Core.Ebook.Engine.FlowDirection;

namespace GarbeLia.Core.Viewer.ViewModels
{
    /// <summary>
    /// Implements IViewer, IBookmark and IPageInfo, and registers itself with Controller for the
    /// first two in its constructor. An instance holds at most one reader and one engine at a time.
    /// It must be disposed so that state is saved and render caches are released.
    /// </summary>
    class MainViewModel : ViewModelBase, IViewer, IBookmark, IPageInfo, IDisposable
    {
        /// <summary>
        /// Number of FontScaleInt steps per 1.0 of FontScale. For example, a slider value of 15
        /// becomes a scale of 1.5 and the tooltip "150%".
        /// </summary>
        public const int UI_FONT_SCALE_UNIT = 10;
        /// <summary>
        /// Number of MagnificationInt steps per 1.0 of Magnification. For example, a command
        /// parameter of "20" becomes a magnification of 2.0.
        /// </summary>
        public const int UI_MAGNIFICATION_UNIT = 10;
        /// <summary>
        /// Page label used for table of contents, bookmark and annotation entries while the engine
        /// is reflowing, or when a position cannot be mapped to a page. BookmarkPageComparer never
        /// merges two entries that carry this label.
        /// </summary>
        public const string REFLOWING_BOOKMARK_TITLE = "P *";
        /// <summary>
        /// Debounce window for ReflowWithWait, which sleeps in 100 ms slices, five of them for 500.
        /// It is also the delay before LoadTableOfContents re-raises its notifications while a book
        /// is still loading and reflowing.
        /// </summary>
        private const long REFLOW_WAIT_MILLISECONDS = 500;

        /// <summary>
        /// Token source of the pending debounced reflow. Each ReflowWithWait call replaces it, and
        /// CancelReflow cancels it, so only the most recent request in a burst goes on to reflow.
        /// </summary>
        private CancellationTokenSource _reflowTS = null;
        /// <summary>
        /// Set when a reflow request arrives while the engine is already reflowing.
        /// OnReflowCompleted checks it and starts one more debounced reflow, so the latest settings
        /// are not lost.
        /// </summary>
        private bool _reflowNeeded = false;
        /// <summary>
        /// Dispatcher of the thread that created the view model; ReflowWithWait refreshes it.
        /// Engine events that may fire on other threads post their UI work through it, and each
        /// handler gives up if it is null.
        /// </summary>
        private Dispatcher _dispatcher = null;


        /// <summary>
        /// Registers this instance with Controller as both viewer and bookmark target. It refreshes
        /// the bookmark toggle whenever the page changes, and captures the creating thread's
        /// dispatcher for later marshalling.
        /// </summary>
        public MainViewModel()
        {
            Controller.Viewer = this;
            Controller.Bookmark = this;
            this.CurrentIndexChanged += this.OnCurrentIndexChanged;
            this._dispatcher = Dispatcher.CurrentDispatcher;
        }


        #region Properties
        /// <summary>
        /// When true, Load starts at the first page instead of the saved last page.
        /// OnReflowCompleted also honours this flag on the first reflow completion after loading.
        /// </summary>
        private bool _bForceStart = false;

        private Window _window;
        /// <summary>
        /// Falls back to the application's main window when Load was not given one. LoadSetting
        /// resizes this window and SaveSetting reads its size.
        /// </summary>
        private Window HostWindow
        {
            get
            {
                return _window ?? Application.Current.MainWindow;
            }
            set
            {
                _window = value;
            }
        }

        private ICommonDialog _dialog = null;
        /// <summary>
        /// Current dialog content, where null means no dialog is shown. ShowMessage and the
        /// annotation editors set it, and CloseDialog clears it.
        /// </summary>
        public ICommonDialog Dialog
        {
            get { return _dialog; }
            private set
            {
                _dialog = value;
                this.RaisePropertyChanged(() => this.Dialog);
            }
        }

        private IReader _reader = null;
        /// <summary>
        /// Assigning a new reader disposes the previous one first, so the view model keeps at most
        /// one reader open.
        /// </summary>
        private IReader Reader
        {
            get { return _reader; }
            set
            {
                if (_reader != null) _reader.Dispose();
                _reader = value;
            }
        }

        private IEngine _engine = null;
        /// <summary>
        /// Assigning an engine rebuilds everything that depends on it: the position, history, page
        /// view model, applied settings, capability flags and command states.
        /// </summary>
        private IEngine Engine
        {
            get { return _engine; }
            set
            {
                // The position and history are reset before the switch, because page and character
                // indexes from the old book mean nothing to the new one.
                this.CurrentIndex = null;
                this._history.Clear();

                _engine = value;
                if (_engine != null)
                {
                    // The engine is initialised with the current viewport size and font before
                    // anything else queries it, since later steps read its TextDirection and
                    // capabilities.
                    _engine.Init(this.Width, this.Height, this.Font);

                    var epub = _engine as EPUBEngine;
                    if (epub != null)
                    {
                        // Because && binds tighter than ||, an EPUB in Omf layout is accepted only
                        // when the Omf capability is on, and any other EPUB layout needs the Epub
                        // capability. For example, Epub on, Omf off and layout Omf gives false ||
                        // false, so the load fails.
                        if (!(EbookFormatCapabilityProvider.Capability.Epub && epub.Layout != LayoutMode.Omf ||
                            EbookFormatCapabilityProvider.Capability.Omf && epub.Layout == LayoutMode.Omf))
                        {
                            throw new NotSupportedFormatException(Resources.ErrorUnknownEbookFormat);
                        }
                    }
                    // If the engine forbids changing text direction, the book's own direction is
                    // forced. The next block then copies the engine's direction into the shared
                    // field without going through SetTextDirection.
                    if (!CanChangeTextDirection)
                    {
                        this.UseDefaultContentTextDirection = true;
                    }

                    if (this.UseDefaultContentTextDirection)
                    {
                        _textDirection = _engine.TextDirection;
                        this.RaisePropertyChanged(() => this.TextDirection);
                        this.RaisePropertyChanged(() => this.IsPageDirectionRightToLeft);
                    }

                    // These subscriptions are removed again in ReleaseEngine, which keeps the old
                    // engine's events from reaching this view model after a switch.
                    if (this._engine.BookmarkManager != null)
                    {
                        this._engine.BookmarkManager.BookmarkUpdated += this.OnBookmarkUpdated;
                    }
                    if (this._engine.AnnotationManager != null)
                    {
                        this._engine.AnnotationManager.AnnotationUpdated += this.OnAnnotationUpdated;
                    }
                }

                // The page view model is chosen only after the engine is set, because
                // GetPageViewModel returns null without an engine and depends on its layout
                // capabilities.
                this.PageViewModel = GetPageViewModel();

                if (_traceZoomCommand != null) _traceZoomCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.TraceZoomCommand);

                // All settings are pushed into the new page view model without updating engine
                // state. The reflow is left to Load, which calls Reflow after the warm-up.
                this.ApplyAll(false);

                this.RaisePropertyChanged(() => this.PageTransition);
                this.RaisePropertyChanged(() => this.TextDirection);
                this.RaisePropertyChanged(() => this.TotalPages);
                this.RaisePropertyChanged(() => this.TotalCharacters);
                this.RaisePropertyChanged(() => this.CurrentPageNum);
                this.RaisePropertyChanged(() => this.HasLayoutCapability);
                this.RaisePropertyChanged(() => this.IsPageDirectionRightToLeft);
                this.RaisePropertyChanged(() => this.CanChangePageLayoutVer1_5);
                this.RaisePropertyChanged(() => this.CanChangePageTransition);
                this.RaisePropertyChanged(() => this.CanChangePageEffect);
                this.RaisePropertyChanged(() => this.CanChangeIgnorePageBreak);
                this.RaisePropertyChanged(() => this.CanChangeNombre);
                this.RaisePropertyChanged(() => this.CanChangeTextDirection);
                this.RaisePropertyChanged(() => this.CanChangeMargin);
                this.RaisePropertyChanged(() => this.MagnificationVisibleFlg);

                this.RaisePropertyChanged(() => this.HasSearchEngine);
                if (_searchStartCommand != null) _searchStartCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.SearchStartCommand);
                if (_searchEndCommand != null) _searchEndCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.SearchEndCommand);
                if (_searchNextCommand != null) _searchNextCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.SearchNextCommand);
                if (_searchPrevCommand != null) _searchPrevCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.SearchPrevCommand);

                if (_retryOnErrorsCommand != null) _retryOnErrorsCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.RetryOnErrorsCommand);
            }
        }

        private FontCollection _font = null;
        private FontCollection Font
        {
            get
            {
                // Lazily takes the first font collection from the provider and caches it. It stays
                // null if the provider returns none, and that null is what Engine.Init receives.
                return _font ?? (_font = FontListProvider.Factory.Get().GetFonts().FirstOrDefault());
            }
        }

        /// <summary>
        /// False until an engine is loaded; after that it reflects the engine's capability.
        /// </summary>
        public bool HasLayoutCapability
        {
            get
            {
                if (Engine == null) return false;
                return Engine.Capability.HasLayoutCapability;
            }
        }

        /// <summary>
        /// Reads and writes RenderOptions.ProcessRenderMode, a WPF setting for the whole process.
        /// Turning this off therefore forces software rendering for every window, not only the
        /// viewer.
        /// </summary>
        public bool UseHWRendering
        {
            get
            {
                return !(RenderOptions.ProcessRenderMode == RenderMode.SoftwareOnly);
            }
            set
            {
                if (value)
                {
                    RenderOptions.ProcessRenderMode = RenderMode.Default;
                }
                else
                {
                    RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                }
                this.RaisePropertyChanged(() => this.UseHWRendering);
            }
        }

        /// <summary>
        /// Created for each opened file in PrepareLoading. It stays null before the first load,
        /// which is why SaveSetting checks it.
        /// </summary>
        private SettingManager SettingManager { get; set; }

        private PageViewModel _pageVM = null;
        /// <summary>
        /// Replacing the page view model disposes the old one first, then gives the new one the
        /// current size without touching engine state. It also refreshes trace-zoom state, because
        /// that state is derived from the page view model's type.
        /// </summary>
        public PageViewModel PageViewModel
        {
            get { return _pageVM; }
            set
            {
                if (_pageVM != null)
                {
                    _pageVM.Dispose();
                    _pageVM = null;
                }

                _pageVM = value;
                this.ApplyWidth(false);
                this.ApplyHeight(false);
                this.RaisePropertyChanged(() => this.PageViewModel);

                this.RaisePropertyChanged(() => this.IsTraceZoomMode);
                if (_goToNextTraceZoomAnchorCommand != null) _goToNextTraceZoomAnchorCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.GoToNextTraceZoomAnchorCommand);
                if (_goToPrevTraceZoomAnchorCommand != null) _goToPrevTraceZoomAnchorCommand.RaiseCanExecuteChanged();
                this.RaisePropertyChanged(() => this.GoToPrevTraceZoomAnchorCommand);
            }
        }

        private bool _isLoading = false;
        /// <summary>
        /// Guards Load against overlapping loads. It is cleared by every completion path: success,
        /// reflow error, warm-up error and HandleLoadError.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; this.RaisePropertyChanged(() => this.IsLoading); }
        }

        private int _seekbarPos = 0;
        public int SeekbarPos
        {
            get { return _seekbarPos; }
            set { _seekbarPos = value; this.RaisePropertyChanged(() => this.SeekbarPos); }
        }

        DelegateCommand _retryOnErrorsCommand;
        /// <summary>
        /// Retry only clears Error. It is enabled only while an engine exists, so a failed load
        /// with no engine leaves it disabled.
        /// </summary>
        public ICommand RetryOnErrorsCommand
        {
            get
            {
                return _retryOnErrorsCommand ?? (_retryOnErrorsCommand = new DelegateCommand(
                    () => { this.RetryOnErrors(); },
                    () => this.CanRetryOnErrors()));
            }
        }

        private void RetryOnErrors()
        {
            this.Error = null;
        }

        private bool CanRetryOnErrors()
        {
            return this.Engine != null;
        }
        #endregion



        #region Event

        /// <summary>
        /// Raised from the CurrentIndex setter. Its arguments carry the index that was current
        /// before the change.
        /// </summary>
        public event EventHandler<CurrentIndexChangedEventArgs> CurrentIndexChanged;
        public event EventHandler TitleChanged;
        public event EventHandler PageEffectChanged;
        public event EventHandler NombreStateChanged;

        #endregion



        #region IBookInfo

        private string _title = null;
        /// <summary>
        /// Setting the title also raises TitleChanged, so listeners outside the binding system can
        /// follow it.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged(() => this.Title);
                if (this.TitleChanged != null) this.TitleChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion



        #region IPageInfo

        private IPageIndex _currentIndex;
        public IPageIndex CurrentIndex
        {
            get { return _currentIndex; }
            // Every position change recomputes CurrentCharacterIndex from the engine's pager. That
            // character index is the anchor that survives a reflow, while page indexes can shift.
            set
            {
                // The previous index is captured before overwriting, so
                // CurrentIndexChangedEventArgs can report where the reader came from.
                var forward = _currentIndex;
                _currentIndex = value;
                this.RaisePropertyChanged(() => CurrentPageNum);
                if (this.CurrentIndexChanged != null)
                {
                    this.CurrentIndexChanged.Invoke(this, new CurrentIndexChangedEventArgs(forward));
                }

                // With no engine or no page, the character anchor is cleared too. A later reflow
                // then falls back to the last-page bookmark or the first page.
                if (this.Engine == null || this._currentIndex == null)
                {
                    this.CurrentCharacterIndex = null;
                    return;
                }
                this.CurrentCharacterIndex = this.Engine.Pager.PageIndexToCharacterIndex(this._currentIndex);
            }
        }

        /// <summary>
        /// Reflow-stable copy of the current position. OnReflowCompleted and ReflowWithWait use it
        /// to find the same text after the page count changes.
        /// </summary>
        private ICharacterIndex CurrentCharacterIndex { get; set; }

        /// <summary>
        /// One-based page number for display; 0 when nothing is shown. Setting 5, for example,
        /// creates page index 4 and jumps there, pushing history and clearing any search. Without
        /// an engine the assignment is ignored.
        /// </summary>
        public int CurrentPageNum
        {
            get
            {
                if (this.CurrentIndex == null) return 0;
                return this.CurrentIndex.PageIndex + 1;
            }
            set
            {
                if (Engine != null)
                {
                    var index = Engine.Pager.CreatePageIndex(value - 1);
                    this.PageJump(index, true, false);
                }
            }
        }

        public int TotalPages
        {
            get
            {
                if (this.Engine == null) return 0;
                return this.Engine.TotalPage;
            }
        }

        /// <summary>
        /// Zero without an engine; otherwise the engine's character count.
        /// </summary>
        public long TotalCharacters
        {
            get
            {
                return this.Engine == null ? 0 : this.Engine.TotalCharacters;
            }
        }

        private double _width = 0;
        /// <summary>
        /// Each separate width or height change updates engine state, which schedules a debounced
        /// reflow. SetSize avoids doing that twice.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                this.ApplyWidth(true);
            }
        }

        private double _height = 0;
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                this.ApplyHeight(true);
            }
        }

        private bool _tableOfContentsTabIsChecked = false;
        public bool TableOfContentsTabIsChecked
        {
            get { return _tableOfContentsTabIsChecked; }
            set { _tableOfContentsTabIsChecked = value; this.RaisePropertyChanged(() => this.TableOfContentsTabIsChecked); }
        }

        private bool _bookmarkListTabIsChecked = false;
        public bool BookmarkListTabIsChecked
        {
            get { return _bookmarkListTabIsChecked; }
            set { _bookmarkListTabIsChecked = value; this.RaisePropertyChanged(() => this.BookmarkListTabIsChecked); }
        }

        private bool _annotationListTabIsChecked = false;
        public bool AnnotationListTabIsChecked
        {
            get { return _annotationListTabIsChecked; }
            set { _annotationListTabIsChecked = value; this.RaisePropertyChanged(() => this.AnnotationListTabIsChecked); }
        }

        /// <summary>
        /// Used by jump actions from the side lists to close the matching tab after navigating.
        /// </summary>
        public void TableOfContentsJumpToClose()
        {
            this.TableOfContentsTabIsChecked = false;
        }

        public void BookmarkListJumpToClose()
        {
            this.BookmarkListTabIsChecked = false;
        }

        public void AnnotationListJumpToClose()
        {
            this.AnnotationListTabIsChecked = false;
        }

        /// <summary>
        /// Sets both dimensions before applying them. Only the height step updates engine state, so
        /// a resize triggers one reflow instead of two.
        /// </summary>
        public void SetSize(double Width, double Height)
        {
            this._width = Width;
            this._height = Height;
            this.ApplyWidth(false);
            this.ApplyHeight(true);
        }

        #endregion

        #region Magnification

        public int FontScaleInt
        {
            get { return _fontScaleInt; }
            // Slider-facing integer scale. Setting 12, for example, assigns FontScale 1.2, whose
            // setter recomputes this field and applies the scale.
            set
            {
                _fontScaleInt = value;
                this.FontScale = _fontScaleInt / (double)MainViewModel.UI_FONT_SCALE_UNIT;
                this.RaisePropertyChanged(() => this.FontScaleInt);
            }
        }

        private int _fontScaleInt = MainViewModel.UI_FONT_SCALE_UNIT;
        private double _fontScale = 1.0;
        /// <summary>
        /// Stores the scale, derives the integer and tooltip, and then applies the scale with an
        /// engine update. For 1.5: _fontScaleInt = (int)(1.5 * 10) = 15, and the tooltip is 15 * 10
        /// = "150%".
        /// </summary>
        public double FontScale
        {
            get { return this._fontScale; }
            set
            {
                this._fontScale = value;
                this._fontScaleInt = (int)(this._fontScale * MainViewModel.UI_FONT_SCALE_UNIT);
                this._fontScaleToolTip = (this._fontScaleInt * MainViewModel.UI_FONT_SCALE_UNIT).ToString() + "%";

                this.ApplyFontScale(true);
                this.RaisePropertyChanged(() => this.FontScale);
                this.RaisePropertyChanged(() => this.FontScaleInt);
                this.RaisePropertyChanged(() => this.FontScaleToolTip);
            }
        }

        private string _fontScaleToolTip = string.Empty;
        public string FontScaleToolTip
        {
            get { return this._fontScaleToolTip; }
        }

        DelegateCommand<string> _magnificationCommand;
        public ICommand MagnificationCommand
        {
            get
            {
                return _magnificationCommand ?? (_magnificationCommand = new DelegateCommand<string>(
                    (param) =>
                    {
                        // The parameter must be an integer string; int.Parse throws on anything
                        // else. For example, "15" gives a magnification of 1.5.
                        this.MagnificationInt = int.Parse(param);
                    }));
            }
        }

        public int MagnificationInt
        {
            get { return _magnificationInt; }
            // Setting the integer value passes through Magnification, whose setter recomputes this
            // field from the double and applies it.
            set
            {
                _magnificationInt = value;
                this.Magnification = _magnificationInt / (double)MainViewModel.UI_MAGNIFICATION_UNIT;
                this.RaisePropertyChanged(() => this.MagnificationInt);
            }
        }

        private int _magnificationInt = MainViewModel.UI_MAGNIFICATION_UNIT;
        private double _magnification = MainViewModel.UI_MAGNIFICATION_UNIT / (double)MainViewModel.UI_MAGNIFICATION_UNIT;
        public double Magnification
        {
            get { return this._magnification; }
            // Unlike the other display settings, this also renders immediately, in addition to the
            // debounced engine update scheduled by ApplyMagnification(true).
            set
            {
                this._magnification = value;
                this._magnificationInt = (int)(this._magnification * MainViewModel.UI_MAGNIFICATION_UNIT);
                this.ApplyMagnification(true);
                Render();
                this.RaisePropertyChanged(() => this.Magnification);
                this.RaisePropertyChanged(() => this.MagnificationInt);
            }
        }
        #endregion

        /// <summary>
        /// The getter ignores the stored value and reports whether a page view model exists. A
        /// value written through the setter only lasts until the next read.
        /// </summary>
        public bool MagnificationVisibleFlg
        {
            get
            {
                if (this._pageVM == null)
                {
                    this._magnificationVisibleFlg = false;
                }
                else
                {
                    this._magnificationVisibleFlg = true;
                }
                return this._magnificationVisibleFlg;
            }
            set
            {
                this._magnificationVisibleFlg = value;
                this.RaisePropertyChanged(() => this.MagnificationVisibleFlg);
            }
        }
        private bool _magnificationVisibleFlg = true;

        private SpacingLevel _lineSpacing;
        public SpacingLevel LineSpacing
        {
            get { return this._lineSpacing; }
            set
            {
                this._lineSpacing = value;
                this.ApplyLineSpacing(true);
                this.RaisePropertyChanged(() => this.LineSpacing);
            }
        }

        private SpacingLevel _margin;
        /// <summary>
        /// Choosing a margin also sets line spacing to the matching level: Small to Small, Large to
        /// Large, anything else to Medium. LoadSetting therefore assigns LineSpacing after Margin,
        /// so the saved spacing is kept.
        /// </summary>
        public SpacingLevel Margin
        {
            get { return this._margin; }
            set
            {
                this._margin = value;
                this.ApplyMargin(true);

                if (this._margin == SpacingLevel.Small)
                {
                    this.LineSpacing = SpacingLevel.Small;
                }
                else if (this._margin == SpacingLevel.Large)
                {
                    this.LineSpacing = SpacingLevel.Large;
                }
                else
                {
                    this.LineSpacing = SpacingLevel.Medium;
                }

                this.RaisePropertyChanged(() => this.Margin);
            }
        }

        /// <summary>
        /// True without an engine, so the control stays usable before a book is open.
        /// </summary>
        public bool CanChangeMargin
        {
            get
            {
                return Engine == null || Engine.Capability.CanChangeMargin;
            }
        }

        /// <summary>
        /// Static, so every MainViewModel instance shares one text direction.
        /// </summary>
        public static FlowDirection _textDirection;
        public FlowDirection TextDirection
        {
            get { return MainViewModel._textDirection; }
            set
            {
                SetTextDirection(value, true);
            }
        }

        /// <summary>
        /// Changing to a different direction marks the choice as the user's own rather than the
        /// book's default. The apply flag lets callers that are syncing from the engine skip
        /// another engine update.
        /// </summary>
        private void SetTextDirection(FlowDirection direction, bool apply)
        {
            if (_textDirection != direction)
            {
                this.UseDefaultContentTextDirection = false;
            }
            _textDirection = direction;

            if (apply)
            {
                this.ApplyTextDirection(true);
            }
            this.RaisePropertyChanged(() => this.TextDirection);
            this.RaisePropertyChanged(() => this.IsPageDirectionRightToLeft);
        }

        public bool CanChangeTextDirection
        {
            get
            {
                return Engine == null || Engine.Capability.CanChangeTextDirection;
            }
        }

        private bool _useDefaultContentTextDirection = false;
        /// <summary>
        /// When true, a newly set engine overrides TextDirection with the book's own direction. It
        /// is loaded from and saved to the viewer settings.
        /// </summary>
        private bool UseDefaultContentTextDirection
        {
            get
            {
                return this._useDefaultContentTextDirection;
            }
            set
            {
                this._useDefaultContentTextDirection = value;
            }
        }

        /// <summary>
        /// Reports right-to-left before any engine exists; after that it follows the engine's page
        /// direction.
        /// </summary>
        public bool IsPageDirectionRightToLeft
        {
            get
            {
                if (this.Engine == null)
                {
                    return true;
                }
                return this.Engine.PageDirection == FlowDirection.RightToLeft;
            }
        }

        private PageEffect _pageEffect = PageEffect.None;
        public PageEffect PageEffect
        {
            // If ViewerCustomInfo.CanIgnoreOMFCapability is off, an engine that disables page
            // effects always yields None. If it is on, None is forced only when the Omf capability
            // is also off. Otherwise the stored user choice is returned.
            get
            {
                if (!ViewerCustomInfo.CanIgnoreOMFCapability)
                {
                    if (Engine != null && Engine.Capability.DisablePageEffect)
                    {
                        return PageEffect.None;
                    }
                }
                else if (Engine != null && !EbookFormatCapabilityProvider.Capability.Omf && Engine.Capability.DisablePageEffect)
                {
                    return PageEffect.None;
                }
                return _pageEffect;
            }
            // Only the stored choice changes here. SaveSetting persists _pageEffect directly, so
            // an effect hidden by engine capability is still remembered for other books.
            set
            {
                _pageEffect = value;
                if (this.PageEffectChanged != null) this.PageEffectChanged.Invoke(this, EventArgs.Empty);
                this.RaisePropertyChanged(() => this.PageEffect);
                this.RaisePropertyChanged(() => this.UsePageShadow);
            }
        }

        /// <summary>
        /// Checkbox view of PageEffect: true only when the effective effect is UseShadow.
        /// </summary>
        public bool UsePageShadow
        {
            get { return PageEffect == PageEffect.UseShadow; }
            set { PageEffect = value ? PageEffect.UseShadow : PageEffect.None; }
        }

        /// <summary>
        /// Mirrors the PageEffect getter. Changing is blocked when the engine disables effects, and
        /// only when the Omf capability is also off if CanIgnoreOMFCapability is set.
        /// </summary>
        public bool CanChangePageEffect
        {
            get
            {
                if (ViewerCustomInfo.CanIgnoreOMFCapability)
                {
                    if (Engine != null && !EbookFormatCapabilityProvider.Capability.Omf && Engine.Capability.DisablePageEffect)
                    {
                        return false;
                    }
                }
                else
                {
                    return Engine == null || !Engine.Capability.DisablePageEffect;
                }

                return true;
            }
        }

        private bool _enableNombre;

        /// <summary>
        /// Hidden when the engine's capability says so, whatever the stored value. Setting it
        /// raises NombreStateChanged as well as the binding notification.
        /// </summary>
        public bool EnableNombre
        {
            get
            {
                if (Engine != null && Engine.Capability.HideNombre) return false;
                return _enableNombre;
            }
            set
            {
                this._enableNombre = value;
                if (this.NombreStateChanged != null) this.NombreStateChanged.Invoke(this, EventArgs.Empty);
                this.RaisePropertyChanged(() => this.EnableNombre);
            }
        }

        public bool CanChangeNombre
        {
            get { return Engine == null || !Engine.Capability.HideNombre; }
        }

        private bool _appBarIsVisibleAlways;
        public bool AppBarIsVisibleAlways
        {
            get
            {
                return _appBarIsVisibleAlways;
            }
            set
            {
                _appBarIsVisibleAlways = value;
                // Writes a static field on ViewerPageBehavior, so the pin state is shared with
                // that behaviour rather than held per instance.
                ViewerPageBehavior._isAppBarPinned = _appBarIsVisibleAlways;
            }
        }

        /// <summary>
        /// True only for engines that can ignore page breaks while the effective transition is
        /// Roll.
        /// </summary>
        public bool IgnorePageBreak
        {
            get
            {
                if (!CanChangeIgnorePageBreak) return false;
                return this.PageTransition == PageTransition.Roll;
            }
        }

        public bool CanChangeIgnorePageBreak
        {
            get
            {
                return Engine != null && Engine.Capability.CanIgnorePageBreak;
            }
        }

        public bool MacCompatible
        {
            get { return true; }
        }

        private bool _isReflowing = false;
        public bool IsReflowing
        {
            set
            {
                _isReflowing = value;
            }
            get
            {
                return this._isReflowing;
            }
        }

        /// <summary>
        /// Caching is bypassed while forced, while a search is active, or during a reflow.
        /// </summary>
        public bool NoCache
        {
            get
            {
                return ForceNoCache || IsSearching || IsReflowing;
            }
        }

        private bool _forceNoCache;
        public bool ForceNoCache
        {
            get { return _forceNoCache; }
            set { _forceNoCache = value; }
        }

        /// <summary>
        /// Each Apply method pushes one setting into the current page view model. It passes false
        /// there and lets Apply decide whether to update engine state.
        /// </summary>
        private void ApplyWidth(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyWidth(this.Width, false); }, isUpdateEngineState);
        }

        private void ApplyHeight(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyHeight(this.Height, false); }, isUpdateEngineState);
        }

        private void ApplyMagnification(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyMagnification(this.Magnification, false); }, isUpdateEngineState);
        }

        private void ApplyFontScale(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyFontScale(this.FontScale, false); }, isUpdateEngineState);
        }

        private void ApplyLineSpacing(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyLineSpacing(this.LineSpacing, false); }, isUpdateEngineState);
        }

        private void ApplyMargin(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyMargin(this.Margin, false); }, isUpdateEngineState);
        }

        /// <summary>
        /// After the push, the engine may keep its own direction. In that case the shared field is
        /// synced back without reapplying, and because the value differs, SetTextDirection also
        /// clears UseDefaultContentTextDirection.
        /// </summary>
        private void ApplyTextDirection(bool isUpdateEngineState)
        {
            this.Apply((vm) => { vm.ApplyTextDirection(this.TextDirection, false); }, isUpdateEngineState);
            if (this.Engine != null && this.TextDirection != this.Engine.TextDirection)
            {
                SetTextDirection(this.Engine.TextDirection, false);
            }
        }

        /// <summary>
        /// Does nothing on a null page view model, but still updates engine state when asked. A
        /// setting changed before a page exists is therefore kept in the field and applied later by
        /// ApplyAll.
        /// </summary>
        private void Apply(Action<PageViewModel> funcApply, bool isUpdateEngineState)
        {
            if (this.PageViewModel != null) funcApply(this.PageViewModel);
            if (isUpdateEngineState) this.UpdateEngineState();
        }

        /// <summary>
        /// Only the last step may update engine state, so applying all settings costs at most one
        /// reflow request.
        /// </summary>
        private void ApplyAll(bool isUpdateEngineState)
        {
            this.ApplyWidth(false);
            this.ApplyHeight(false);
            this.ApplyMagnification(false);
            this.ApplyFontScale(false);
            this.ApplyLineSpacing(false);
            this.ApplyMargin(false);
            this.ApplyTextDirection(isUpdateEngineState);
        }

        private PageLayout _pageLayout;
        /// <summary>
        /// Rebuilding the page view model only happens when an engine exists. Before a book opens,
        /// the layout is just stored for the Engine setter to use.
        /// </summary>
        public PageLayout PageLayout
        {
            get { return this._pageLayout; }
            set
            {
                this._pageLayout = value;
                var pageVM = this.GetPageViewModel();
                if (pageVM != null)
                {
                    this.PageViewModel = pageVM;
                    this.UpdateEngineState();
                }
                this.RaisePropertyChanged(() => this.PageLayout);
                this.RaisePropertyChanged(() => this.IsPageTransitionEnabled);
            }
        }

        /// <summary>
        /// Polymorphic engines allow layout changes unless they are currently Reflowable. Other
        /// engines allow them only if they implement IFixedLayout.
        /// </summary>
        public bool CanChangePageLayout
        {
            get
            {
                if (Engine == null)
                {
                    return false;
                }
                var polymorphicEngine = Engine as IPolymorphicLayout;
                if (polymorphicEngine != null)
                {
                    return polymorphicEngine.Layout != LayoutMode.Reflowable;
                }
                return Engine is IFixedLayout;
            }
        }

        /// <summary>
        /// For EPUB, only the Omf layout can change page layout. Other engines follow
        /// CanChangePageLayout.
        /// </summary>
        public bool CanChangePageLayoutVer1_5
        {
            get
            {
                if (Engine == null)
                {
                    return false;
                }
                var epub = Engine as EPUBEngine;
                if (epub != null)
                {
                    return epub.Layout == LayoutMode.Omf;
                }
                return CanChangePageLayout;
            }
        }

        public PageTransition _pageTransition;
        public PageTransition PageTransition
        {
            // Returns the effective transition, which may differ from the stored one.
            // SlideTransitionOnly forces Slide, limited to engines without the Omf capability when
            // CanIgnoreOMFCapability is set. Roll falls back to Slide on engines that cannot
            // ignore page breaks.
            get
            {
                if (Engine != null)
                {
                    if (ViewerCustomInfo.CanIgnoreOMFCapability)
                    {
                        if (Engine != null && !EbookFormatCapabilityProvider.Capability.Omf && Engine.Capability.SlideTransitionOnly)
                        {
                            return PageTransition.Slide;
                        }
                    }
                    else
                    {
                        if (Engine.Capability.SlideTransitionOnly)
                        {
                            return PageTransition.Slide;
                        }
                    }
                    if (_pageTransition == PageTransition.Roll && !Engine.Capability.CanIgnorePageBreak)
                    {
                        return PageTransition.Slide;
                    }
                }
                return _pageTransition;
            }
            // Stores the user's choice, which SaveSetting persists, and rebuilds a spread or slide
            // page view model even when the layout is Scroll.
            set
            {
                this._pageTransition = value;
                if (Engine != null)
                {
                    this.PageViewModel = this.GetSpreadPageViewModel();
                    this.UpdateEngineState();
                }
                this.RaisePropertyChanged(() => this.PageTransition);
            }
        }

        /// <summary>
        /// False in Scroll layout. Otherwise it is true when the layout cannot be changed at all or
        /// is Spread.
        /// </summary>
        public bool IsPageTransitionEnabled
        {
            get
            {
                if (this.PageLayout == PageLayout.Scroll)
                {
                    return false;
                }
                return !CanChangePageLayout || this.PageLayout == PageLayout.Spread;
            }
        }

        /// <summary>
        /// Same rules as the PageTransition getter's SlideTransitionOnly check. It is true without
        /// an engine unless CanIgnoreOMFCapability is off.
        /// </summary>
        public bool CanChangePageTransition
        {
            get
            {
                if (ViewerCustomInfo.CanIgnoreOMFCapability)
                {
                    if (Engine != null && !EbookFormatCapabilityProvider.Capability.Omf && Engine.Capability.SlideTransitionOnly)
                    {
                        return false;
                    }
                }
                else
                {
                    return Engine == null || !Engine.Capability.SlideTransitionOnly;
                }

                return true;
            }
        }

        /// <summary>
        /// Scroll view only when the engine supports layout changes and Scroll is chosen; otherwise
        /// a spread view chosen by transition.
        /// </summary>
        private PageViewModel GetPageViewModel()
        {
            if (Engine == null) return null;

            if (CanChangePageLayout && PageLayout == PageLayout.Scroll)
            {
                return new ScrollSinglePageViewModel(Engine, this);
            }
            return GetSpreadPageViewModel();
        }

        /// <summary>
        /// Slide and Roll both use SlideSpreadPageViewModel; any other transition uses the plain
        /// spread view. The effective transition is read here, so engine limits apply.
        /// </summary>
        private PageViewModel GetSpreadPageViewModel()
        {
            if (Engine == null) return null;

            if (PageTransition == PageTransition.Slide ||
                PageTransition == PageTransition.Roll)
            {
                return new SlideSpreadPageViewModel(Engine, this);
            }
            return new SpreadPageViewModel(Engine, this);
        }

        private bool _isTraceZoomMode = false;
        public bool IsTraceZoomMode
        {
            // Derived from the current page view model's type rather than stored. The field just
            // caches the last answer.
            get
            {
                if (this._pageVM == null)
                {
                    this._isTraceZoomMode = false;
                }
                else
                {
                    this._isTraceZoomMode = this._pageVM is TraceZoomPageViewModel;
                }
                return this._isTraceZoomMode;
            }
            // Any assignment toggles trace zoom, whatever value is passed.
            set
            {
                TraceZoom();
                this._isTraceZoomModeBefore = this._isTraceZoomMode;
            }
        }
        public bool _isTraceZoomModeBefore = false;

        DelegateCommand _traceZoomCommand;
        public ICommand TraceZoomCommand
        {
            get
            {
                return _traceZoomCommand ?? (_traceZoomCommand = new DelegateCommand(
                    () => { this.TraceZoom(); },
                    () => this.CanTraceZoom()));
            }
        }

        DelegateCommand _goToNextTraceZoomAnchorCommand;
        public ICommand GoToNextTraceZoomAnchorCommand
        {
            get
            {
                return _goToNextTraceZoomAnchorCommand ?? (_goToNextTraceZoomAnchorCommand = new DelegateCommand(
                    () => { this.GoToNextTraceZoomAnchor(); },
                    () => this.IsTraceZoomMode));
            }
        }

        DelegateCommand _goToPrevTraceZoomAnchorCommand;
        public ICommand GoToPrevTraceZoomAnchorCommand
        {
            get
            {
                return _goToPrevTraceZoomAnchorCommand ?? (_goToPrevTraceZoomAnchorCommand = new DelegateCommand(
                    () => { this.GoToPrevTraceZoomAnchor(); },
                    () => this.IsTraceZoomMode));
            }
        }

        /// <summary>
        /// Toggles between a TraceZoomPageViewModel and a spread or slide view. Leaving trace zoom
        /// uses GetSpreadPageViewModel, so it does not return to Scroll layout.
        /// </summary>
        private void TraceZoom()
        {
            if (!CanTraceZoom()) return;

            if (this.PageViewModel is TraceZoomPageViewModel)
            {
                this.PageViewModel = this.GetSpreadPageViewModel();
            }
            else
            {
                this.PageViewModel = new TraceZoomPageViewModel(Engine, this);
            }

            this.UpdateEngineState();
        }

        /// <summary>
        /// Only engines that implement ITraceZoomable can enter trace zoom.
        /// </summary>
        private bool CanTraceZoom()
        {
            if (this.Engine == null || !(this.Engine is ITraceZoomable)) return false;
            return true;
        }

        /// <summary>
        /// Forwards to the trace-zoom page view model's own anchor command, and only when that
        /// command reports it can run.
        /// </summary>
        private void GoToNextTraceZoomAnchor()
        {
            var vm = this.PageViewModel as TraceZoomPageViewModel;
            if (vm == null || !vm.AnchorNextCommand.CanExecute(null)) return;

            vm.AnchorNextCommand.Execute(null);
        }

        private void GoToPrevTraceZoomAnchor()
        {
            var vm = this.PageViewModel as TraceZoomPageViewModel;
            if (vm == null || !vm.AnchorPrevCommand.CanExecute(null)) return;

            vm.AnchorPrevCommand.Execute(null);
        }

        private string _searchText = null;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                this.RaisePropertyChanged(() => this.SearchText);
            }
        }

        private bool _isSearching = false;
        /// <summary>
        /// Being true makes NoCache true. SearchStart sets it even when it then returns early
        /// because the text is empty.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                _isSearching = value;
                this.RaisePropertyChanged(() => this.IsSearching);
            }
        }

        /// <summary>
        /// PDF engines report no search even if they provide a search engine. For others it depends
        /// on Engine.SearchEngine being present.
        /// </summary>
        public bool HasSearchEngine
        {
            get
            {
                if (Engine != null && Engine is PDFEngine)
                {
                    return false;
                }
                return Engine != null && Engine.SearchEngine != null;
            }
        }

        /// <summary>
        /// Character position of the last hit, or the start point for the next search. Null means
        /// no search is in progress, and PageJump clears it unless asked to keep it.
        /// </summary>
        private ICharacterIndex SearchIndex { get; set; }

        DelegateCommand _searchStartCommand;
        public ICommand SearchStartCommand
        {
            get
            {
                return _searchStartCommand ?? (_searchStartCommand = new DelegateCommand(
                    () => { this.SearchStart(); }));
            }
        }

        DelegateCommand _searchEndCommand;
        public ICommand SearchEndCommand
        {
            get
            {
                return _searchEndCommand ?? (_searchEndCommand = new DelegateCommand(
                    () => { this.SearchEnd(); }));
            }
        }

        DelegateCommand _searchNextCommand;
        public ICommand SearchNextCommand
        {
            get
            {
                return _searchNextCommand ?? (_searchNextCommand = new DelegateCommand(
                    () => { this.SearchNext(); }));
            }
        }

        DelegateCommand _searchPrevCommand;
        public ICommand SearchPrevCommand
        {
            get
            {
                return _searchPrevCommand ?? (_searchPrevCommand = new DelegateCommand(
                    () => { this.SearchPrev(); }));
            }
        }

        /// <summary>
        /// Starting again while a search is active continues to the next hit instead of restarting.
        /// </summary>
        private void SearchStart()
        {
            this.IsSearching = true;
            if (this.SearchIndex != null)
            {
                this.SearchNext();
                return;
            }
            if (string.IsNullOrWhiteSpace(SearchText)) return;

            // The search begins at the character position of the current page.
            var index = Engine.Pager.PageIndexToCharacterIndex(this.CurrentIndex);
            if (Engine.SearchEngine == null) return;

            this.SearchIndex = Engine.SearchEngine.BeginSearch(SearchText, index);
            // With no hit, the current position becomes the search index, so a later SearchNext
            // searches from here instead of calling SearchStart again.
            if (this.SearchIndex == null)
            {
                this.SearchIndex = index;
                return;
            }

            // The jump keeps the search index and pushes history, so the reader can go back to
            // where the search began. The highlight spans SearchText.Length characters unless the
            // engine already drew it.
            this.PageJump(this.SearchIndex, true, true);
            if (this.PageViewModel != null && !Engine.SearchEngine.HighlightAlreadyDrawn)
                this.PageViewModel.Highlight(this.SearchIndex, this.SearchText.Length);
        }

        /// <summary>
        /// Clears the text first, then resets and re-renders so that highlights disappear, and
        /// finally leaves search mode.
        /// </summary>
        private void SearchEnd()
        {
            this.SearchText = null;
            this.SearchReset();
            this.Render();
            this.IsSearching = false;
        }

        /// <summary>
        /// No-op when no search is active. Cancels the engine search only where HasSearchEngine is
        /// true, and clears highlights.
        /// </summary>
        private void SearchReset()
        {
            if (this.SearchIndex == null) return;

            this.SearchIndex = null;
            if (this.HasSearchEngine) Engine.SearchEngine.CancelSearch();
            if (this.PageViewModel != null) PageViewModel.ClearHighlight();
        }

        /// <summary>
        /// If no search is active yet, this starts one. A null result leaves the position and the
        /// highlight unchanged.
        /// </summary>
        private void SearchNext()
        {
            if (string.IsNullOrWhiteSpace(SearchText)) return;
            if (this.SearchIndex == null)
            {
                SearchStart();
                return;
            }

            var found = Engine.SearchEngine.SearchNext(SearchText, this.SearchIndex);
            if (found != null)
            {
                this.SearchIndex = found;
                this.PageJump(this.SearchIndex, true, true);
                if (this.PageViewModel != null && !Engine.SearchEngine.HighlightAlreadyDrawn)
                    this.PageViewModel.Highlight(this.SearchIndex, this.SearchText.Length);
            }
        }

        /// <summary>
        /// Same flow as SearchNext, searching backwards from the last hit.
        /// </summary>
        private void SearchPrev()
        {
            if (string.IsNullOrWhiteSpace(SearchText)) return;
            if (this.SearchIndex == null)
            {
                SearchStart();
                return;
            }

            var found = Engine.SearchEngine.SearchPrev(SearchText, this.SearchIndex);
            if (found != null)
            {
                this.SearchIndex = found;
                this.PageJump(this.SearchIndex, true, true);
                if (this.PageViewModel != null && !Engine.SearchEngine.HighlightAlreadyDrawn)
                    this.PageViewModel.Highlight(this.SearchIndex, this.SearchText.Length);
            }
        }

        DelegateCommand<LEFT_PANEL_TYPE> _currentLeftPanelCommand;
        public ICommand CurrentLeftPanelCommand
        {
            get
            {
                return _currentLeftPanelCommand = new DelegateCommand<LEFT_PANEL_TYPE>(
                    (param) => { this.SetCurrentLertPanel(param); }
                );
            }
        }

        /// <summary>
        /// Any value other than the three list panels falls back to the table of contents.
        /// </summary>
        private void SetCurrentLertPanel(LEFT_PANEL_TYPE pType)
        {
            if (pType == LEFT_PANEL_TYPE.PANEL_ANNOTATION_LIST ||
                pType == LEFT_PANEL_TYPE.PANEL_BOOKMARK_LIST ||
                pType == LEFT_PANEL_TYPE.PANEL_TABLE_OF_CONTENTS_LIST)
            {
                CurrentLeftPanel = pType;
            }
            else
            {
                CurrentLeftPanel = LEFT_PANEL_TYPE.PANEL_TABLE_OF_CONTENTS_LIST;
            }
        }

        public LEFT_PANEL_TYPE CurrentLeftPanel
        {
            get;
            set;
        }

        ObservableCollection<BookmarkViewModel> _tableOfContentsList = new ObservableCollection<BookmarkViewModel>();
        /// <summary>
        /// Reloads lazily: the first read after LoadTableOfContents(false) rebuilds the list. The
        /// flag is cleared before loading, which stops the setter's reads from reloading again.
        /// </summary>
        private ObservableCollection<BookmarkViewModel> TableOfContentsList
        {
            get
            {
                if (this._tableOfContentsListReloadNeeded)
                {
                    this._tableOfContentsListReloadNeeded = false;
                    this.LoadTableOfContents(true);
                }
                return this._tableOfContentsList;
            }
            set
            {
                // Replacing the list updates the existence flag and points the
                // CollectionViewSource at the new collection, so bound views switch to it.
                _tableOfContentsList = value;
                if (_tableOfContentsList.Count <= 0)
                {
                    TableOfContentsExistFlg = false;
                }
                else
                {
                    TableOfContentsExistFlg = true;
                }
                TableOfContentsListSource.Source = _tableOfContentsList;

                this.RaisePropertyChanged(() => TableOfContentsList);
                this.RaisePropertyChanged(() => TableOfContentsListSource);
            }
        }

        CollectionViewSource _source_TOC = null;
        /// <summary>
        /// Starts true, so the first read builds the list.
        /// </summary>
        private bool _tableOfContentsListReloadNeeded = true;
        /// <summary>
        /// The saved last-read position. It is loaded from the bookmark manager and reused by
        /// SaveLastPage, so one last-page bookmark is updated instead of new ones being added.
        /// </summary>
        private Bookmark LastPageBookmark
        {
            get;
            set;
        }
        /// <summary>
        /// Created on first use and kept for the view model's lifetime; only its Source is swapped.
        /// Reading it also performs a pending reload.
        /// </summary>
        public CollectionViewSource TableOfContentsListSource
        {
            get
            {
                if (this._source_TOC == null)
                {
                    this._source_TOC = new CollectionViewSource();
                }
                if (this._tableOfContentsListReloadNeeded)
                {
                    this._tableOfContentsListReloadNeeded = false;
                    this.LoadTableOfContents(true);
                }
                return this._source_TOC;
            }
        }

        private bool _tableOfContentsExistFlg = false;
        public bool TableOfContentsExistFlg
        {
            get
            {
                return _tableOfContentsExistFlg;
            }
            set
            {
                _tableOfContentsExistFlg = value;
                this.RaisePropertyChanged(() => this.TableOfContentsExistFlg);
            }
        }

        ObservableCollection<BookmarkViewModel> _bookmarkList = new ObservableCollection<BookmarkViewModel>();
        /// <summary>
        /// Lazy like TableOfContentsList. Replacing the list also recomputes whether the current
        /// page is bookmarked.
        /// </summary>
        private ObservableCollection<BookmarkViewModel> BookmarkList
        {
            get
            {
                if (this._bookmarkListReloadNeeded)
                {
                    this._bookmarkListReloadNeeded = false;
                    this.LoadBookmark(true);
                }
                return this._bookmarkList;
            }
            set
            {
                _bookmarkList = value;
                if (_bookmarkList.Count <= 0)
                {
                    BookmarkExistFlg = false;
                }
                else
                {
                    BookmarkExistFlg = true;
                }
                BookmarkListSource.Source = _bookmarkList;

                this.RaisePropertyChanged(() => BookmarkList);
                this.RaisePropertyChanged(() => BookmarkListSource);

                this.UpdateBookmarkState();
            }
        }

        CollectionViewSource _source_BML = null;
        private bool _bookmarkListReloadNeeded = true;
        /// <summary>
        /// Serialises replacement of the table of contents and bookmark collections. The LINQ that
        /// builds them is deferred and actually runs inside this lock.
        /// </summary>
        private readonly object _bookmarkLock = new object();
        public CollectionViewSource BookmarkListSource
        {
            get
            {
                if (this._source_BML == null)
                {
                    this._source_BML = new CollectionViewSource();
                }
                if (this._bookmarkListReloadNeeded)
                {
                    this._bookmarkListReloadNeeded = false;
                    this.LoadBookmark(true);
                }
                return this._source_BML;
            }
        }

        private bool _bookmarkExistFlg = false;
        public bool BookmarkExistFlg
        {
            get
            {
                return _bookmarkExistFlg;
            }
            set
            {
                _bookmarkExistFlg = value;
                this.RaisePropertyChanged(() => this.BookmarkExistFlg);
            }
        }

        ObservableCollection<AnnotationViewModel> _annotationList = new ObservableCollection<AnnotationViewModel>();
        /// <summary>
        /// Lazy like the other side lists, but public, and it is replaced without taking
        /// _bookmarkLock.
        /// </summary>
        public ObservableCollection<AnnotationViewModel> AnnotationList
        {
            get
            {
                if (this._annotationListReloadNeeded)
                {
                    this._annotationListReloadNeeded = false;
                    this.LoadAnnotation(true);
                }
                return this._annotationList;
            }
            set
            {
                _annotationList = value;
                if (_annotationList.Count <= 0)
                {
                    AnnotationExistFlg = false;
                }
                else
                {
                    AnnotationExistFlg = true;
                }
                AnnotationListSource.Source = _annotationList;

                this.RaisePropertyChanged(() => AnnotationList);
                this.RaisePropertyChanged(() => AnnotationListSource);
            }
        }

        CollectionViewSource _source_AN = null;
        private bool _annotationListReloadNeeded = true;
        public CollectionViewSource AnnotationListSource
        {
            get
            {
                if (this._source_AN == null)
                {
                    this._source_AN = new CollectionViewSource();
                }
                if (this._annotationListReloadNeeded)
                {
                    this._annotationListReloadNeeded = false;
                    this.LoadAnnotation(true);
                }
                return this._source_AN;
            }
        }

        private bool _annotationExistFlg = false;
        public bool AnnotationExistFlg
        {
            get
            {
                return _annotationExistFlg;
            }
            set
            {
                _annotationExistFlg = value;
                this.RaisePropertyChanged(() => this.AnnotationExistFlg);
            }
        }

        /// <summary>
        /// With now false, this only marks the list dirty and raises notifications, so the next
        /// read of the bound properties rebuilds it.
        /// </summary>
        private void LoadTableOfContents(bool now)
        {
            if (!now)
            {
                this._tableOfContentsListReloadNeeded = true;
                this.RaisePropertyChanged(() => TableOfContentsList);
                this.RaisePropertyChanged(() => TableOfContentsListSource);
                return;
            }
            // While a book is still loading and reflowing, page numbers are not ready. The method
            // waits REFLOW_WAIT_MILLISECONDS on the thread pool and re-raises notifications
            // instead of building the list.
            if (this.IsLoading && this.IsReflowing)
            {
                Task.Factory.StartNew(
                    () =>
                    {
                        Thread.Sleep((int)MainViewModel.REFLOW_WAIT_MILLISECONDS);
                        this.RaisePropertyChanged(() => TableOfContentsList);
                        this.RaisePropertyChanged(() => TableOfContentsListSource);
                    }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
                return;
            }

            IEnumerable<BookmarkViewModel> bookmarks = null;
            if (Engine != null)
            {
                // A missing table of contents gives an empty list. Each entry is labelled with its
                // one-based page, e.g. page index 4 becomes "P 5", or with
                // REFLOWING_BOOKMARK_TITLE while reflowing or when the position maps to no page.
                bookmarks = (Engine.TableOfContents ?? Enumerable.Empty<TableOfContents>()).Select(
                    (t) =>
                    {
                        var title = MainViewModel.REFLOWING_BOOKMARK_TITLE;
                        if (!IsReflowing)
                        {
                            var index = Engine.Pager.CharacterIndexToPageIndex(t.Index);
                            if (index != null)
                            {
                                title = "P " + (index.PageIndex + 1);
                            }
                        }
                        return new BookmarkViewModel(
                            Resources.Contents,
                            t.Title,
                            title,
                            t,
                            this);
                    });
            }

            if (bookmarks == null) bookmarks = Enumerable.Empty<BookmarkViewModel>();
            lock (_bookmarkLock)
            {
                TableOfContentsList = new ObservableCollection<BookmarkViewModel>(bookmarks);
            }
        }

        /// <summary>
        /// Rebuilds the bookmark list from the manager and refreshes LastPageBookmark from the same
        /// read. Without a manager, an empty list is shown and LastPageBookmark is left unchanged.
        /// </summary>
        private void LoadBookmark(bool now)
        {
            if (!now)
            {
                this._bookmarkListReloadNeeded = true;
                this.RaisePropertyChanged(() => BookmarkList);
                this.RaisePropertyChanged(() => BookmarkListSource);
                return;
            }

            IEnumerable<BookmarkViewModel> bookmarks = null;
            if (Engine != null && Engine.BookmarkManager != null)
            {
                var userBookmarks = Engine.BookmarkManager.GetBookmarkList();
                // Only ordinary bookmarks are listed, in the default order of Bookmark. Distinct
                // then keeps the first of any entries that BookmarkPageComparer treats as equal,
                // so two bookmarks with the same Title appear once.
                bookmarks = userBookmarks
                    .Where((b) => b.Type == (short)Bookmark.BookmarkType.Bookmark)
                    .OrderBy((b) => b)
                    .Select(
                        (b) =>
                        {
                            var title = MainViewModel.REFLOWING_BOOKMARK_TITLE;
                            if (!IsReflowing)
                            {
                                var index = Engine.Pager.CharacterIndexToPageIndex(b.Index);
                                if (index != null)
                                {
                                    title = "P " + (index.PageIndex + 1);
                                }
                            }
                            return new BookmarkViewModel(
                                Resources.Bookmark,
                                title,
                                b,
                                this);
                        })
                    .Distinct(new BookmarkPageComparer());
                this.LastPageBookmark = userBookmarks
                    .FirstOrDefault((b) => b.Type == (short)Bookmark.BookmarkType.LastPage);
            }

            if (bookmarks == null) bookmarks = Enumerable.Empty<BookmarkViewModel>();
            lock (_bookmarkLock)
            {
                BookmarkList = new ObservableCollection<BookmarkViewModel>(bookmarks);
            }
        }

        /// <summary>
        /// Reads Annotations, which on first use loads them from the manager. Annotations are
        /// ordered by their default order and labelled like bookmarks, using their start position.
        /// </summary>
        private void LoadAnnotation(bool now)
        {
            if (!now)
            {
                this._annotationListReloadNeeded = true;
                this.RaisePropertyChanged(() => AnnotationList);
                this.RaisePropertyChanged(() => AnnotationListSource);
                return;
            }

            var annotations = this.Annotations.OrderBy((a) => a).Select(
                (a) =>
                {
                    var title = MainViewModel.REFLOWING_BOOKMARK_TITLE;
                    if (!IsReflowing)
                    {
                        var index = Engine.Pager.CharacterIndexToPageIndex(a.Start);
                        if (index != null)
                        {
                            title = "P " + (index.PageIndex + 1);
                        }
                    }
                    return new AnnotationViewModel(a, title, this);
                });
            AnnotationList = new ObservableCollection<AnnotationViewModel>(annotations);
        }

        /// <summary>
        /// Requires an engine with a bookmark manager that has storage, and book info that allows
        /// bookmarks.
        /// </summary>
        public bool CanBookmark
        {
            get
            {
                return Engine != null && Engine.BookmarkManager != null && Engine.BookmarkManager.HasStorage && Engine.BookInfoManager.CanSetBookmark();
            }
        }

        private bool _bookmarkAdded = false;
        public bool BookmarkAdded
        {
            get
            {
                return _bookmarkAdded;
            }
            // Only acts when bookmarking is possible; otherwise the assignment is dropped with no
            // notification. A real change adds or removes the current page's bookmarks.
            set
            {
                if (CanBookmark)
                {
                    if (_bookmarkAdded != value)
                    {
                        if (value)
                        {
                            this.AddBookmark();
                        }
                        else
                        {
                            this.RemoveBookmark();
                        }
                    }
                    _bookmarkAdded = value;
                    this.RaisePropertyChanged(() => this.BookmarkAdded);
                }
            }
        }

        DelegateCommand _addBookmarkCommand;
        public ICommand AddBookmarkCommand
        {
            get
            {
                return _addBookmarkCommand ?? (_addBookmarkCommand = new DelegateCommand(
                    () => { this.AddBookmark(); },
                    () => this.CanBookmark));
            }
        }
        DelegateCommand _removeBookmarkCommand;
        public ICommand RemoveBookmarkCommand
        {
            get
            {
                return _removeBookmarkCommand ?? (_removeBookmarkCommand = new DelegateCommand(
                    () => { this.RemoveBookmark(); },
                    () => this.CanBookmark));
            }
        }

        /// <summary>
        /// Reads the last-read position from the manager without rebuilding the visible list. Load
        /// uses it to pick the reflow start point.
        /// </summary>
        private void LoadLastPageBookmark()
        {
            if (this.Engine == null || this.Engine.BookmarkManager == null) return;

            var bookmarks = this.Engine.BookmarkManager.GetBookmarkList();
            this.LastPageBookmark = bookmarks.FirstOrDefault((b) => b.Type == (short)Bookmark.BookmarkType.LastPage);
        }

        /// <summary>
        /// Stores the current page as a character index, so the bookmark survives reflow. The title
        /// uses the one-based page number at the time of adding, and the list reloads at once.
        /// </summary>
        private void AddBookmark()
        {
            if (!CanBookmark) return;
            if (this.PageViewModel == null || this.CurrentIndex == null) return;

            var characterIndex = this.Engine.Pager.PageIndexToCharacterIndex(this.CurrentIndex);

            this.Engine.BookmarkManager.AddBookmark(new Bookmark
            {
                Title = "P " + this.CurrentPageNum,
                Type = (short)Bookmark.BookmarkType.Bookmark,
                Index = characterIndex,
            });
            this.LoadBookmark(true);
        }

        private void RemoveBookmark()
        {
            if (!CanBookmark) return;
            // The lazy query is materialised first, so removals do not run while the iterator is
            // still walking the manager's bookmark list.
            foreach (var b in this.GetCurrentPageBookmark().ToList())
            {
                this.Engine.BookmarkManager.RemoveBookmark(b);
            }
            this.LoadBookmark(true);
        }

        /// <summary>
        /// Removes one specific bookmark, as requested from a list entry, and reloads at once.
        /// </summary>
        public void RemoveBookmark(Bookmark bookmark)
        {
            if(!CanBookmark) return;
            this.Engine.BookmarkManager.RemoveBookmark(bookmark);
            this.LoadBookmark(true);
        }

        /// <summary>
        /// Yields ordinary bookmarks whose page is among the pages being rendered, so in a spread a
        /// bookmark on either visible page counts. It yields nothing when the engine, manager, page
        /// view model, list or pages are missing.
        /// </summary>
        private IEnumerable<Bookmark> GetCurrentPageBookmark()
        {
            if (this.Engine != null)
            {
                if (this.Engine.BookmarkManager == null) yield break;
                if (this.PageViewModel == null) yield break;

                var bookmarks = this.Engine.BookmarkManager.GetBookmarkList();
                if (bookmarks == null) yield break;

                var pages = this.PageViewModel.GetRenderingPages();
                if (pages == null) yield break;

                foreach (var b in bookmarks)
                {
                    if (b.Type == (short)Bookmark.BookmarkType.Bookmark)
                    {
                        var bookmarkIndex = this.Engine.Pager.CharacterIndexToPageIndex(b.Index);
                        if (bookmarkIndex != null && pages.Contains(bookmarkIndex.PageIndex))
                        {
                            yield return b;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly so that refreshing the toggle does not call
        /// AddBookmark or RemoveBookmark through the setter.
        /// </summary>
        private void UpdateBookmarkState()
        {
            this._bookmarkAdded = this.GetCurrentPageBookmark().Any();
            this.RaisePropertyChanged(() => this.BookmarkAdded);
        }

        /// <summary>
        /// Treats bookmark entries with equal Title as duplicates. Entries with a null Title or the
        /// reflowing label only equal themselves, so unresolved pages never merge.
        /// </summary>
        private class BookmarkPageComparer : IEqualityComparer<BookmarkViewModel>
        {
            public bool Equals(BookmarkViewModel x, BookmarkViewModel y)
            {
                if (x == null && y == null) return true;
                if (x == null || y == null) return false;
                if (x.Title == null || y.Title == null) return x.Equals(y);
                if (x.Title == MainViewModel.REFLOWING_BOOKMARK_TITLE || y.Title == MainViewModel.REFLOWING_BOOKMARK_TITLE) return x.Equals(y);
                return x.Title.Equals(y.Title);
            }

            /// <summary>
            /// Hashes the same way Equals compares: by Title when it is usable, by identity
            /// otherwise, so Distinct buckets stay consistent.
            /// </summary>
            public int GetHashCode(BookmarkViewModel obj)
            {
                if (obj == null) return 0;
                if (obj.Title == null || obj.Title == MainViewModel.REFLOWING_BOOKMARK_TITLE) return obj.GetHashCode();
                return obj.Title.GetHashCode();
            }
        }

        /// <summary>
        /// The manager may raise this off the UI thread, so all the work is posted to the captured
        /// dispatcher.
        /// </summary>
        private void OnBookmarkUpdated(object sender, EventArgs e)
        {
            if (this._dispatcher == null) return;

            this._dispatcher.BeginInvoke((Action)(() =>
            {
                // The previous last-read position is remembered before reloading, to detect
                // whether the reload brought a different one.
                var lastSave = this.LastPageBookmark != null ? this.LastPageBookmark.Index : null;

                this.LoadBookmark(true);

                if (this.LastPageBookmark != null && this.LastPageBookmark.Index != null)
                {
                    // A new or changed last-read position moves the view there with history.
                    // During a reflow the jump waits for ReflowCompleted, because page indexes are
                    // not final yet.
                    if (lastSave == null || this.LastPageBookmark.Index.CompareTo(lastSave) != 0)
                    {
                        var reflowable = this.Engine as IReflowable;
                        if (reflowable != null && this.IsReflowing)
                        {
                            // Removing before adding keeps exactly one subscription, even if
                            // several updates arrive during one reflow.
                            reflowable.ReflowCompleted -= this.LoadSyncedLastPage;
                            reflowable.ReflowCompleted += this.LoadSyncedLastPage;
                        }
                        else
                        {
                            this.PageJump(this.LastPageBookmark.Index, true, true);
                        }
                    }
                }

                this.UpdateBookmarkState();
            }));
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself first, then posts the jump to the dispatcher,
        /// since ReflowCompleted may fire on another thread.
        /// </summary>
        private void LoadSyncedLastPage(object sender, EventArgs e)
        {
            var reflowable = this.Engine as IReflowable;
            if (reflowable != null)
            {
                reflowable.ReflowCompleted -= this.LoadSyncedLastPage;
            }

            if (this._dispatcher == null) return;

            this._dispatcher.BeginInvoke((Action)(() =>
            {
                this.PageJump(this.LastPageBookmark.Index, true, true);
            }));
        }
        #region Annotation

        public event EventHandler AnnotationUpdated;

        /// <summary>
        /// Loaded on first read: from the manager when annotating is possible, otherwise as an
        /// empty list. OnAnnotationUpdated clears the init flag so the next read reloads.
        /// </summary>
        public List<Annotation> Annotations
        {
            get
            {
                if (!this._isAnnotationsInit)
                {
                    this._annotations = this.CanAnnotate ? this.Engine.AnnotationManager.GetAnnotationList().ToList() : new List<Annotation>();
                    this._isAnnotationsInit = true;
                    this.LoadAnnotation(false);

                }
                return this._annotations;
            }
            private set
            {
                this._annotations = value;
                this.LoadAnnotation(false);
            }
        }
        private List<Annotation> _annotations = new List<Annotation>();
        private bool _isAnnotationsInit = false;
        /// <summary>
        /// Same conditions as CanBookmark, but using the annotation manager.
        /// </summary>
        public bool CanAnnotate
        {
            get { return Engine != null && Engine.AnnotationManager != null && Engine.AnnotationManager.HasStorage && Engine.BookInfoManager.CanSetBookmark(); }
        }
        /// <summary>
        /// The manager creates the annotation from the two serialized positions. The local list
        /// gets it too, the side list reloads, and AnnotationUpdated is raised. It returns null
        /// when annotating is not possible.
        /// </summary>
        public Annotation AddAnnotation(string serializedCharIndex1, string serializedCharIndex2, string text, string comment, Color color, ANNOTATION_TYPE markType)
        {
            if (!CanAnnotate) return null;
            var annotation = this.Engine.AnnotationManager.AddAnnotation(serializedCharIndex1, serializedCharIndex2, text, comment, color, markType);
            this.Annotations.Add(annotation);
            this.LoadAnnotation(true);
            if (this.AnnotationUpdated != null) this.AnnotationUpdated.Invoke(this, EventArgs.Empty);
            return annotation;
        }
        /// <summary>
        /// Only the manager is told; the local list entry is not replaced before the reload.
        /// </summary>
        public void UpdateAnnotation(Annotation annotation)
        {
            if (!CanAnnotate) return;

            this.Engine.AnnotationManager.UpdateAnnotation(annotation);
            this.LoadAnnotation(true);
            if (this.AnnotationUpdated != null) this.AnnotationUpdated.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Removes from both the manager and the local list, then reloads and notifies.
        /// </summary>
        public void RemoveAnnotation(Annotation annotation)
        {
            if (!CanAnnotate) return;

            this.Engine.AnnotationManager.RemoveAnnotation(annotation);
            this.Annotations.Remove(annotation);
            this.LoadAnnotation(true);
            if (this.AnnotationUpdated != null) this.AnnotationUpdated.Invoke(this, EventArgs.Empty);
        }
        public void EditAnnotationComment(string serializedCharIndex1, string serializedCharIndex2, string text, Color color, ANNOTATION_TYPE markType)
        {
            // Opens the comment editor for a new selection. The annotation type is converted to
            // the dialog's mark type by numeric value.
            this.Dialog = new AnnotationCommentEditViewModel(serializedCharIndex1, serializedCharIndex2, text, color, (Dialog.ANNOTATE_MARK_TYPE)markType);
        }
        public void EditAnnotationComment(Annotation annotation)
        {
            this.Dialog = new AnnotationCommentEditViewModel(annotation);
        }
        /// <summary>
        /// Posted to the dispatcher because the manager may raise it on another thread. Resetting
        /// the init flag makes the reload re-read annotations from the manager.
        /// </summary>
        private void OnAnnotationUpdated(object sender, EventArgs e)
        {
            if (this._dispatcher == null) return;

            this._dispatcher.BeginInvoke((Action)(() =>
            {
                this._isAnnotationsInit = false;
                this.LoadAnnotation(true);
                if (this.AnnotationUpdated != null) this.AnnotationUpdated.Invoke(this, EventArgs.Empty);
            }));
        }
        #endregion

        /// <summary>
        /// Back stack of character positions rather than page indexes, so entries still point at
        /// the same text after a reflow. It is cleared whenever the engine changes or is released.
        /// </summary>
        Stack<ICharacterIndex> _history = new Stack<ICharacterIndex>();
        DelegateCommand _historyBackCommand;
        public ICommand HistoryBackCommand
        {
            get
            {
                return _historyBackCommand ?? (_historyBackCommand = new DelegateCommand(
                    () => { this.HistoryBack(); },
                    () => this.CanHistoryBack()));
            }
        }
        /// <summary>
        /// Jumps without pushing history, so going back does not add a new entry. The command is
        /// only enabled while the stack is non-empty.
        /// </summary>
        private void HistoryBack()
        {
            var index = this._history.Pop();
            this._historyBackCommand.RaiseCanExecuteChanged();
            this.PageJump(index, false, false);
        }
        private bool CanHistoryBack()
        {
            return this._history.Count > 0;
        }
        /// <summary>
        /// Saves the current page as a character position before a jump. Without an engine or a
        /// current page there is nothing to save.
        /// </summary>
        private void PushHistory()
        {
            if (this.Engine == null || this.CurrentIndex == null) return;

            var index = this.Engine.Pager.PageIndexToCharacterIndex(this.CurrentIndex);
            this._history.Push(index);
            this._historyBackCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Serialises starting a reflow with checking whether one is running. In ReflowWithWait it
        /// nests with CancelReflow on the same thread, which works because C# locks are re-entrant.
        /// </summary>
        private readonly object _reflowLock = new object();
        #region event handler

        /// <summary>
        /// True until the first reflow completion after construction. Only that completion can
        /// apply the force-start jump to the first page.
        /// </summary>
        private bool beginReflowCompleted = true;

        /// <summary>
        /// The previous book is released and saved before anything else. A second call while a load
        /// is running returns after that release.
        /// </summary>
        public void Load(string filePath, Window window, bool bForceStart = false)
        {
            this.HostWindow = window;
            this.Error = null;
            this.ReleaseEngine();
            _bForceStart = bForceStart;
            if (this.IsLoading) return;
            this.IsLoading = true;

            // Captured on the calling thread, so both continuations run there and may touch the
            // window and bindings.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(() =>
            {
                this.PrepareLoading(filePath);
            }).ContinueWith((task) =>
            {
                // A failure reading settings ends the load with a translated internal error.
                if (task.Exception != null)
                {
                    this.HandleLoadError(filePath, task.Exception, Resources.InternalError);
                    return;
                }
                try
                {
                    this.LoadSetting();

                    // The reader and engine are created on the UI thread. Assigning Engine runs
                    // its setter, which validates the format and may throw
                    // NotSupportedFormatException into the general catch.
                    this.Reader = ReaderFactoryProvider.Factory.Create(filePath);
                    this.Engine = EngineFactory.Create(this.Reader);
                }
                catch (System.IO.IOException e)
                {
                    // I/O failures get a fixed message; any other exception is reported with its
                    // own message.
                    this.HandleLoadError(filePath, e, Resources.ErrorEbookCanNotOpenBook);
                    return;
                }
                catch (Exception e)
                {
                    this.HandleLoadError(filePath, e, e.Message);
                    return;
                }

                // Bookmark and annotation lists are read on the thread pool first, so their first
                // read does not block the UI.
                Task.Factory.StartNew(() =>
                {
                    this.WarmUpEngine();
                }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith((warmTask) =>
                {
                    if (warmTask.Exception == null)
                    {
                        if (this.Engine != null)
                        {
                            this.Title = this.Engine.BookInfoManager.GetTitle();
                        }
                        this.RaisePropertyChanged(() => this.CanBookmark);
                        this.RaisePropertyChanged(() => this.BookmarkAdded);
                        if (this._addBookmarkCommand != null) this._addBookmarkCommand.RaiseCanExecuteChanged();
                        if (this._removeBookmarkCommand != null) this._removeBookmarkCommand.RaiseCanExecuteChanged();
                        this.RaisePropertyChanged(() => this.CanAnnotate);
                        this.LoadLastPageBookmark();
                        // The reflow starts at the saved last-read position when one exists, so
                        // the first layout is built around it.
                        var index = (this.LastPageBookmark != null) ? this.LastPageBookmark.Index : null;
                        this.AttachReflowEvent();
                        // The callback runs after the initial reflow, or straight away for
                        // non-reflowable engines. It marks the lists dirty, resets annotations,
                        // jumps to the last page unless force-start was requested, and ends
                        // loading.
                        this.Reflow(() =>
                        {
                            this.RaisePropertyChanged(() => this.TotalPages);
                            this.RaisePropertyChanged(() => this.TotalCharacters);
                            this.LoadTableOfContents(false);
                            this.LoadBookmark(false);
                            this.LoadAnnotation(false);
                            this._isAnnotationsInit = false;

                            if (!bForceStart && this.LastPageBookmark != null && this.LastPageBookmark.Index != null)
                                this.PageJump(this.LastPageBookmark.Index, false, false);
                            else
                                if (Engine != null)
                                    this.PageJump(Engine.Pager.FirstPage(), false, false);

                            this.IsLoading = false;
                        },
                        (e) =>
                        {
                            // A failed reflow only ends the loading state; the error is not shown.
                            this.IsLoading = false;
                        }, index);
                    }
                    else
                    {
                        this.IsLoading = false;
                        this.Error = ErrorHandlerProvider.Factory.Get(filePath).TranslateMessage(warmTask.Exception, Resources.InternalError);
                    }
                }, scheduler);
            }, scheduler);
        }
        /// <summary>
        /// Runs off the UI thread, so it only reads settings and sets the text function. Nothing
        /// here touches WPF objects.
        /// </summary>
        private void PrepareLoading(string filePath)
        {
            this.SettingManager = new SettingManager(filePath);
            this.SettingManager.Load();
            Controller.TextFunction = TextFunctionProvider.Factory.Get(filePath);
        }

        /// <summary>
        /// Reading the lists here loads them up front, so later reads on the UI thread are quick.
        /// </summary>
        private void WarmUpEngine()
        {
            if (this.Engine == null) return;

            if (this.Engine.BookmarkManager != null) this.Engine.BookmarkManager.GetBookmarkList();
            if (this.Engine.AnnotationManager != null) this.Engine.AnnotationManager.GetAnnotationList();
        }

        /// <summary>
        /// Ends loading, drops the reader and shows the handler's translated message, or
        /// defaultMessage.
        /// </summary>
        private void HandleLoadError(string filePath, Exception e, string defaultMessage)
        {
            this.IsLoading = false;
            if (this.Reader != null) this.Reader.Dispose();
            this.Reader = null;
            var handler = ErrorHandlerProvider.Factory.Get(filePath);
            this.Error = handler.TranslateMessage(e, defaultMessage);
        }

        private void LoadSetting()
        {
            // A stored scale of 0.5 or less, including an unset 0, keeps the current scale.
            if (this.SettingManager.ViewerSetting.FontScale > 0.5)
            {
                FontScale = this.SettingManager.ViewerSetting.FontScale;
            }
            this.TextDirection = (FlowDirection)this.SettingManager.ViewerSetting.TextDirection;
            this.UseDefaultContentTextDirection = this.SettingManager.ViewerSetting.UseDefaultContentTextDirection;
            SpacingLevel margin;
            // The margin is stored as text and parsed case-insensitively; an unreadable value
            // falls back to Medium.
            if (!Enum.TryParse(this.SettingManager.ViewerSetting.Margin, true, out margin))
            {
                margin = SpacingLevel.Medium;
            }
            // Margin is assigned before LineSpacing because setting Margin overwrites line
            // spacing; this order keeps the saved value.
            this.Margin = margin;
            this.LineSpacing = (SpacingLevel)this.SettingManager.ViewerSetting.LineSpacing;

            // Window sizes of 100 or less are treated as unset and leave the window as it is.
            if (this.SettingManager.ViewerSetting.WindowWidth > 100)
            {
                this.HostWindow.Width = this.SettingManager.ViewerSetting.WindowWidth;
            }

            if (this.SettingManager.ViewerSetting.WindowHeight > 100)
            {
                this.HostWindow.Height = this.SettingManager.ViewerSetting.WindowHeight;
            }

            this.PageLayout = this.SettingManager.CommonSetting.PageLayout;
            this.PageTransition = this.SettingManager.CommonSetting.PageTransition;
            this.PageEffect = this.SettingManager.CommonSetting.PageEffect;
            this.EnableNombre = this.SettingManager.CommonSetting.EnableNombre;
            this.UseHWRendering = this.SettingManager.CommonSetting.UseHWRendering;
        }

        /// <summary>
        /// The stored transition, effect and nombre flag are saved from their fields, not from the
        /// effective getters, so limits from the engine are not written back as the user's choice.
        /// </summary>
        private void SaveSetting()
        {
            if (this.SettingManager != null)
            {
                this.SettingManager.ViewerSetting.FontScale = this.FontScale;
                this.SettingManager.ViewerSetting.TextDirection = (short)this.TextDirection;
                this.SettingManager.ViewerSetting.UseDefaultContentTextDirection = this.UseDefaultContentTextDirection;
                this.SettingManager.ViewerSetting.Margin = this.Margin.ToString();
                this.SettingManager.ViewerSetting.LineSpacing = (short)this.LineSpacing;
                if (this.HostWindow != null)
                {
                    this.SettingManager.ViewerSetting.WindowWidth = this.HostWindow.Width;
                    this.SettingManager.ViewerSetting.WindowHeight = this.HostWindow.Height;
                }

                this.SettingManager.CommonSetting.PageLayout = this.PageLayout;
                this.SettingManager.CommonSetting.PageTransition = this._pageTransition;
                this.SettingManager.CommonSetting.PageEffect = this._pageEffect;
                this.SettingManager.CommonSetting.EnableNombre = this._enableNombre;
                this.SettingManager.CommonSetting.UseHWRendering = this.UseHWRendering;

                this.SettingManager.Save();
            }

            // The last page, bookmarks and annotations are saved through the engine even when no
            // settings manager exists.
            this.SaveLastPage();
            if (this.Engine.BookmarkManager != null)
            {
                this.Engine.BookmarkManager.Save();
            }
            if (this.Engine.AnnotationManager != null)
            {
                this.Engine.AnnotationManager.Save();
            }
        }
        
        /// <summary>
        /// Updates LastPageBookmark in place when one exists, or adds a new one. A current page
        /// that maps to no character position saves nothing.
        /// </summary>
        private void SaveLastPage()
        {
            if (Engine == null || this.Engine.BookmarkManager == null) return;
            if (this.CurrentIndex == null) return;

            var index = this.Engine.Pager.PageIndexToCharacterIndex(this.CurrentIndex);
            if (index != null)
            {
                var b = this.LastPageBookmark ?? new Bookmark();
                b.Title = "last page";
                b.Type = (short)Bookmark.BookmarkType.LastPage;
                b.Index = index;
                this.Engine.BookmarkManager.AddBookmark(b);
            }
        }

        /// <summary>
        /// Runs the initial reflow and reports completion through reflowStarted. Non-reflowable
        /// engines just render and call back at once; if a reflow is already running, another is
        /// queued and the callback also fires at once.
        /// </summary>
        private void Reflow(
            Action reflowStarted,
            Action<AggregateException> reflowErrored,
            ICharacterIndex index = null)
        {
            this._reflowNeeded = false;
            var reflowable = this.Engine as IReflowable;
            if (reflowable == null)
            {
                this.Render();
                if (reflowStarted != null) reflowStarted.Invoke();
                return;
            }
            lock (_reflowLock)
            {
                if (reflowable.IsReflowing)
                {
                    this._reflowNeeded = true;
                    if (reflowStarted != null) reflowStarted.Invoke();
                    return;
                }
            }
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // The reflow runs on the thread pool under _reflowLock and is given the UI scheduler.
            // The continuation renders on the UI thread before calling either callback.
            Task.Factory.StartNew(() =>
            {
                lock (_reflowLock)
                {
                    reflowable.Reflow(index, scheduler);
                }
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith((task) =>
            {
                this.Render();
                if (task.Exception != null)
                {
                    reflowErrored(task.Exception);
                    return;
                }
                if (reflowStarted != null) reflowStarted.Invoke();
            }, scheduler);
        }

        /// <summary>
        /// Debounced reflow. It returns false for non-reflowable engines, whose callers render
        /// directly, and true once a reflow is scheduled or queued behind a running one.
        /// </summary>
        private bool ReflowWithWait()
        {
            this._reflowNeeded = false;
            var reflowable = this.Engine as IReflowable;
            if (reflowable == null) return false;
            if (reflowable.IsReflowing)
            {
                this._reflowNeeded = true;
                return true;
            }
            lock (_reflowLock)
            {
                // Any earlier waiting request is cancelled, so a burst of setting changes within
                // the window produces one reflow.
                this.CancelReflow();
                this._dispatcher = Dispatcher.CurrentDispatcher;
                var ts = new CancellationTokenSource();
                this._reflowTS = ts;
                var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                Task.Factory.StartNew(() =>
                {
                    // Waits five 100 ms slices and checks for cancellation after each, so a newer
                    // request stops this one within about 100 ms.
                    for (int i = 0; i < MainViewModel.REFLOW_WAIT_MILLISECONDS; i += 100)
                    {
                        Thread.Sleep(100);
                        ts.Token.ThrowIfCancellationRequested();
                    }
                }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith((task) =>
                {
                    // A cancelled or failed wait exits without reflowing.
                    if (task.IsCanceled) return;
                    if (task.Exception != null) return;
                    lock (_reflowLock)
                    {
                        // If another reflow started during the wait, this one is queued through
                        // _reflowNeeded. Otherwise the reflow is anchored at the current character
                        // position so the same text stays in view.
                        if (reflowable.IsReflowing)
                        {
                            this._reflowNeeded = true;
                            return;
                        }
                        reflowable.Reflow(this.CurrentCharacterIndex);
                        this.RenderWithUpdatePages(false);
                    }
                }, scheduler);
            }
            return true;
        }

        /// <summary>
        /// Cancelling signals the waiting task to give up. The AggregateException that
        /// CancellationTokenSource.Cancel can throw from registered callbacks is swallowed here.
        /// </summary>
        private void CancelReflow()
        {
            if (this._reflowTS == null) return;
            lock (_reflowLock)
            {
                try
                {
                    this._reflowTS.Cancel();
                    this._reflowTS = null;
                }
                catch (AggregateException)
                {
                }
            }
        }

        /// <summary>
        /// Detaches first, so calling this twice never leaves duplicate handlers.
        /// </summary>
        private void AttachReflowEvent()
        {
            this.DetachReflowEvent();
            var reflowable = this.Engine as IReflowable;
            if (reflowable == null) return;
            reflowable.ReflowStarted += this.OnReflowStarted;
            reflowable.ReflowCompleted += this.OnReflowCompleted;
            reflowable.PageIndexUpdated += this.OnPageIndexUpdated;
        }

        /// <summary>
        /// Also removes the one-shot LoadSyncedLastPage handler, so a deferred jump cannot fire on
        /// a released engine.
        /// </summary>
        private void DetachReflowEvent()
        {
            var reflowable = this.Engine as IReflowable;
            if (reflowable == null) return;
            reflowable.ReflowStarted -= this.OnReflowStarted;
            reflowable.ReflowCompleted -= this.OnReflowCompleted;
            reflowable.ReflowCompleted -= this.LoadSyncedLastPage;
            reflowable.PageIndexUpdated -= this.OnPageIndexUpdated;
        }

        /// <summary>
        /// May run on the engine's thread; it only sets the flag that switches list labels to the
        /// reflowing title and disables caching.
        /// </summary>
        private void OnReflowStarted(object sender, EventArgs args)
        {
            this.IsReflowing = true;
        }

        /// <summary>
        /// The flag is cleared on the raising thread, and everything else is posted to the
        /// dispatcher.
        /// </summary>
        private void OnReflowCompleted(object sender, EventArgs args)
        {
            this.IsReflowing = false;
            if (this._dispatcher == null) return;

            this._dispatcher.BeginInvoke((Action)(() =>
            {
                if (this.Engine != null && this.CurrentCharacterIndex != null)
                {
                    // On the first completion after a force-start load, the first page is shown.
                    // Otherwise the saved character position is mapped to its new page index.
                    if (beginReflowCompleted && _bForceStart)
                    {
                        this.CurrentIndex = this.Engine.Pager.FirstPage();
                        beginReflowCompleted = false;
                    }
                    else
                    {
                        if(beginReflowCompleted) beginReflowCompleted = false;
                        this.CurrentIndex = this.Engine.Pager.CharacterIndexToPageIndex(this.CurrentCharacterIndex);
                    }
                }
                // With no usable position, it falls back to the last-read bookmark, or else the
                // first page.
                if (this.CurrentIndex == null)
                {
                    if (this.LastPageBookmark != null)
                    {
                        this.CurrentIndex = this.Engine.Pager.CharacterIndexToPageIndex(this.LastPageBookmark.Index);
                    }
                    else
                    {
                        this.CurrentIndex = this.Engine.Pager.FirstPage();
                    }
                }
                this.RaisePropertyChanged(() => this.TotalPages);
                this.RaisePropertyChanged(() => this.TotalCharacters);
                this.RaisePropertyChanged(() => this.CanChangeTextDirection);
                this.RenderWithUpdatePages(true);

                // A request that arrived during this reflow is replayed as a new debounced reflow.
                if (this._reflowNeeded)
                {
                    this.ReflowWithWait();
                }

            }));
        }
        /// <summary>
        /// The engine supplies a mapping from the old page index to a new one. The view jumps there
        /// without history and clears any search.
        /// </summary>
        private void OnPageIndexUpdated(object sender, EventArgs args)
        {
            var a = args as PageIndexUpdatedEventArgs;
            if (a == null) return;
            this.PageJump(a.UpdatePageIndex(this.CurrentIndex), false, false);
        }
        /// <summary>
        /// Keeps the bookmark toggle in step with each page change.
        /// </summary>
        private void OnCurrentIndexChanged(object sender, EventArgs args)
        {
            this.UpdateBookmarkState();
        }

        /// <summary>
        /// Renders at once when no reflow is possible; otherwise rendering happens after the
        /// debounced reflow.
        /// </summary>
        private void UpdateEngineState()
        {
            if (!this.ReflowWithWait())
            {
                this.RenderWithUpdatePages(true);
            }
        }

        private void Render()
        {
            if (this.PageViewModel != null) this.PageViewModel.Render();
        }

        /// <summary>
        /// Refreshes pages, marks all three side lists dirty so their labels pick up new page
        /// numbers, renders, and notifies the totals.
        /// </summary>
        private void RenderWithUpdatePages(bool isReflowCompleted)
        {
            if (this.PageViewModel != null) this.PageViewModel.UpdatePages(isReflowCompleted);
            this.LoadTableOfContents(false);
            this.LoadBookmark(false);
            this.LoadAnnotation(false);
            this.Render();

            this.RaisePropertyChanged(() => this.TotalPages);
            this.RaisePropertyChanged(() => this.TotalCharacters);
        }

        #endregion
        /// <summary>
        /// The page view model is disposed first. With an engine, settings and the last page are
        /// saved while the engine is still usable, then handlers are detached and the engine is
        /// disposed.
        /// </summary>
        private void ReleaseEngine()
        {
            if (this.PageViewModel != null)
            {
                this.PageViewModel.Dispose();
                this.PageViewModel = null;
            }

            if (this.Engine == null) return;
            this.DetachReflowEvent();
            this.SaveSetting();
            if (this.Engine.BookmarkManager != null)
            {
                this.Engine.BookmarkManager.BookmarkUpdated -= this.OnBookmarkUpdated;
            }
            if (this.Engine.AnnotationManager != null)
            {
                this.Engine.AnnotationManager.AnnotationUpdated -= this.OnAnnotationUpdated;
            }
            this._history.Clear();

            // The backing field is used directly so the Engine setter does not rebuild page views
            // or reapply settings for a null engine.
            this._engine.Dispose();
            this._engine = null;
        }

        /// <summary>
        /// Ignored until a page view model exists. Unless keepSerchIndex is set, the search is
        /// reset; with stackHistory, the current position is pushed before moving.
        /// </summary>
        public void PageJump(IPageIndex index, bool stackHistory, bool keepSerchIndex)
        {
            if (this.PageViewModel == null) return;
            if (!keepSerchIndex) this.SearchReset();
            if (stackHistory)
            {
                this.PushHistory();
            }
            this.PageViewModel.PageJump(index);
        }

        /// <summary>
        /// Same steps as the page-index overload, for character positions such as search hits,
        /// bookmarks and history entries.
        /// </summary>
        public void PageJump(ICharacterIndex index, bool stackHistory, bool keepSerchIndex)
        {
            if (this.PageViewModel == null) return;
            if (!keepSerchIndex) this.SearchReset();
            if (stackHistory)
            {
                this.PushHistory();
            }
            this.PageViewModel.PageJump(index);
        }

        /// <summary>
        /// Shows the message by replacing any current dialog.
        /// </summary>
        public void ShowMessage(string message)
        {
            this.Dialog = new MessageBoxViewModel(message);
        }

        public void CloseDialog()
        {
            this.Dialog = null;
        }

        /// <summary>
        /// The pending debounced reflow is cancelled first, so it cannot run against the engine
        /// being released. Engine and reader are then disposed, the render caches released, and the
        /// window reference dropped.
        /// </summary>
        public void Dispose()
        {
            this.CancelReflow();
            this.ReleaseEngine();
            if (this.Reader != null)
            {
                this.Reader.Dispose();
                this.Reader = null;
            }
            RenderContext.ReleaseAllCaches();
            this.HostWindow = null;
        }
    }
}
