/*
 * Holds the bindable state of the reader window and mediates between the XAML view and the engine
 * behind ViewerSdk. User-facing setters store a value, push it to a ViewerSdk bridge or call, and
 * raise notifications. Engine callbacks arrive through the Get* methods, which write backing
 * fields directly and only notify, so engine values are not sent back. Side-panel tab setters flip
 * their flag whatever is assigned. The contents, bookmark and annotation lists are rebuilt on the
 * window dispatcher at ContextIdle when the engine sends data or a reflow starts. Book opening
 * goes through ViewerFileopenHelper, which resets errors and registers the path with
 * SingleInstanceGuard until OnClosing.
 */
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Models;
using Info.GarbeLia.Database;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

using Dalneto.Utils.Diagnostics;

using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ViewerSDK;
using GarbeLia.Two.ViewModel;
using FlowDirection = GarbeLia.Core.Ebook.Engine.FlowDirection;

namespace ValviZo {
  public partial class ViewerWindow
  {
    public partial class ViewerWindowViewModel : ViewModelBase
    {
      #region メンバー
      /// <summary>
      /// Owning window. Most UI work casts it to MainWindow and quietly does nothing when the cast
      /// fails.
      /// </summary>
      public ViewerWindow _parent;

      //UIスレッド操作用
      protected Dispatcher _dispatcher;

      /// <summary> 文字サイズ用スライダーの単位値 </summary>
      public const int UI_FONT_SCALE_UNIT = 10;
      /// <summary> 拡大率用スライダーの単位値 </summary>
      public const int UI_MAGNIFICATION_UNIT = 10;
      /// <summary> 拡大率の既定値(100%) </summary>
      public const string UI_PAGE_SCALE_DISP_DEFAULT = "100%";

      /// <summary>
      /// 「リフロー中」を表す(ダミー)ブックマーク名
      /// </summary>
      public const string REFLOWING_BOOKMARK_TITLE = "P *";

      /// <summary>
      /// Format id from GetBookFormat that allows the embedded-font option in
      /// FontEPUB_USE_ORGIsVisible.
      /// </summary>
      private const int EpubFormatId = 4;

      /// <summary>
      /// Guards the swap of rebuilt contents and bookmark collections, which are assembled in
      /// dispatcher callbacks.
      /// </summary>
      private object syncRoot = new object();

      private static object syncLock = new object();
      private static CancellationTokenSource cancelSource = new CancellationTokenSource();
      private static int defaultMediaPlayRate = 5;

      #endregion
      
      /// <summary>
      /// Takes the parent's Dispatcher so list rebuilds queued by the Load* methods run on the
      /// window's UI thread.
      /// </summary>
      public ViewerWindowViewModel(ViewerWindow parent)
      {
        _parent = parent;
        _dispatcher = parent.Dispatcher;
      }

      private enum WindowOrientation
      {
        Unknown = -1,
        Horizontal = 0,
        Vertical = 1,
      }

      /// <summary>
      /// Slider bounds exposed to XAML. Font scale runs from 8 to 36 in steps of 1, and page scale
      /// from 10 to 20, where 10 is 100%.
      /// </summary>
      public int FontScaleMinimum { get { return 8; } }
      public int FontScaleMaximum { get { return 36; } }
      public int FontScaleSmallchange { get { return 1; } }
      public int DefaultPageScale { get { return 10; } }
      public int MaxPageScale { get { return 20; } }
      public int PageScaleSmallchange { get { return 1; } }

      /// <summary>
      /// Stack of engine-supplied positions. GetHistoryBack pushes them, and Ctrl+Z and
      /// HistoryBackCommand pop them, so the most recent jump is undone first. Opening a book from
      /// the guide clears it.
      /// </summary>
      public Stack<long> _history = new Stack<long>();
      public void InitError()
      {
        // Clears the visible error and the handler's last error, then registers
        // ShowErrorImmediately so later engine errors are shown at once.
        this.Error = null;
        ErrorHandlerProvider.Factory.Get().ClearLastError();
        ErrorNotifier.Notify(new ErrorNotifier.ErrorHandlerCallback(this.ShowErrorImmediately));
      }


      bool isFullScreen;
      public bool IsFullScreen
      {
        get { return isFullScreen; }
        set
        {
          isFullScreen = value;
          RaisePropertyChanged(() => IsFullScreen);
        }
      }

      ICommand fullScreenCommand;
      /// <summary>強制フルスクリーンコマンドの保持 </summary>
      public ICommand FullScreenCommand
      {
        get { return fullScreenCommand; }
        set
        {
          fullScreenCommand = value;
          RaisePropertyChanged(() => FullScreenCommand);
        }
      }

      ICommand closeCommand;
      /// <summary> ビューアーを閉じるコマンド </summary>
      public ICommand CloseCommand
      {
        // IgnoreRightsExpired is set before closing so the rights-expired alert is not raised
        // during shutdown.
        get { return closeCommand ?? (closeCommand = new RelayCommand3(() =>
        {
          this.IgnoreRightsExpired = true;
          CloseWindowNow();
        })); }
      }

      private void CloseWindowNow()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          window._basewin.Close();
        }
      }

      ICommand cancelClosingCommand;
      /// <summary> ビューアーを閉じるのをキャンセルするコマンド </summary>
      public ICommand CancelClosingCommand
      {
        // Dismisses the rights-expired alert without closing.
        get { return cancelClosingCommand ?? (cancelClosingCommand = new RelayCommand3(() => { ShowRightsExpired = false; })); }
      }

      bool closing;
      /// <summary> 終了中フラグ </summary>
      public bool Closing
      {
        get { return closing; }
        set
        {
          closing = value;
          if (closing)
          {
            // The wait cursor is shown while closing is true. Setting null restores the default
            // cursor.
            _parent.Cursor = System.Windows.Input.Cursors.Wait;
          }
          else
          {
            _parent.Cursor = null;
          }
          RaisePropertyChanged(() => Closing);
        }
      }

      private bool showRightsExpired;
      /// <summary> 閲覧期限切れAlert表示中フラグ</summary>
      public bool ShowRightsExpired
      {
        get { return showRightsExpired; }
        set
        {
          showRightsExpired = value;
          RaisePropertyChanged(() => ShowRightsExpired);
        }
      }

      private bool ignoreRightsExpired;
      /// <summary>閲覧期限切れメッセージ表示フラグ</summary>
      public bool IgnoreRightsExpired
      {
        get { return ignoreRightsExpired; }
        set
        {
          ignoreRightsExpired = value;
          RaisePropertyChanged(() => IgnoreRightsExpired);
        }
      }

      private long readingLimitDateTime;
      /// <summary>閲覧期限TimeStamp</summary>
      public long ReadingLimitDateTime
      {
        get { return readingLimitDateTime; }
        set
        {
          readingLimitDateTime = value;
          RaisePropertyChanged(() => ReadingLimitDateTime);
        }
      }

      private bool startViewIsVisible = true;
      public bool StartViewIsVisible
      {
        get { return startViewIsVisible; }
        set
        {
          startViewIsVisible = value;
          RaisePropertyChanged(() => StartViewIsVisible);
        }
      }

      private bool cocos2dViewIsVisible;
      public bool Cocos2dViewIsVisible
      {
        get { return cocos2dViewIsVisible; }
        set
        {
          cocos2dViewIsVisible = value;
          RaisePropertyChanged(() => Cocos2dViewIsVisible);
        }
      }


      private bool hasMouseScroll = true;
      public bool HasMouseScroll
      {
        get { return hasMouseScroll; }
        set
        {
          // The assigned value is ignored and the flag is recomputed from state. Any open page
          // list, graffiti, guide or book-info dialog gives false. Otherwise trace zoom gives
          // true, and without trace zoom only 100% scale (magnificationInt 10) gives true, so at
          // 150% the result is false. No change notification is raised; only the SDK bridge is
          // updated.
          if (!pageListIsChecked && GraffitiEditDialog == null && bookGuideDialog == null && bookInfoDialog == null)
          {
            if (!isTraceZoomMode)
            {
              if (magnificationInt == UI_MAGNIFICATION_UNIT)
              {
                hasMouseScroll = true;
              }
              else
              {
                hasMouseScroll = false;
              }
            }
            else
            {
              hasMouseScroll = true;
            }
          }
          else
          {
            hasMouseScroll = false;
          }

          ViewerSdk.HasMouseScrollBridge = hasMouseScroll;
        }
      }

      bool isCtrlKeyPressed;
      public bool IsCtrlKeyPressed
      {
        get { return isCtrlKeyPressed; }
        set
        {
          // Forwards to the SDK only when the value actually changes. KeyboardEventAction also
          // forwards the final flag explicitly at the end of Ctrl handling.
          if (isCtrlKeyPressed != value)
          {
            isCtrlKeyPressed = value;
            ViewerSdk.KeyboardCtrlPressed(isCtrlKeyPressed);
          }
        }
      }

      public void KeyboardEventAction(System.Windows.Input.KeyEventArgs e)
      {

        // Keys are ignored while a reflow runs, while a comment, graffiti, popup or book-info
        // dialog is open, or during a pinch adjustment.
        if (this.IsReflowing)
        {
          return;
        }

        if (this.CommentDialog != null)
        {
          return;
        }

        if (this.GraffitiEditDialog != null)
        {
          return;
        }

        if (this.PopupDialog != null)
        {
          return;
        }

        if (this.BookInfoDialog != null)
        {
          return;
        }

        if (this.IsPinch)
        { //ピンチ調整中だったら、キー操作を制限
          return;
        }

        // Either Ctrl key counts. The Ctrl branch takes precedence over Shift, so Ctrl+Shift
        // combinations are handled as Ctrl shortcuts.
        if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down ||
            (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down)
        {
          // Comics never set the Ctrl flag, so the engine is not told Ctrl is held for them.
          if (!this.IsComic && !this.IsCtrlKeyPressed)
          {
            this.IsCtrlKeyPressed = true;
          }
          switch (e.Key)
          {
            case Key.F:
              //検索
              if (HasSearchEngine)
              {
                // Ctrl+F toggles: a second press with the search box open ends the search and
                // clears its text.
                if (this.SearchBoxIsChecked)
                {
                  this.SearchEnd();
                }
                else
                {
                  this.SearchBoxIsChecked = true;
                }
                this.IsCtrlKeyPressed = false;
              }
              break;
            case Key.D1:
              this.ToggleSideBar();
              this.IsCtrlKeyPressed = false;
              break;
            case Key.B:
              if (this.CanBookmark)
              {
                // Ctrl+B inverts the bookmark state at the current page. KeyboardBookmarkAdded is
                // raised so keyboard-bound visuals refresh too.
                this.BookmarkAdded = !this.BookmarkAdded;
                RaisePropertyChanged(() => KeyboardBookmarkAdded);
              }
              this.IsCtrlKeyPressed = false;
              break;
            case Key.T:
              if (this.CanTraceZoom)
              {
                this.IsTraceZoomMode = !this.IsTraceZoomMode;
              }
              this.IsCtrlKeyPressed = false;
              break;
            case Key.Z:
              // Ctrl+Z pops one history entry, if any, and asks the engine to go back to it.
              if (this.HasHistory())
              {
                if (_history.Count != 0)
                {
                  ViewerSdk.HistoryBack(_history.Pop());
                }
                RaisePropertyChanged(() => this.HistoryBackIsEnabled);
              }
              this.IsCtrlKeyPressed = false;
              break;
            // Pressing Ctrl on its own keeps the flag set. Every other key under Ctrl clears it
            // once its action is done.
            case Key.LeftCtrl:
            case Key.RightCtrl:
              break;
            default:
              this.IsCtrlKeyPressed = false;
              break;
          }
          // Sent unconditionally so the engine sees the final state even when the setter above
          // skipped an unchanged value.
          ViewerSdk.KeyboardCtrlPressed(this.IsCtrlKeyPressed);
        }
        else if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down ||
            (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down)
        {
          //検索に戻る
          if (e.Key == Key.F3 && HasSearchEngine && this.SearchHelpButtonIsEnabled)
          {
            this.SearchBackward();
          }
        }
        else
        {//キー単体
          KeyboardAction action = KeyboardAction.KeyActionNone;
          switch (e.Key)
          {
            case Key.Left:
              // Arrow paging follows the reading direction. In right-to-left books Left means next
              // page. Paging works only at 100% or in trace zoom, where scrolling is not needed
              // for panning.
              if (IsTraceZoomMode || (magnificationInt == UI_MAGNIFICATION_UNIT))
              {
                action = (this.IsPageDirectionRightToLeft) ? KeyboardAction.KeyActionNextPage : KeyboardAction.KeyActionPrevPage;
              }
              break;
            case Key.Right:
              if (IsTraceZoomMode || (magnificationInt == UI_MAGNIFICATION_UNIT))
              {
                action = (this.IsPageDirectionRightToLeft) ? KeyboardAction.KeyActionPrevPage : KeyboardAction.KeyActionNextPage;
              }
              break;
            case Key.Space:
            case Key.Down:
              if (IsTraceZoomMode || (magnificationInt == UI_MAGNIFICATION_UNIT))
              {
                action = KeyboardAction.KeyActionNextPage;
              }
              break;
            case Key.Back:
            case Key.Up:
              if (IsTraceZoomMode || (magnificationInt == UI_MAGNIFICATION_UNIT))
              {
                action = KeyboardAction.KeyActionPrevPage;
              }
              break;
            case Key.Home:
              // Home and End jump to the book's ends only at 100% scale. Trace zoom does not
              // enable them.
              if (magnificationInt == UI_MAGNIFICATION_UNIT)
              {
                action = KeyboardAction.KeyActionBeginPage;
              }
              break;
            case Key.End:
              if (magnificationInt == UI_MAGNIFICATION_UNIT)
              {
                action = KeyboardAction.KeyActionEndPage;
              }
              break;
            case Key.Return:
              //検索するテキストがあるなら検索する
              if (HasSearchEngine && this.SearchText != string.Empty)
              {
                StartSearch();
              }
              break;
            case Key.F3:
              if (HasSearchEngine && this.SearchHelpButtonIsEnabled)
              {
                this.SearchForward();
              }
              break;
            // F11 and Escape act on the window directly and return before any engine key action is
            // sent.
            case Key.F11:
              this._parent.EnterFullScreen();
              return;
            case Key.Escape:
              this._parent.ExitFullScreen();
              return;
          }

          // Keys without a mapped action, or blocked by the scale checks above, send nothing to
          // the engine.
          if (action != KeyboardAction.KeyActionNone)
          {
            ViewerSdk.KeyboardEventAction(action);
          }
        }
      }

      private bool isLoading;
      public bool IsLoading
      {
        get { return isLoading; }
        set
        {
          isLoading = value;
          RaisePropertyChanged(() => IsLoading);

          // Starting a load drops the cached font choice, so the next MainFontID read resolves it
          // again from the font provider.
          if (value)
          {
            this.mainFontType = null;
            RaisePropertyChanged(() => MainFontID);
          }
        }
      }

      private bool isReflowing;
      public bool IsReflowing
      {
        get { return isReflowing; }
        set
        {
          // Notifies only on a real change. Entering a reflow also invalidates the page numbers in
          // the side lists through SetReflowingList.
          if (isReflowing != value)
          {
            isReflowing = value;
            RaisePropertyChanged(() => IsReflowing);
            RaisePropertyChanged(() => ControlIsEnabled);

            // The embedded-font option depends on the loading state, so its visibility is
            // refreshed alongside.
            RaisePropertyChanged(() => FontEPUB_USE_ORGIsVisible);

            if (isReflowing)
            {
              SetReflowingList();
            }
          }
        }
      }

      System.Windows.Media.FontFamily defaultFontFamily = new System.Windows.Media.FontFamily("CardoRegular");
      public System.Windows.Media.FontFamily DefaultFontFamily
      {
        get { return defaultFontFamily; }
      }

      public bool FontYuMinchoIsVisible
      {
        get { return AppConstants.YuMinIsVisible(); }
      }

      /// <summary>
      /// EPUBは原文(組込みフォント)が使えるか
      /// </summary>
      public bool FontEPUB_USE_ORGIsVisible
      {
        get 
        {
          // Visible only when the app allows embedded fonts, no load is in progress, and the
          // engine reports the EPUB format id.
          if (!AppConstants.EpubEmbeddedFontIsVisible())
            return false;

          if (IsLoading)
            return false;

          if (EpubFormatId == this.GetBookFormat())
            return true;

          return false;
        } 

      }

      CultureInfo japaneseCulture = new CultureInfo("ja-JP");
      public bool InJapanese
      {
        // Exact culture comparison with "ja-JP". A neutral "ja" culture or another region does not
        // count.
        get { return System.Threading.Thread.CurrentThread.CurrentCulture.Equals(japaneseCulture); }
      }

      private bool isComic;
      public bool IsComic
      {
        get { return isComic; }
        private set
        {
          // Comic status changes which features are available, so every dependent capability
          // property is re-notified.
          isComic = value;
          RaisePropertyChanged(() => HasSearchEngine);
          RaisePropertyChanged(() => CanChangeFontScale);
          RaisePropertyChanged(() => CanChangePageLayout);
          RaisePropertyChanged(() => CanChangeLineSpacing);
          RaisePropertyChanged(() => CanChangeTextDirection);
          RaisePropertyChanged(() => CanChangeNombre);
          RaisePropertyChanged(() => CanAnnotate);
          RaisePropertyChanged(() => AnnotationListTabIsVisible);
          RaisePropertyChanged(() => VScrollIsVisible);
          RaisePropertyChanged(() => HScrollIsVisible);
          RaisePropertyChanged(() => CanGraffiti);
          RaisePropertyChanged(() => IsComic);
        }
      }

      private bool canSearch;
      public bool CanSearch
      {
        get { return canSearch; }
      }

      private void ApplySearchAvailability(bool value)
      {
        // Search availability also feeds several capability properties, so they are re-notified
        // together.
        this.canSearch = value;
        RaisePropertyChanged(() => HasSearchEngine);
        RaisePropertyChanged(() => CanChangeFontScale);
        RaisePropertyChanged(() => CanChangePageLayout);
        RaisePropertyChanged(() => CanChangeLineSpacing);
        RaisePropertyChanged(() => CanChangeTextDirection);
        RaisePropertyChanged(() => TextDirectionRightIsEnabled);
        RaisePropertyChanged(() => TextDirectionLeftIsEnabled);
        RaisePropertyChanged(() => CanChangeNombre);
        RaisePropertyChanged(() => CanAnnotate);
        RaisePropertyChanged(() => AnnotationListTabIsVisible);
        RaisePropertyChanged(() => IsComic);
      }

      private bool isTwoPageLayout;
      public bool IsTwoPageLayout
      {
        get { return isTwoPageLayout; }
        private set
        {
          // The private setters for two-page and fixed layout notify the same capability set,
          // because both disable font, spacing and layout changes for reflowable text.
          isTwoPageLayout = value;
          RaisePropertyChanged(() => CanChangeFontScale);
          RaisePropertyChanged(() => CanChangePageLayout);
          RaisePropertyChanged(() => CanChangeLineSpacing);
          RaisePropertyChanged(() => CanChangeTextDirection);
          RaisePropertyChanged(() => TextDirectionRightIsEnabled);
          RaisePropertyChanged(() => TextDirectionLeftIsEnabled);
          RaisePropertyChanged(() => CanChangeNombre);
          RaisePropertyChanged(() => CanAnnotate);
          RaisePropertyChanged(() => AnnotationListTabIsVisible);
        }
      }

      private bool isSinglePageLayout;
      public bool IsSinglePageLayout
      {
        get { return isSinglePageLayout; }
        private set
        {
          // Stored without notification. No property in this class derives from it.
          isSinglePageLayout = value;
        }
      }

      private bool isFixedLayout;
      public bool IsFixedLayout
      {
        get { return isFixedLayout; }
        private set
        {
          isFixedLayout = value;
          RaisePropertyChanged(() => CanChangeFontScale);
          RaisePropertyChanged(() => CanChangePageLayout);
          RaisePropertyChanged(() => CanChangeLineSpacing);
          RaisePropertyChanged(() => CanChangeTextDirection);
          RaisePropertyChanged(() => TextDirectionRightIsEnabled);
          RaisePropertyChanged(() => TextDirectionLeftIsEnabled);
          RaisePropertyChanged(() => CanChangeNombre);
          RaisePropertyChanged(() => CanAnnotate);
          RaisePropertyChanged(() => AnnotationListTabIsVisible);
        }
      }


      System.Windows.Input.ICommand changeActiveWindowCommand;
      /// <summary> 他のウィンドウがActiveになるコマンド </summary>
      public ICommand ChangeActiveWindowCommand
      {
        get { return changeActiveWindowCommand ?? (changeActiveWindowCommand = new RelayCommand3(() =>
        {
          // Passing false lets ChangeActiveWindow activate the base window when it is not active.
          _parent.ChangeActiveWindow(false);
        })); }
      }

      System.Windows.Input.ICommand setHighFpsCommand;
      /// <summary> FPSを60にするコマンド </summary>
      public ICommand SetHighFpsCommand
      {
        get { return setHighFpsCommand ?? (setHighFpsCommand = new RelayCommand3(() =>
        {
          _parent.SetHighFps();
        })); }
      }

      private bool leftPanelMarginIsVisible = true;
      public bool LeftPanelMarginIsVisible
      {
        get { return leftPanelMarginIsVisible; }
        set
        {
          leftPanelMarginIsVisible = value;
          RaisePropertyChanged(() => LeftPanelMarginIsVisible);
        }
      }

      private bool appBarBottomMarginIsVisible = true;
      public bool AppBarBottomMarginIsVisible
      {
        get { return appBarBottomMarginIsVisible; }
        set
        {
          appBarBottomMarginIsVisible = value;
          RaisePropertyChanged(() => AppBarBottomMarginIsVisible);
        }
      }


      System.Windows.Input.ICommand leftSubPanelCloseCommand;
      public ICommand LeftSubPanelCloseCommand
      {
        get { return leftSubPanelCloseCommand ?? (leftSubPanelCloseCommand = new RelayCommand3(() =>
        {
          LeftSubPanelClose();
        })); }
      }

      public void LeftSubPanelClose()
      {
        // SetHighFps runs only when at least one panel was open. Panels are closed by writing
        // their fields directly, because the public tab setters toggle instead of assigning and
        // would also play animations.
        if (HasOpenSubPanel())
        {
          _parent.SetHighFps();
        }

        if (tableOfContentsTabIsChecked)
        {
          CloseTableOfContents();
        }

        if (bookmarkListTabIsChecked)
        {
          CloseBookmarkList();
        }

        if (annotationListTabIsChecked)
        {
          CloseAnnotationList();
        }

        if (fontSettingTabIsChecked)
        {
          fontSettingTabIsChecked = false;
          RaisePropertyChanged(() => FontSettingTabIsChecked);
        }

        if (brightSettingTabIsChecked)
        {
          brightSettingTabIsChecked = false;
          RaisePropertyChanged(() => BrightSettingTabIsChecked);
        }

        if (styleSettingTabIsChecked)
        {
          styleSettingTabIsChecked = false;
          RaisePropertyChanged(() => StyleSettingTabIsChecked);
        }

        if (otherSettingTabIsChecked)
        {
          otherSettingTabIsChecked = false;
          RaisePropertyChanged(() => OtherSettingTabIsChecked);
        }

        if (traceZoomSettingTabIsChecked)
        {
          traceZoomSettingTabIsChecked = false;
          RaisePropertyChanged(() => TraceZoomSettingTabIsChecked);
        }

        // Called with true, which by the rule in ChangeActiveWindow never activates anything.
        _parent.ChangeActiveWindow(true);
      }

      private void PlayPanelCloseAnimation()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // Plays the hide storyboard. The search bar also hides when search is available, the
          // search box is unchecked and no sub-panel remains open.
          System.Windows.Media.Animation.Storyboard sbShowSidePanelFromLeftAsHide =
          _parent.FindResource("sbShowSidePanelFromLeftAsHide") as System.Windows.Media.Animation.Storyboard;
          window.BeginStoryboard(sbShowSidePanelFromLeftAsHide);
          if (HasSearchEngine && !this.SearchBoxIsChecked && !HasOpenSubPanel())
          {
            System.Windows.Media.Animation.Storyboard sbAppBarSearchHide = _parent.FindResource("sbAppBarSearchHide") as System.Windows.Media.Animation.Storyboard;
            window.BeginStoryboard(sbAppBarSearchHide);
          }
          _parent.ChangeActiveWindow(true);
          _parent.SetHighFps();
        }
      }

      private bool HasOpenSubPanel()
      {
        // True when any of the eight side-panel flags is set.
        if (tableOfContentsTabIsChecked ||
            bookmarkListTabIsChecked ||
            annotationListTabIsChecked ||
            fontSettingTabIsChecked ||
            brightSettingTabIsChecked ||
            styleSettingTabIsChecked ||
            traceZoomSettingTabIsChecked ||
            otherSettingTabIsChecked
            )
        {
          return true;
        }
        else
        {
          return false;
        }
      }

      private bool IsBottomBarVisible()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // Reports whether LeftSubPanelGrid is visible. Search-box animations are skipped while
          // it is shown.
          if (window.LeftSubPanelGrid.Visibility == System.Windows.Visibility.Visible)
          {
            return true;
          }
        }
        return false;
      }


      /// <summary> 設定パネル表示用ボタンのチェック状態 </summary>
      private bool pageSettingIsChecked;
      public bool PageSettingIsChecked
      {
        get { return pageSettingIsChecked; }
        set
        {
          pageSettingIsChecked = value;
          RaisePropertyChanged(() => PageSettingIsChecked);
        }
      }


      private bool contextMenuAttributesIsVisible;
      public bool ContextMenuAttributesIsVisible
      {
        get { return contextMenuAttributesIsVisible; }
        set
        {
          contextMenuAttributesIsVisible = value;
          // Closing the menu clears the Ctrl field directly, without an SDK call, for non-comics.
          // The SDK still learns the open state through ContextMenuIsOpen.
          if (!IsComic && !contextMenuAttributesIsVisible)
          {
            isCtrlKeyPressed = contextMenuAttributesIsVisible;
          }

          ViewerSdk.ContextMenuIsOpen(contextMenuAttributesIsVisible);


          RaisePropertyChanged(() => ContextMenuAttributesIsVisible);
        }
      }

      private GenericRelayCommand<string> magnificationCommand;
      public ICommand MagnificationCommand
      {
        get { return magnificationCommand ?? (magnificationCommand = new GenericRelayCommand<string>(s =>
        {
          // The parameter is a scale in tenths: "15" means 150%. A non-numeric string makes
          // Int32.Parse throw.
          MagnificationInt = Int32.Parse(s);
        })); }
      }

      private int magnificationInt = 10;
      public int MagnificationInt
      {
        get
        {
          return magnificationInt;
        }
        set
        {
          // Pushes the scale to the engine as a factor, so 15 becomes 1.5. No notification is
          // raised and the tooltip is not changed; those update through the Magnification setter,
          // which GetPageScale uses.
          magnificationInt = value;
          HasMouseScroll = (magnificationInt == UI_MAGNIFICATION_UNIT);
          //連携
          ViewerSdk.PageScaleBridge = magnificationInt / (float)UI_MAGNIFICATION_UNIT;
        }
      }

      /// <summary> 拡大率表示用(100%は１) </summary>
      private double magnification = 1;
      public double Magnification
      {
        get { return magnification; }
        // Set from the engine. 1.5 gives magnificationInt 15, and the tooltip is built as 15*10
        // followed by "%", so the tooltip text shows "150%".
        set
        {
          magnification = value;
          magnificationInt = (int) (magnification * UI_MAGNIFICATION_UNIT);
          pageScaleToolTip = (magnificationInt * UI_MAGNIFICATION_UNIT) + "%";
          HasMouseScroll = (magnificationInt == UI_MAGNIFICATION_UNIT);
          RaisePropertyChanged(() => Magnification);
          RaisePropertyChanged(() => MagnificationInt);
          RaisePropertyChanged(() => PageScaleToolTip);
        }
      }

      /// <summary>
      /// Starts as "100%" until the engine first reports a page scale.
      /// </summary>
      string pageScaleToolTip = UI_PAGE_SCALE_DISP_DEFAULT;
      public string PageScaleToolTip
      {
        get { return pageScaleToolTip; }
      }

      bool magnificationVisibleFlg = true;
      public bool MagnificationVisibleFlg
      {
        get { return magnificationVisibleFlg; }
        set
        {
          magnificationVisibleFlg = value;
          RaisePropertyChanged(() => MagnificationVisibleFlg);
        }
      }

      private bool pageListIsChecked;
      public bool PageListIsChecked
      {
        get { return pageListIsChecked; }
        set
        {
          pageListIsChecked = value;
          // Whatever is passed, HasMouseScroll recomputes its value, and an open page list forces
          // it to false.
          HasMouseScroll = pageListIsChecked;
          RaisePropertyChanged(() => PageListIsChecked);
          if (pageListIsChecked)
          {
            // Opening creates a fresh page-list dialog. Closing goes through PageListClose only
            // when a dialog exists.
            PageListOpen();
          }
          else
          {
            if (pageListDialog != null)
            {
              this.PageListClose();
            }
          }
        }
      }

      private PageListViewModel pageListDialog;
      public PageListViewModel PageListDialog
      {
        get { return pageListDialog; }
        set
        {
          pageListDialog = value;
          RaisePropertyChanged(() => PageListDialog);
        }
      }

      public void PageListOpen()
      {
        // The sidebar closes first, including the search box, so the page list is the only panel
        // shown.
        this.SideBarClose(true, false);
        this.PageListDialog = new PageListViewModel(this, bookmarkList, annotationList);
      }
      public void PageListClose()
      {
        if (PageListDialog != null)
        {
          // The dialog is marked closed before the reference is dropped, so its view can react.
          this.PageListDialog.IsClose = true;
        }
        // The field is written instead of the property, because the setter would call this method
        // again.
        this.pageListIsChecked = false;
        this.HasMouseScroll = this.pageListIsChecked;
        RaisePropertyChanged(() => PageListIsChecked);
        this.PageListDialog = null;
        this._parent.ChangeActiveWindow(false);
      }


      private TextFunctionViewModel webSearchTextFunction;
      public TextFunctionViewModel WebSearchTextFunctionViewModel
      {
        get { return webSearchTextFunction ?? (webSearchTextFunction = new TextFunctionViewModel(this, global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_WEB)); }
      }

      private TextFunctionViewModel wikiTextFunction;
      public TextFunctionViewModel WikiTextFunctionViewModel
      {
        get { return wikiTextFunction ?? (wikiTextFunction = new TextFunctionViewModel(this, global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_WIKI)); }
      }

      private TextFunctionViewModel dictionaryTextFunction;
      public TextFunctionViewModel DictionaryTextFunctionViewModel
      {
        get { return dictionaryTextFunction ?? (dictionaryTextFunction = new TextFunctionViewModel(this, global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_DICTIONARY)); }
      }

      private TextFunctionViewModel copyTextFunction;
      public TextFunctionViewModel CopyTextFunctionViewModel
      {
        get
        {
          // The id is chosen on every read, but the instance is cached on the first one. Copy
          // permission at first access therefore decides the function id for the window's
          // lifetime, and an empty id is used when copying is not allowed.
          string id;
          if (!AppConstants.CopyIsPermitted())
          {
            id = string.Empty;
          }
          else
          {
            id = global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_COPY;
          }
          return copyTextFunction ?? (copyTextFunction = new TextFunctionViewModel(this, id));
        }
      }
      public bool HasSearchTextFunction
      {
        // True when the active text-function provider offers web, wiki or dictionary search.
        get { return HasTextFunction(global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_WEB)
                    || HasTextFunction(global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_WIKI)
                    || HasTextFunction(global::GarbeLia.Core.Ebook.Engine.TextFunctionIds.CMD_SEARCH_DICTIONARY); }
      }

      private bool isCursorHide;
      public bool IsCursorHide
      {
        get { return isCursorHide; }
        set
        {
          isCursorHide = value;
          RaisePropertyChanged(() => IsCursorHide);
        }
      }

      /// <summary>
      /// Upper bound for SearchTextList. The oldest entry is dropped once it is reached.
      /// </summary>
      private int maxSearchHistory = 10;

      private ObservableCollection<string> searchTextList = new ObservableCollection<string>();
      public ObservableCollection<string> SearchTextList
      {
        get { return searchTextList; }
        set
        {
          searchTextList = value;
          RaisePropertyChanged(() => SearchTextList);
        }
      }

      private string searchText = string.Empty;
      public string SearchText
      {
        get { return searchText; }
        set
        {
          if (searchText != value)
          {
            searchText = value;
            // Any edit disables next and previous until StartSearch runs again, so F3 cannot step
            // through hits for text that was never searched.
            SearchHelpButtonIsEnabled = false;
            RaisePropertyChanged(() => SearchText);
          }
        }
      }

      private bool searchBoxIsChecked;
      public bool SearchBoxIsChecked
      {
        get { return searchBoxIsChecked; }
        set
        {
          searchBoxIsChecked = value;
          // The help-button animation always follows the box. The box animation and SearchEnd run
          // only when LeftSubPanelGrid is hidden.
          UpdateSearchPanel();
          if (!IsBottomBarVisible())
          {
            if (searchBoxIsChecked)
            {
              PlaySearchBoxAnimation(true);
            }
            else
            {
              // SearchEnd writes the field to false and notifies, so turning the box off also
              // clears the text and resets highlighting.
              SearchEnd();
            }
          }
          RaisePropertyChanged(() => SearchBoxIsChecked);

        }
      }

      private bool isSearching;
      public bool IsSearching
      {
        get { return isSearching; }
        set
        {
          isSearching = value;
          RaisePropertyChanged(() => IsSearching);
        }
      }

      public bool HasSearchEngine
      {
        get { return CanSearch; }
      }

      public bool ControlIsEnabled
      {
        get
        {
          return !this.IsReflowing;
        }
      }

      private bool searchHelpButtonIsEnabled;
      public bool SearchHelpButtonIsEnabled
      {
        get { return searchHelpButtonIsEnabled; }
        set
        {
          searchHelpButtonIsEnabled = value;
          RaisePropertyChanged(() => SearchHelpButtonIsEnabled);
        }
      }

      RelayCommand3 searchStartCommand;
      public ICommand SearchStartCommand
      {
        get { return searchStartCommand ?? (searchStartCommand = new RelayCommand3(() =>
        {
          StartSearch();
        })); }
      }

      RelayCommand3 searchEndCommand;
      public ICommand SearchEndCommand
      {
        get { return searchEndCommand ?? (searchEndCommand = new RelayCommand3(() =>
        {
          SearchEnd();
        })); }
      }

      RelayCommand3 searchNextCommand;
      public ICommand SearchNextCommand
      {
        get { return searchNextCommand ?? (searchNextCommand = new RelayCommand3(() =>
        {
          SearchForward();
        })); }
      }

      RelayCommand3 searchPrevCommand;
      public ICommand SearchPrevCommand
      {
        get { return searchPrevCommand ?? (searchPrevCommand = new RelayCommand3(() =>
        {
          SearchBackward();
        })); }
      }

      RelayCommand3 searchTextClearCommand;

      public ICommand SearchTextClearCommand
      {
        get { return searchTextClearCommand ?? (searchTextClearCommand = new RelayCommand3(() =>
        {
          this.SearchText = string.Empty;
        })); }
      }

      private void PlaySearchBoxAnimation(bool visible)
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          System.Windows.Media.Animation.Storyboard sbAppBarSearch;
          if (visible)
          {
            // Chooses the show or hide storyboard for the search bar, then keeps focus handling
            // consistent through ChangeActiveWindow.
            sbAppBarSearch = _parent.FindResource("sbAppBarSearch") as System.Windows.Media.Animation.Storyboard;
          }
          else
          {
            sbAppBarSearch = _parent.FindResource("sbAppBarSearchHide") as System.Windows.Media.Animation.Storyboard;
          }
          window.BeginStoryboard(sbAppBarSearch);
          _parent.ChangeActiveWindow(true);
        }
      }

      private void PlaySearchHelpAnimation(bool visible)
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          System.Windows.Media.Animation.Storyboard sbBtnPinLeft;
          if (visible)
          {
            sbBtnPinLeft = _parent.FindResource("sbBtnPinLeft") as System.Windows.Media.Animation.Storyboard;
          }
          else
          {
            // Hiding the help buttons reuses the search-bar hide storyboard.
            sbBtnPinLeft = _parent.FindResource("sbAppBarSearchHide") as System.Windows.Media.Animation.Storyboard;
          }
          window.BeginStoryboard(sbBtnPinLeft);

          _parent.ChangeActiveWindow(true);
        }
      }

      private void StartSearch()
      {
        // Enables next and previous and closes the history dropdown before the engine search
        // starts.
        IsSearching = true;
        SearchHelpButtonIsEnabled = true;
        IsSearchDropOpen = false;
        if (searchText != string.Empty)
        {
          // Only non-empty text enters the history. The search itself is still sent for empty
          // text.
          AddSearchTextToHistory();
        }
        ViewerSdk.SearchStart(this.SearchText, SearchAction.Start);
      }

      public void SearchEnd()
      {
        // The field is written instead of the property, because the setter calls SearchEnd and
        // would recurse.
        searchBoxIsChecked = false;
        RaisePropertyChanged(() => SearchBoxIsChecked);
        if (!IsBottomBarVisible())
        {
          PlaySearchBoxAnimation(false);
        }
        PlaySearchHelpAnimation(false);

        // Highlighting is reset in the engine before the text is cleared, so no stale hits stay
        // marked.
        ResetSearch();
        SearchText = string.Empty;
        IsSearching = false;

        // Moves keyboard focus back to the base window so page keys work again. A failure is only
        // logged to the console.
        if (!(this._parent as MainWindow)._basewin.Focus())
        {
          Console.WriteLine("SEARCHCLOSE set focus NG.");
        }
      }

      private void ResetSearch()
      {
        ViewerSdk.SearchReset();
      }

      private void SearchForward()
      {
        ViewerSdk.SearchStart(this.SearchText, SearchAction.Next);
      }

      private void SearchBackward()
      {
        ViewerSdk.SearchStart(this.SearchText, SearchAction.Prev);
      }

      private void AddSearchTextToHistory()
      {
        if (SearchText.Length < 0)
        {
          return;
        }

        if (SearchTextList == null)
        {
          return;
        }

        bool isSame = false;
        // Exact, case-sensitive match: "Foo" and "foo" are both kept. An existing entry stays
        // where it is instead of moving to the top.
        foreach (var s in SearchTextList)
        {
          if (isSame = string.Equals(s, SearchText))
          {
            break;
          }
        }

        if (isSame)
        {
          return;
        }

        //リストの中から一番古い履歴を削除
        if (SearchTextList.Count >= maxSearchHistory)
        {
          SearchTextList.RemoveAt(SearchTextList.Count - 1);
        }
        SearchTextList.Insert(0, SearchText);
      }

      /// <summary> 検索ヒットならTrue </summary>
      private bool isSearchHit = true;
      /// <summary> 検索ヒットならTrue </summary>
      public bool IsSearchHit
      {
        get { return isSearchHit; }
        set
        {
          isSearchHit = value;
          // Notifies SearchHelpButtonIsEnabled rather than IsSearchHit, so the buttons bound to it
          // re-evaluate.
          RaisePropertyChanged(() => SearchHelpButtonIsEnabled);
        }
      }

      private bool isSearchDropOpen;
      public bool IsSearchDropOpen
      {
        get { return isSearchDropOpen; }
        set
        {
          bool preIsSearchDropOpen = isSearchDropOpen;
          isSearchDropOpen = value;
          RaisePropertyChanged(() => IsSearchDropOpen);
          // If the history dropdown closes while Enter is held, the user picked an entry with the
          // keyboard, so the search starts immediately.
          if (preIsSearchDropOpen && !value && System.Windows.Input.Keyboard.IsKeyDown(Key.Return))
          {//Enterから操作
            StartSearch();
          }
        }
      }

      /// <summary> 文字サイズ設定表示用ボタンのチェック状態 </summary>
      private bool fontSettingTabIsChecked;
      public bool FontSettingTabIsChecked
      {
        get { return fontSettingTabIsChecked; }
        set
        {
          // Toggle setter: the assigned value is ignored and the flag flips. Closing plays the
          // panel-close animation, and opening shows the search bar when search is available. The
          // other tab setters follow the same pattern.
          fontSettingTabIsChecked = !fontSettingTabIsChecked;

          if (!fontSettingTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => FontSettingTabIsChecked);

        }
      }

      /// <summary> 表示設定表示用ボタンのチェック状態 </summary>
      private bool brightSettingTabIsChecked;
      public bool BrightSettingTabIsChecked
      {
        get { return brightSettingTabIsChecked; }
        set
        {
          brightSettingTabIsChecked = !brightSettingTabIsChecked;

          if (!brightSettingTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => BrightSettingTabIsChecked);
        }
      }

      private PageBright brightSettingIsChecked;
      public PageBright BrightSettingIsChecked
      {
        get { return brightSettingIsChecked; }
        set
        {
          brightSettingIsChecked = value;
          // Brightness is pushed to the engine when the user changes it. GetPageBright writes the
          // field only.
          ViewerSdk.PageBrightBridge = brightSettingIsChecked;
          RaisePropertyChanged(() => BrightSettingIsChecked);
        }
      }

      /// <summary> ページ外の表示設定表示用ボタンのチェック状態 </summary>
      private bool styleSettingTabIsChecked;
      /// <summary> ページ外の表示設定表示用ボタンのチェック状態 </summary>
      public bool StyleSettingTabIsChecked
      {
        get { return styleSettingTabIsChecked; }
        set
        {
          styleSettingTabIsChecked = !styleSettingTabIsChecked;

          if (!styleSettingTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => StyleSettingTabIsChecked);
        }
      }

      public bool VScrollIsVisible
      {
        get
        {
          // The vertical scrollbar is hidden when ANGLE rendering is used. Otherwise it shows for
          // comics and for left-to-right text.
          return (!IsCocosUseAngle && (IsComic || !IsPageDirectionRightToLeft));
        }
      }

      public bool HScrollIsVisible
      {
        get
        {
          // The horizontal scrollbar shows for comics and right-to-left text, so comics get both
          // bars.
          return (IsComic || IsPageDirectionRightToLeft);
        }
      }

      public bool BookIsVisible
      {
        get { return !IsCocosUseAngle; }
      }

      /// <summary> トレースズーム設定表示用ボタンのチェック状態 </summary>
      private bool traceZoomSettingTabIsChecked;
      /// <summary> トレースズーム設定表示用ボタンのチェック状態 </summary>
      public bool TraceZoomSettingTabIsChecked
      {
        get { return traceZoomSettingTabIsChecked; }
        set
        {
          traceZoomSettingTabIsChecked = !traceZoomSettingTabIsChecked;

          if (!traceZoomSettingTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => TraceZoomSettingTabIsChecked);
        }
      }

      private bool otherSettingTabIsChecked;
      public bool OtherSettingTabIsChecked
      {
        get { return otherSettingTabIsChecked; }
        set
        {
          otherSettingTabIsChecked = !otherSettingTabIsChecked;

          if (!otherSettingTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => OtherSettingTabIsChecked);
        }
      }

      private USER_FONT_TYPE? mainFontType;
      public USER_FONT_TYPE MainFontID
      {
        get
        {
          // Resolved lazily from the provider's initial font-set name. A name that does not parse
          // as USER_FONT_TYPE is reported and replaced by IPAEXMIN.
          if (!this.mainFontType.HasValue)
          {
            USER_FONT_TYPE w;
            if (Enum.TryParse(FontListProvider.Factory.Get().GetInitialFontsetName(), out w))
            {
              this.mainFontType = w;
            }
            else
            {
              Report.Error(0, "Rollback to initial value. MainFontID");
              this.mainFontType = USER_FONT_TYPE.IPAEXMIN;
            }
          }
          return this.mainFontType.Value;
        }
        set
        {
          // Re-selecting the current font does nothing. Otherwise the choice is stored, notified,
          // and applied to both the font provider and the engine.
          if (this.mainFontType.HasValue && this.mainFontType == value)
          {
            return;
          }
          
          this.mainFontType = value;
          RaisePropertyChanged(() => MainFontID);
          ApplyMainFont(value);
        }
      }

      private void ApplyMainFont(USER_FONT_TYPE value)
      {
        // The enum name is the key shared by the font provider and the engine.
        FontListProvider.Factory.Get().SetFontCollectionType(value.ToString());
        ViewerSdk.MainFontChanged(value.ToString());
      }

      private int fontScaleValue = 10;
      public int FontScaleValue
      {
        get
        {
          return fontScaleValue;
        }
        set
        {
          // A new size starts a reflow. The engine receives the value in tenths as a factor, so 12
          // is sent as 1.2.
          if (fontScaleValue != value)
          {
            fontScaleValue = value;
            this.IsReflowing = true;
            this.IsMaxUpdate = false; //リフロー終了時にtrueにしている

            ViewerSdk.FontScaleBridge = fontScaleValue / (double) UI_FONT_SCALE_UNIT;
          }
        }
      }

      /// <summary> フォントサイズ用プロパティ（表示用で１とか２とか） </summary>
      private double fontScale = 1;
      public double FontScale
      {
        get { return fontScale; }
        set
        {
          fontScale = value;
          // Engine report path. 1.5 gives fontScaleValue 15 and a tooltip of 15×10 followed by
          // "%", which is "150%". The field is written directly, so no reflow or engine push
          // happens.
          fontScaleValue = (int) (System.Math.Round(fontScale, 1) * UI_FONT_SCALE_UNIT);
          fontScaleToolTip = (fontScaleValue * UI_FONT_SCALE_UNIT) + "%";
          RaisePropertyChanged(() => FontScale);
          RaisePropertyChanged(() => FontScaleValue);
          RaisePropertyChanged(() => FontScaleToolTip);
        }
      }

      public bool CanChangeFontScale
      {
        get
        {
          // Font size is fixed for comics, two-page layout and fixed layout. Line spacing and
          // nombre use the same rule.
          if (IsComic || IsTwoPageLayout || IsFixedLayout)
          {
            return false;
          }
          else
          {
            return true;
          }
        }
      }

      private string fontScaleToolTip = string.Empty;
      public string FontScaleToolTip
      {
        get { return fontScaleToolTip; }
      }

      private int fontScaleSliderPos;
      public int FontScaleSliderPos
      {
        get { return fontScaleSliderPos; }
        set
        {
          fontScaleSliderPos = value;
          RaisePropertyChanged(() => FontScaleSliderPos);

        }
      }

      private PageLayout pageLayout;
      public PageLayout PageLayout
      {
        get { return pageLayout; }
        set
        {
          if (pageLayout != value)
          {
            // Maps the choice onto an engine layout. A wide view gives Double or Single, a tall
            // one gives DoublePageVerticalScroll or SinglePageVerticalScroll. If the window is not
            // a MainWindow, orientation is Unknown and nothing changes.
            HBPageLayoutType type = HBPageLayoutType.SinglePageHorizontalScroll;
            var side = GetWindowOrientation();
            switch (side)
            {
              case WindowOrientation.Horizontal:
                if (value == PageLayout.Spread)
                {
                  type = HBPageLayoutType.Double;
                }
                else
                {
                  type = HBPageLayoutType.Single;
                }
                break;
              case WindowOrientation.Vertical:
                if (value == PageLayout.Spread)
                {
                  type = HBPageLayoutType.DoublePageVerticalScroll;
                }
                else
                {
                  type = HBPageLayoutType.SinglePageVerticalScroll;
                }
                break;
              default:
                return;
            }
            pageLayout = value;
            // Changing the layout always resets the transition to Slide and derives the page
            // effect from it. Effect bindings are not notified here.
            pageTransition = PageTransition.Slide;
            RaisePropertyChanged(() => PageTransition);
            pageEffect = FileSettingStorage.MapTransitionToEffect(pageTransition);
            ViewerSdk.ChangePageLayout(type, pageLayout, pageTransition, pageEffect);
            RaisePropertyChanged(() => PageLayout);
          }
        }
      }

      private PageTransition pageTransition;
      public PageTransition PageTransition
      {
        get { return pageTransition; }
        set
        {
          if (pageTransition != value)
          {
            HBPageLayoutType type = HBPageLayoutType.SinglePageHorizontalScroll;
            var side = GetWindowOrientation();
            switch (side)
            {
              // Changing the transition resets the layout to single-page scrolling: horizontal for
              // a wide view, VScroll for a tall one.
              case WindowOrientation.Horizontal:
                pageLayout = PageLayout.Single;
                type = HBPageLayoutType.SinglePageHorizontalScroll;
                break;
              case WindowOrientation.Vertical:
                pageLayout = PageLayout.VScroll;
                type = HBPageLayoutType.SinglePageVerticalScroll;
                break;
              default:
                return;
            }
            pageTransition = value;
            RaisePropertyChanged(() => PageLayout);
            pageEffect = FileSettingStorage.MapTransitionToEffect(pageTransition);
            ViewerSdk.ChangePageLayout(type, pageLayout, pageTransition, pageEffect);
            RaisePropertyChanged(() => PageTransition);
          }
        }
      }

      private WindowOrientation GetWindowOrientation()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // Width greater than height counts as horizontal. Equal sides count as vertical.
          if (window._basewin.Cocos2dView_Width > window._basewin.Cocos2dView_Height)
          {
            return WindowOrientation.Horizontal;
          }
          return WindowOrientation.Vertical;
        }
        return WindowOrientation.Unknown;
      }

      public bool CanChangePageLayout
      {
        get
        {
          // Only comics offer a page-layout choice.
          if (IsComic)
          {
            return true;
          }
          else
          {
            return false;
          }
        }
      }

      public bool CanChangePageLayoutVer1_5
      {
        get
        {
          return true;
        }
      }

      public bool IsPageTransitionEnabled
      {
        get
        {
          // The engine bridge can override the book's capability. Otherwise the engine-reported
          // CanChangePageTransition decides.
          if (ViewerSDK.ViewerSdk.CanIgnoreOMFCapabilityBridge)
          {
            return true;
          }
          else
          {
            return CanChangePageTransition;
          }
        }
      }

      private bool canChangePageTransition = true;
      public bool CanChangePageTransition
      {
        get { return canChangePageTransition; }
        set
        {
          canChangePageTransition = value;
          RaisePropertyChanged(() => IsPageTransitionEnabled);
        }
      }

      private SpacingLevel lineSpacing;
      public SpacingLevel LineSpacing
      {
        get { return lineSpacing; }
        set
        {
          lineSpacing = value;
          // Spacing is pushed to the engine on user change. GetSpacingLevel writes the field only.
          ViewerSdk.LineSpacingBridge = value;
          RaisePropertyChanged(() => LineSpacing);
        }
      }


      public bool CanChangeLineSpacing
      {
        get
        {
          if (IsComic || IsTwoPageLayout || IsFixedLayout)
          {
            return false;
          }
          else
          {
            return true;
          }
        }
      }

      public FlowDirection _textDirection;
      public FlowDirection TextDirection
      {
        get { return _textDirection; }
        set
        {
          // Only a real change applies. textDirectionChanged records that the user changed
          // direction, and the force-horizontal warning depends on it.
          if (_textDirection != value)
          {
            ApplyTextDirection(value);
            textDirectionChanged = true;
          }
        }
      }

      private bool textDirectionChanged;
      public void ClearTextDirectionChangedFlag()
      {
        textDirectionChanged = false;
      }

      private void ApplyTextDirection(FlowDirection value)
      {
        // A new direction may trigger the force-horizontal warning again. The engine receives the
        // enum as a short.
        this.textDirectionWarned = false;
        if (_textDirection != value)
        {
          SetTextDirectionFlag(false);
        }
        _textDirection = value;
        ViewerSdk.TextDirectionBridge = (short) _textDirection;
      }

      public bool CanChangeTextDirection
      {
        get
        {
          // For comics or a locked direction the answer is true in two-page layout and otherwise
          // equals IsFixedLayout. A locked single-page reflowable book therefore gives false, and
          // every unlocked non-comic book gives true.
          if (IsComic || IsTextDirectionLocked())
          {
            if (!IsTwoPageLayout)
            {
              return IsFixedLayout;
            }
          }
          return true;
        }
      }

      public bool TextDirectionRightIsLocked
      {
        get
        {
          // A button counts as locked when direction cannot change and it is the current
          // direction.
          return IsPageDirectionRightToLeft && !CanChangeTextDirection;
        }
      }

      public bool TextDirectionLeftIsLocked
      {
        get
        {
          return !IsPageDirectionRightToLeft && !CanChangeTextDirection;
        }
      }

      public bool TextDirectionRightIsEnabled
      {
        get
        {
          // When locked, only the current direction's button stays enabled: locked to
          // right-to-left enables Right and disables Left. With no lock both are enabled.
          if (TextDirectionRightIsLocked)
          {
            return true;
          }
          if (TextDirectionLeftIsLocked)
          {
            return false;
          }
          return true;
        }
      }

      public bool TextDirectionLeftIsEnabled
      {
        get
        {
          if (TextDirectionLeftIsLocked)
          {
            return true;
          }
          if (TextDirectionRightIsLocked)
          {
            return false;
          }
          return true;
        }
      }

      private bool textDirectionFlag;
      private bool GetTextDirectionFlag()
      {
        return textDirectionFlag;
      }

      private void SetTextDirectionFlag(bool value)
      {
        textDirectionFlag = value;
      }

      private bool textDirectionLocked;
      private bool IsTextDirectionLocked()
      {
        return textDirectionLocked;
      }

      private void SetTextDirectionLocked(bool value)
      {
        textDirectionLocked = value;
      }

      private bool enableNombre = false;
      public bool EnableNombre
      {
        get { return enableNombre; }
        set
        {
          enableNombre = value;
          // Pushed to the engine on user change. GetEnableNombre writes the field only.
          ViewerSdk.EnableNombreBridge = enableNombre;
          RaisePropertyChanged(() => EnableNombre);
        }
      }

      public bool CanChangeNombre
      {
        get
        {
          if (IsComic || IsTwoPageLayout || IsFixedLayout)
          {
            return false;
          }
          else
          {
            return true;
          }
        }
      }

      private PageEffect pageEffect;
      public PageEffect PageEffect
      {
        get
        {
          return pageEffect;
        }
        set
        {
          pageEffect = value;
          // UsePageShadow is derived from this, so it is notified too.
          ViewerSdk.PageEffectBridge = pageEffect;
          RaisePropertyChanged(() => PageEffect);
          RaisePropertyChanged(() => UsePageShadow);
        }
      }

      private bool isDrawGraffiti = true;
      public bool IsDrawGraffiti
      {
        get
        {
          // ANGLE rendering hides graffiti whatever is stored. Assigning still pushes the stored
          // value to the engine.
          if (IsCocosUseAngle)
          {
            return false;
          }
          return isDrawGraffiti;
        }
        set
        {
          isDrawGraffiti = value;
          ViewerSdk.IsDrawGraffitiBridge = isDrawGraffiti;
          RaisePropertyChanged(() => IsDrawGraffiti);
          RaisePropertyChanged(() => AnnotationListTabIsVisible);
        }
      }

      public bool UsePageShadow
      {
        // A checkbox-friendly view of PageEffect: true means UseShadow, false means None.
        get { return PageEffect == PageEffect.UseShadow; }
        set { PageEffect = value ? PageEffect.UseShadow : PageEffect.None; }
      }

      private bool canChangePageEffect;
      public bool CanChangePageEffect
      {
        get { return canChangePageEffect; }
        set
        {
          canChangePageEffect = value;
        }
      }

      private bool pageDoubleClick = true;
      public bool PageDoubleClick
      {
        get { return pageDoubleClick; }
        set
        {
          pageDoubleClick = value;
          ViewerSdk.PageDoubleClickBridge = pageDoubleClick;
          RaisePropertyChanged(() => PageDoubleClick);
        }
      }
      
      public bool _isCocosUseAngle;
      public bool IsCocosUseAngle
      {
        get { return _isCocosUseAngle; }

        set
        {
          if (_isCocosUseAngle != value)
          {
            _isCocosUseAngle = value;

            // Turning ANGLE on shows a checkbox message when offline reading is disabled.
            // Scrollbar, book visibility and graffiti availability all depend on this flag.
            if (_isCocosUseAngle && !ViewModelLocator.GetUserRepository().IsOfflineReadingEnabled)
            {
              ShowMessage(global::GarbeLia.Properties.Resources.OpenGlUnderVersionMassage, true);
            }

            RaisePropertyChanged(() => IsCocosUseAngle);
            RaisePropertyChanged(() => VScrollIsVisible);
            RaisePropertyChanged(() => BookIsVisible);
            RaisePropertyChanged(() => CanGraffiti);
          }

        }
      }

      public int UpPinchSens
      {
        get { return 5; }
      }

      public int DownPinchSens
      {
        get { return -5; }
      }

      private int pinchChangesSize;
      public int PinchChangesSize
      {
        get { return pinchChangesSize; }
        set { pinchChangesSize = value; }
      }

      public bool CanPinch
      {
        get
        {
          return AppConstants.PinchPageScaleSettingIsAllowed();
        }
      }
      
      private bool pinchOperation;
      public bool PinchOperation
      {
        get
        {
          return pinchOperation;
        }
        set
        {
          // When pinching is not allowed the assignment is dropped silently, so the flag stays
          // false.
          if (CanPinch)
          {
            pinchOperation = value;
            ViewerSdk.PinchOperationBridge = pinchOperation;
            RaisePropertyChanged(() => PinchOperation);
          }
        }
      }

      private bool isPinch;
      public bool IsPinch
      {
        get
        {
          return isPinch;
        }
        set
        {
          isPinch = value;
          ViewerSdk.PinchManipulator(isPinch);
          RaisePropertyChanged(() => IsPinch);
        }
      }

      public bool CanEnergySave
      {
        get
        {
          return AppConstants.EnergySaveModeIsAllowed();
        }
      }

      public bool IsEnergySave
      {
        get
        {
          return ViewerSdk.IsEnergySaveBridge;
        }
        set
        {
          ViewerSdk.IsEnergySaveBridge = value;
          RaisePropertyChanged(() => IsEnergySave);
        }
      }

      private bool isPinchMessage;
      public bool IsPinchMessage
      {
        get
        {
          return isPinchMessage;
        }

        set
        {
          isPinchMessage = value;
          // Showing notifies at once. Hiding delays the notification by two seconds on a pool
          // thread, so the message stays visible briefly after the gesture ends.
          if (isPinchMessage)
          {
            RaisePropertyChanged(() => IsPinchMessage);
          }
          else
          {
            Task.Factory.StartNew(() =>
            {
              System.Threading.Thread.Sleep(2000);
              RaisePropertyChanged(() => IsPinchMessage);
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
          }
        }
      }

      private int pinchArgument;
      public int UllArguments
      {
        get
        {
          return pinchArgument;
        }
        set
        {
          pinchArgument = value;
        }
      }

      private int pinchFontScale;
      public int PinchFontScale
      {
        get
        {
          return pinchFontScale;
        }
        set
        {
          pinchFontScale = value;
          RaisePropertyChanged(() => PinchFontScale);
        }
      }

      private float pinchPageScale;
      public float PinchPageScale
      {
        get
        {
          return pinchPageScale;
        }
        set
        {
          pinchPageScale = value;
          // The pinch scale is in tenths and goes to the engine as a factor, so 15 becomes 1.5.
          ViewerSdk.ChangePinchPageScaleBridge((float)pinchPageScale / UI_FONT_SCALE_UNIT);
          RaisePropertyChanged(() => PinchPageScale);
        }
      }

      private RelayCommand3 pinchFontScaleChangeCommand;
      public ICommand PinchFontScaleChangeCommand
      {
        get { return pinchFontScaleChangeCommand ?? (pinchFontScaleChangeCommand = new RelayCommand3(() => ApplyPinchFontScale())); }
      }

      private void ApplyPinchFontScale()
      {
          // Commits the pinched size, which starts a reflow only when it differs from the current
          // size. The message field is cleared and notified directly, skipping the two-second
          // delay of the setter.
          FontScaleValue = PinchFontScale;//文字ポイント更新
          isPinchMessage = false;
          RaisePropertyChanged(() => IsPinchMessage);
      }

      /// <summary>目次を表示する(SideBar)</summary>
      private bool tableOfContentsTabIsChecked;
      public bool TableOfContentsTabIsChecked
      {
        get { return tableOfContentsTabIsChecked; }
        set
        {
          // Toggle setter. Opening also re-notifies TableOfContentsListSource so the list binding
          // re-reads the source.
          tableOfContentsTabIsChecked = !tableOfContentsTabIsChecked;
          if (tableOfContentsTabIsChecked)
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
            RaisePropertyChanged(() => TableOfContentsListSource);
          }
          else
          {
            this.PlayPanelCloseAnimation();
          }
          RaisePropertyChanged(() => TableOfContentsTabIsChecked);
        }
      }

      public void TableOfContentsJumpToClose()
      {
        CloseTableOfContents();
      }

      private ObservableCollection<TableOfContentsItemViewModel> tableOfContentsItems = new ObservableCollection<TableOfContentsItemViewModel>();
      private bool tableOfContentsDirty = true;
      private ObservableCollection<TableOfContentsItemViewModel> TableOfContentsItems
      {
        get
        {
          if (tableOfContentsDirty)
          {
            tableOfContentsDirty = false;
          }
          return tableOfContentsItems;
        }
        set
        {
          tableOfContentsItems = value;
        }
      }

      private CollectionViewSource tableOfContentsViewSource;
      public CollectionViewSource TableOfContentsListSource
      {
        get
        {
          if (tableOfContentsViewSource == null)
          {
            tableOfContentsViewSource = new CollectionViewSource();
          }
          // Returns the same CollectionViewSource every time. Opening the tab only clears the
          // dirty flag.
          if (TableOfContentsTabIsChecked && tableOfContentsDirty)
          {
            tableOfContentsDirty = false;
          }
          return tableOfContentsViewSource;
        }
      }

      private bool tableOfContentsExistFlg;
      public bool TableOfContentsExistFlg
      {
        get { return tableOfContentsExistFlg; }
        set
        {
          tableOfContentsExistFlg = value;
          RaisePropertyChanged(() => TableOfContentsExistFlg);
        }
      }

      private ICommand tableOfContentsListCloseCommand;
      public ICommand TableOfContentsListCloseCommand
      {
        get { return tableOfContentsListCloseCommand ?? (tableOfContentsListCloseCommand = new RelayCommand3(() =>
        {
          CloseTableOfContents();
        })); }
      }

      private void CloseTableOfContents()
      {
        tableOfContentsTabIsChecked = false;
        RaisePropertyChanged(() => TableOfContentsTabIsChecked);
      }

      private void OpenTableOfContents()
      {
        tableOfContentsTabIsChecked = true;
        RaisePropertyChanged(() => TableOfContentsTabIsChecked);
      }

      public void LoadTableOfContents()
      {
        // Queued at ContextIdle so the rebuild runs after pending UI work and on the UI thread.
        _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(BuildTableOfContents));
      }

      private bool hasLabelContents;
      public bool HasLabelContents
      {
        get { return hasLabelContents; }
        set
        {
          hasLabelContents = value;
          RaisePropertyChanged(() => HasLabelContents);
        }
      }

      public void BookmarkListJumpToClose()
      {
        CloseBookmarkList();
      }

      private bool bookmarkListTabIsChecked;
      public bool BookmarkListTabIsChecked
      {
        get { return bookmarkListTabIsChecked; }
        set
        {
          bookmarkListTabIsChecked = !bookmarkListTabIsChecked;
          if (!bookmarkListTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => BookmarkListTabIsChecked);
        }
      }

      private ObservableCollection<BookmarkItemViewModel2> bookmarkItems = new ObservableCollection<BookmarkItemViewModel2>();
      private bool bookmarkListDirty = true;
      private ObservableCollection<BookmarkItemViewModel2> BookmarkItems
      {
        get
        {
          // The first read, or a read after the list is marked dirty, queues a rebuild and returns
          // the current collection. The new items appear once BuildBookmarkList runs.
          if (bookmarkListDirty)
          {
            bookmarkListDirty = false;
            LoadBookmarkList();
          }
          return bookmarkItems;
        }
        set
        {
          bookmarkItems = value;
        }
      }

      private bool bookmarkAdded;
      public bool BookmarkAdded
      {
        get { return bookmarkAdded; }
        set
        {
          // Ignored unless bookmarking is possible. On a real change the engine adds or removes
          // the bookmark at the current page before the flag is stored.
          if (CanBookmark)
          {
            if (bookmarkAdded != value)
            {
              if (value)
              {
                AddBookmarkAtCurrentPage();
              }
              else
              {
                RemoveBookmarkAtCurrentPage();
              }
            }
            bookmarkAdded = value;
            RaisePropertyChanged(() => BookmarkAdded);
          }
        }
      }

      public bool KeyboardBookmarkAdded
      {
        // Read-only view of the same flag for keyboard-triggered bindings.
        get { return bookmarkAdded; }
      }

      RelayCommand3 addBookmarkCommand;
      public ICommand AddBookmarkCommand
      {
        get { return addBookmarkCommand ?? (addBookmarkCommand = new RelayCommand3(
                     () => AddBookmarkAtCurrentPage(),
                     () => CanBookmark)); }
      }

      RelayCommand3 removeBookmarkCommand;
      public ICommand RemoveBookmarkCommand
      {
        get { return removeBookmarkCommand ?? (removeBookmarkCommand = new RelayCommand3(
                     () => RemoveBookmarkAtCurrentPage(),
                     () => CanBookmark)); }
      }

      ICommand bookmarkListCloseCommand;
      public ICommand BookmarkListCloseCommand
      {
        get { return bookmarkListCloseCommand ?? (bookmarkListCloseCommand = new RelayCommand3(() =>
        {
          CloseBookmarkList();
        })); }
      }

      private void CloseBookmarkList()
      {
        bookmarkListTabIsChecked = false;
        RaisePropertyChanged(() => BookmarkListTabIsChecked);
      }

      private void OpenBookmarkList()
      {
        bookmarkListTabIsChecked = true;
        RaisePropertyChanged(() => BookmarkListTabIsChecked);
      }

      private void AddBookmarkAtCurrentPage()
      {
        if (!CanBookmark)
          return;

        // Uses the engine-reported CurrentPageIndex, so the bookmark lands on the page the engine
        // last announced.
        ViewerSdk.AddBookmark(CurrentPageIndex);
      }

      private void RemoveBookmarkAtCurrentPage()
      {
        if (!CanBookmark)
          return;

        ViewerSdk.RemoveBookmark(CurrentPageIndex);
      }

      private CollectionViewSource bookmarkListViewSource = new CollectionViewSource();
      public CollectionViewSource BookmarkListSource
      {
        get
        {
          if (bookmarkListViewSource == null)
          {
            bookmarkListViewSource = new CollectionViewSource();
          }
          if (bookmarkListDirty)
          {
            bookmarkListDirty = false;
            LoadBookmarkList();
          }
          return bookmarkListViewSource;
        }
      }

      private void LoadBookmarkList()
      {
        _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(BuildBookmarkList));
      }

      private Bookmark currentBookmark;
      private Bookmark GetCurrentBookmark()
      {
        return currentBookmark;
      }

      private void SetCurrentBookmark(Bookmark value)
      {
        currentBookmark = value;
      }

      private bool canBookmark;
      public bool CanBookmark
      {
        get { return canBookmark; }
        set
        {
          canBookmark = value;
          RaisePropertyChanged(() => CanBookmark);
        }
      }
      internal void SetCanBookmark(bool value)
      {
        CanBookmark = value;
      }

      private bool bookmarkExistFlg;
      public bool BookmarkExistFlg
      {
        get { return bookmarkExistFlg; }
        set
        {
          bookmarkExistFlg = value;
          RaisePropertyChanged(() => BookmarkExistFlg);
        }
      }
      private void SetCurrentBookmarkFromList()
      {
        // Type 1 entries mark the current bookmark. Only the first one is taken.
        SetCurrentBookmark(bookmarkList.FirstOrDefault(p => p.Type == 1));
      }

      private bool forceOpenTop;
      public bool ForceOpenTop
      {
        get { return forceOpenTop; }
        set
        {
          forceOpenTop = value;
        }
      }


      private IEnumerable<Bookmark> CreateBookmarkSequence()
      {
        if (bookmarkList == null)
        {
          return Enumerable.Empty<Bookmark>();
        }
        // Type -1 entries on the current page decide whether that page counts as bookmarked. A
        // missing list yields an empty sequence.
        return bookmarkList.Where(p => p.Type == -1 && p.PageIndex == CurrentPageIndex);
      }

      private void RefreshBookmarkAdded()
      {
        // The field is written directly, because the setter would call the engine to add or
        // remove.
        bookmarkAdded = CreateBookmarkSequence().Any();
        RaisePropertyChanged(() => BookmarkAdded);
      }

      private bool annotationListTabIsChecked;
      public bool AnnotationListTabIsChecked
      {
        get { return annotationListTabIsChecked; }
        set
        {
          annotationListTabIsChecked = !annotationListTabIsChecked;
          if (!annotationListTabIsChecked)
          {
            this.PlayPanelCloseAnimation();
          }
          else
          {
            if (this.HasSearchEngine)
            {
              this.PlaySearchBoxAnimation(true);
            }
          }
          RaisePropertyChanged(() => AnnotationListTabIsChecked);
        }
      }

      public bool AnnotationListTabIsVisible
      {
        get {
          // When the engine allows graffiti annotations, a comic shows the tab only while graffiti
          // drawing is on. Otherwise annotation permission alone decides.
          if (ViewerSdk.CanUseGraffitiAnnotationBridge)
          {
            return (CanAnnotate && (!IsComic || IsDrawGraffiti));
          }
          return CanAnnotate;
        }
      }

      public bool GetAnnotationListTabIsVisible()
      {
        return this.AnnotationListTabIsVisible;
      }

      private ObservableCollection<BookmarkItemViewModel> annotationItems = new ObservableCollection<BookmarkItemViewModel>();
      private bool annotationListDirty = true;
      private ObservableCollection<BookmarkItemViewModel> AnnotationItems
      {
        get
        {
          if (annotationListDirty)
          {
            annotationListDirty = false;
            LoadAnnotationList();
          }
          return annotationItems;
        }
        set
        {
          annotationItems = value;
        }
      }

      private CollectionViewSource annotationListViewSource;
      public CollectionViewSource AnnotationListSource
      {
        get
        {
          if (annotationListViewSource == null)
          {
            annotationListViewSource = new CollectionViewSource();
          }
          if (annotationListDirty)
          {
            annotationListDirty = false;
            LoadAnnotationList();
          }
          return annotationListViewSource;
        }
      }

      private void LoadAnnotationList()
      {
        _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(BuildAnnotationList));
      }

      public void AnnotationListJumpToClose()
      {
        CloseAnnotationList();
      }

      private bool canAnnotate;
      public bool CanAnnotate
      {
        get
        {
          // Comics additionally need graffiti to be allowed by the app.
          if (IsComic)
          {
            return canAnnotate && AppConstants.GraffitiIsAllowed(); 
          }
          return canAnnotate;
        }
      }

      internal void SetCanAnnotate(bool value)
      {
        // Several derived permissions read canAnnotate, so each is re-notified.
        canAnnotate = value;
        RaisePropertyChanged(() => CanAnnotate);
        RaisePropertyChanged(() => CanGraffiti);
        RaisePropertyChanged(() => IsBookInfo);
        RaisePropertyChanged(() => AnnotationListTabIsVisible);
      }

      private bool annotationExistFlg;
      public bool AnnotationExistFlg
      {
        get { return annotationExistFlg; }
        set
        {
          annotationExistFlg = value;
          RaisePropertyChanged(() => AnnotationExistFlg);
        }
      }

      public SolidColorBrush AnnotationColorBrush
      {
        get { return _annotationColorBrush; }
        set
        {
          _annotationColorBrush = value;
          RaisePropertyChanged(() => AnnotationColorBrush);
        }
      }

      private ANNOTATE_MARK_TYPE annotateType;
      public ANNOTATE_MARK_TYPE AnnotateType
      {
        get { return annotateType; }
        set
        {
          annotateType = value;
          RaisePropertyChanged(() => AnnotateType);
        }
      }

      /// <summary>
      /// These fields are static, so the last chosen color, mark type and line width are shared by
      /// every instance and persist across books.
      /// </summary>
      public static SolidColorBrush _annotationColorBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 239, 0));
      public static SolidColorBrush _annotationBeforeColorBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 239, 0));
      public static GraffitiLineWidth _graffitiBeforeLineWidth = GraffitiLineWidth.LineWidth_Middle;

      public SolidColorBrush AnnotationBeforeColorBrush
      {
        get { return _annotationBeforeColorBrush; }
        set
        {
          _annotationBeforeColorBrush = value;
          RaisePropertyChanged(() => AnnotationBeforeColorBrush);
        }
      }
      
      public GraffitiLineWidth GraffitiBeforeLineWidth
      {
        get { return _graffitiBeforeLineWidth; }
        set
        {
          _graffitiBeforeLineWidth = value;
          RaisePropertyChanged(() => GraffitiBeforeLineWidth);
        }
      }

      public static ANNOTATE_MARK_TYPE _annotateBeforeType;
      public ANNOTATE_MARK_TYPE AnnotateBeforeType
      {
        get { return _annotateBeforeType; }
        set { _annotateBeforeType = value; }
      }

      private AnnotationCommentEditViewModel commentDialog;
      public AnnotationCommentEditViewModel CommentDialog
      {
        get { return commentDialog; }
        set
        {
          commentDialog = value;
          RaisePropertyChanged(() => CommentDialog);
        }
      }

      ICommand annotateCommand;
      public ICommand AnnotateCommand
      {
        get { return annotateCommand ?? (annotateCommand = new GenericRelayCommand<ANNOTATE_COLOR>(
                     (e) => AddAnnotationWithColor(e, ANNOTATE_MARK_TYPE.MARK_TYPE_MARK),
                     c => CanAnnotate)); }
      }

      ICommand annotateLineCommand;
      public ICommand AnnotateLineCommand
      {
        get { return annotateLineCommand ?? (annotateLineCommand = new GenericRelayCommand<ANNOTATE_COLOR>(
                     (e) => AddAnnotationWithColor(e, ANNOTATE_MARK_TYPE.MARK_TYPE_LINE),
                     c => CanAnnotate)); }
      }

      ICommand updateColorCommand;
      public ICommand UpdateColorCommand
      {
        get { return updateColorCommand ?? (updateColorCommand = new GenericRelayCommand<ANNOTATE_COLOR>(
                     (e) => UpdateAnnotationColor(e),
                     c => CanAnnotate)); }
      }

      ICommand updateMarkTypeCommand;
      public ICommand UpdateMarkTypeCommand
      {
        get { return updateMarkTypeCommand ?? (updateMarkTypeCommand = new GenericRelayCommand<ANNOTATE_MARK_TYPE>(
                     (e) => UpdateAnnotationMarkType(e),
                     c => CanAnnotate)); }
      }

      ICommand annotateWithCommentCommand;
      public ICommand AnnotateWithCommentCommand
      {
        get { return annotateWithCommentCommand ?? (annotateWithCommentCommand = new RelayCommand3(
                     () => AnnotateWithComment(),
                     () => CanAnnotate)); }
      }

      ICommand updateCommentCommand;
      public ICommand UpdateCommentCommand
      {
        get { return updateCommentCommand ?? (updateCommentCommand = new RelayCommand3(
                     () => UpdateComment(null),
                     () => CanAnnotate)); }
      }

      ICommand removeAnnotationCommand;
      public ICommand RemoveAnnotationCommand
      {
        get { return removeAnnotationCommand ?? (removeAnnotationCommand = new RelayCommand3(
                     () => RemoveAnnotation(),
                     () => CanAnnotate)); }

      }


      ICommand annotationListCloseCommand;
      public ICommand AnnotationListCloseCommand
      {
        get { return annotationListCloseCommand ?? (annotationListCloseCommand = new RelayCommand3(() =>
        {
          CloseAnnotationList();
        })); }
      }

      private void CloseAnnotationList()
      {
        annotationListTabIsChecked = false;
        RaisePropertyChanged(() => AnnotationListTabIsChecked);
      }

      private void OpenAnnotationList()
      {
        annotationListTabIsChecked = true;
        RaisePropertyChanged(() => AnnotationListTabIsChecked);
      }

      /// <summary>
      /// The low 24 bits become RGB and alpha is forced to 255. For 0xFFEF00, R is 255, G is 239
      /// and B is 0. Higher bits are dropped by the byte casts.
      /// </summary>
      public System.Windows.Media.Color IntToColor(int intColor)
      {
        int A = (0xFF);
        byte R = (byte)(intColor >> 16);
        byte G = (byte)(intColor >> 8);
        byte B = (byte)(intColor >> 0);

        return new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)A, R, G, B)).Color;
      }

      private SolidColorBrush GetAnnotationBrush(ANNOTATE_COLOR color)
      {
        // Maps an enum color to a brush from the window resources. BEFORE reuses the last chosen
        // brush, and unknown values fall back to the yellow resource.
        if (color == ANNOTATE_COLOR.YELLOW)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationYellow"];
        }
        else if (color == ANNOTATE_COLOR.YELLOGREEN)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationYellowGreen"];
        }
        else if (color == ANNOTATE_COLOR.BLUE)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationBlue"];
        }
        else if (color == ANNOTATE_COLOR.PURPLERED)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationPurpleRed"];
        }
        else if (color == ANNOTATE_COLOR.PURPLE)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationPurple"];
        }
        else if (color == ANNOTATE_COLOR.RED)
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationRed"];
        }
        else if (color == ANNOTATE_COLOR.BEFORE)
        {
          return AnnotationBeforeColorBrush;
        }
        else
        {
          return (System.Windows.Media.SolidColorBrush)_parent.Resources["AnnotationYellow"];
        }
      }

      public void AnnotateWithComment()
      {
        // Opens the comment editor seeded with the selected annotation's title, then clears the
        // selection so a second command does nothing.
        if (_annotation == null)
        {
          return;
        }
        CommentDialog = new AnnotationCommentEditViewModel(_annotation.Title, this);
        _annotation = null;
      }

      public void UpdateComment(Bookmark annotation = null)
      {
        if (annotation == null)
        {
          if (_annotation == null)
          {
            return;
          }
          // Text annotations open the comment editor. Graffiti instead jumps to its page, closing
          // the page list first, and puts the engine in graffiti mode for that annotation.
          if (_annotation.IsGraffiti == false)
          {
            CommentDialog = new AnnotationCommentEditViewModel(_annotation, this);
          }
          else
          {
            if (PageListIsChecked)
            {
              this.PageListClose();
            }
            // PageIndex is converted for PageJump by subtracting one, so PageIndex 5 jumps to
            // index 4.
            this.PageJump(_annotation.PageIndex - 1, false);
            ViewerSdk.GraffitiMode(true, _annotation.AnnotationIndex);
          }          
        }
        else
        {
          if (annotation.IsGraffiti == false)
          {
            CommentDialog = new AnnotationCommentEditViewModel(annotation, this);
          }
          else
          {
            if (PageListIsChecked)
            {
              this.PageListClose();
            }
            this.PageJump(annotation.PageIndex - 1, false);
            ViewerSdk.GraffitiMode(true, annotation.AnnotationIndex);
          }
        }
        // The selection is cleared in every branch that reaches here.
        _annotation = null;
      }

      private void AddAnnotationWithColor(ANNOTATE_COLOR color, ANNOTATE_MARK_TYPE type)
      {
        if (!CanAnnotate)
        {
          return;
        }
        // The chosen brush and mark type become the remembered defaults for the next annotation.
        SolidColorBrush brush = GetAnnotationBrush(color);
        AnnotationBeforeColorBrush = brush;
        AnnotateBeforeType = type;
        // The color is packed under a fixed 0x7E high byte. A brush with R 255, G 239 and B 0
        // gives 0x7EFFEF00.
        ViewerSdk.AddAnnotation(0x7E000000 | (brush.Color.R << 16) | (brush.Color.G << 8) | (brush.Color.B), (int)color, (int)type, string.Empty);
      }

      private void UpdateAnnotationColor(ANNOTATE_COLOR color)
      {
        if (!CanAnnotate)
        {
          return;
        }
        if (_annotation == null)
        {
          return;
        }
        AnnotationBeforeColorBrush = GetAnnotationBrush(color);
        // Same packing as AddAnnotationWithColor, applied to the selected annotation and sent as
        // an update.
        _annotation.Color = 0x7E000000 | (AnnotationBeforeColorBrush.Color.R << 16) | (AnnotationBeforeColorBrush.Color.G << 8) | (AnnotationBeforeColorBrush.Color.B);
        _annotation.ColorType = (int)color;
        ViewerSdk.UpdateAnnotation(_annotation);

      }

      private void UpdateAnnotationMarkType(ANNOTATE_MARK_TYPE type)
      {
        if (!CanAnnotate)
        {
          return;
        }
        if (_annotation == null)
        {
          return;
        }
        // The new mark type also becomes the remembered default.
        AnnotateBeforeType = type;
        _annotation.MarkType = (int)AnnotateBeforeType;
        ViewerSdk.UpdateAnnotation(_annotation);
      }

      private void RemoveAnnotation()
      {
        if (!CanAnnotate)
        {
          return;
        }
        // Does nothing without a selected annotation.
        if (_annotation != null)
        {
          ViewerSdk.RemoveAnnotation(_annotation);
        }
      }


      public bool CanGraffiti
      {
        // Graffiti needs app permission, a comic, annotation permission and non-ANGLE rendering.
        get { return AppConstants.GraffitiIsAllowed() && IsComic && canAnnotate && !IsCocosUseAngle; }
      }

      private GraffitiEditViewModel graffitiEditDialog;
      public GraffitiEditViewModel GraffitiEditDialog
      {
        get { return graffitiEditDialog; }
        set
        {
          graffitiEditDialog = value;
          RaisePropertyChanged(() => GraffitiEditDialog);
        }
      }

      public void ShowGraffitiEditDialog(Bookmark annotation = null)
      {
        // Media playback UI is closed before the graffiti editor opens.
        this.MediaPlayerClose();
        this.GraffitiEditDialog = new GraffitiEditViewModel(annotation, this);
      }

      public void HideGraffitiEditDialog()
      {
        // Restores the margins hidden when the editor opened and brings the base window back to
        // the front.
        LeftPanelMarginIsVisible = AppBarBottomMarginIsVisible = true;
        this.GraffitiEditDialog = null;
        MainWindow window = this._parent as MainWindow;
        if (window != null)
        {
          window._basewin.Activate();
        }
      }

      private GraffitiMessageBoxViewModel graffitiMessageBox;
      public GraffitiMessageBoxViewModel GraffitiMessageBox
      {
        get { return graffitiMessageBox; }
        set
        {
          graffitiMessageBox = value;
          RaisePropertyChanged(() => GraffitiMessageBox);
        }
      }

      private bool graffitiSync = false;
      public bool GraffitiSync
      {
        get { return graffitiSync; }
        set
        {
          graffitiSync = value;
          RaisePropertyChanged(() => GraffitiSync);
        }
      }

      private string graffitiSyncText = string.Empty;
      public string GraffitiSyncText
      {
        get { return graffitiSyncText; }
        set
        {
          graffitiSyncText = value;
          RaisePropertyChanged(() => GraffitiSyncText);
        }
      }

      /// <summary> トレースズーム中 </summary>
      private bool isTraceZoomMode;
      public bool _isTraceZoomModeBefore;
      private bool traceZoomModeInitialized;
      public bool IsTraceZoomMode
      {
        get { return isTraceZoomMode; }
        set
        {
          // HasMouseScroll is recomputed, so trace zoom re-enables wheel scrolling. Leaving the
          // mode also stops auto-play, and entering it hides the bottom pin bar.
          isTraceZoomMode = value;
          HasMouseScroll = isTraceZoomMode;
          if (isTraceZoomMode)
          {
            TraceZoomModeContent = global::GarbeLia.Properties.Resources.TraceZoomEnd;
          }
          else
          {
            TraceZoomModeContent = global::GarbeLia.Properties.Resources.TraceZoomStart;
            IsTraceZoomAutoPlayMode = false;
          }

          if (isTraceZoomMode)
          {
            BottomBarClose();
          }
          ApplyTraceZoomMode();
          // The previous mode is recorded after the engine has been told.
          _isTraceZoomModeBefore = isTraceZoomMode;
        }
      }
      /// <summary> IsTraceZoomModeのコンテント(開始or終了)</summary>
      private string traceZoomModeContent = global::GarbeLia.Properties.Resources.TraceZoomStart;
      public string TraceZoomModeContent
      {
        get { return traceZoomModeContent; }
        set
        {
          traceZoomModeContent = value;
          RaisePropertyChanged(() => TraceZoomModeContent);
        }
      }

      private bool isTraceZoomAutoPlayMode;
      public bool IsTraceZoomAutoPlayMode
      {
        get { return isTraceZoomAutoPlayMode; }
        set
        {
          // The start and stop helpers update the button caption and pass the flag to the engine.
          isTraceZoomAutoPlayMode = value;
          if (isTraceZoomAutoPlayMode)
          {
            StartTraceZoomAutoPlay();
          }
          else
          {
            StopTraceZoomAutoPlay();
          }
          RaisePropertyChanged(() => IsTraceZoomAutoPlayMode);
        }
      }
      /// <summary> IsTraceZoomAutoPlayModeのコンテント(再生or停止)</summary>
      private string traceZoomAutoPlayContent = global::GarbeLia.Properties.Resources.TraceZoomPlay;
      public string TraceZoomAutoPlayContent
      {
        get { return traceZoomAutoPlayContent; }
        set
        {
          traceZoomAutoPlayContent = value;
          RaisePropertyChanged(() => TraceZoomAutoPlayContent);
        }
      }

      private int traceZoomAutoPlayInterval = 10;
      public int TraceZoomAutoPlayIntervalValue
      {
        get { return traceZoomAutoPlayInterval; }
        set
        {
          traceZoomAutoPlayInterval = value;
          // The interval is in tenths of a second for display: 25 is shown as 2.5 by
          // TraceZoomAutoPlayIntervalText.
          ViewerSdk.AutoPlayInterval(traceZoomAutoPlayInterval);
          RaisePropertyChanged(() => TraceZoomAutoPlayIntervalText);
          RaisePropertyChanged(() => TraceZoomAutoPlayIntervalValue);
        }
      }

      public float TraceZoomAutoPlayIntervalText
      {
        get { return traceZoomAutoPlayInterval / 10f; }
      }

      RelayCommand3 traceZoomCommand;
      public ICommand TraceZoomCommand
      {
        // Re-applies the current mode. The command is enabled only while trace zoom is available.
        get { return traceZoomCommand ?? (traceZoomCommand = new RelayCommand3(
                     () => { ApplyTraceZoomMode(); },
                     () => CanTraceZoom)); }
      }

      RelayCommand3 goToNextTraceZoomAnchorCommand;
      public ICommand GoToNextTraceZoomAnchorCommand
      {
        get
        {
          return goToNextTraceZoomAnchorCommand ??
                 (goToNextTraceZoomAnchorCommand = new RelayCommand3(GoToNextTraceZoomAnchor,
                                                                        () => IsTraceZoomMode));
        }
      }

      RelayCommand3 goToPrevTraceZoomAnchorCommand;
      public ICommand GoToPrevTraceZoomAnchorCommand
      {
        get
        {
          return goToPrevTraceZoomAnchorCommand ??
                 (goToPrevTraceZoomAnchorCommand = new RelayCommand3(GoToPrevTraceZoomAnchor,
                                                                        () => IsTraceZoomMode));
        }
      }

      private void ApplyTraceZoomMode()
      {
        // Nothing happens when the book does not support trace zoom.
        if (!CanTraceZoom)
        {
          return;
        }

        // On the first use only, the anchor commands are told to re-evaluate, because their
        // CanExecute depends on IsTraceZoomMode.
        if (!traceZoomModeInitialized)
        {
          if (this.goToNextTraceZoomAnchorCommand != null)
          {
            this.goToNextTraceZoomAnchorCommand.RaiseCanExecuteChanged();
          }
          RaisePropertyChanged(() => GoToNextTraceZoomAnchorCommand);
          if (this.goToPrevTraceZoomAnchorCommand != null)
          {
            this.goToPrevTraceZoomAnchorCommand.RaiseCanExecuteChanged();
          }
          RaisePropertyChanged(() => GoToPrevTraceZoomAnchorCommand);
          traceZoomModeInitialized = true;
        }
        // The magnification control is hidden while trace zoom is active.
        MagnificationVisibleFlg = !isTraceZoomMode;

        ViewerSdk.TraceZoomMode(isTraceZoomMode);

      }

      private bool canTraceZoom;
      public bool CanTraceZoom
      {
        get { return canTraceZoom; }
        set
        {
          canTraceZoom = value;
        }
      }

      private bool canGoToTraceZoomAnchor = true;
      public bool CanGoToTraceZoomAnchor
      {
        get { return canGoToTraceZoomAnchor; }
        set
        {
          canGoToTraceZoomAnchor = value;
          RaisePropertyChanged(() => CanGoToTraceZoomAnchor);
        }
      }

      private void GoToNextTraceZoomAnchor()
      {
        // Anchor moves are ignored while CanGoToTraceZoomAnchor is false.
        if (CanGoToTraceZoomAnchor)
        {
          ViewerSdk.GoToTraceZoomAnchor(true);
        }
      }

      private void GoToPrevTraceZoomAnchor()
      {
        if (CanGoToTraceZoomAnchor)
        {
          ViewerSdk.GoToTraceZoomAnchor(false);
        }
      }

      private void StartTraceZoomAutoPlay()
      {
        TraceZoomAutoPlayContent = global::GarbeLia.Properties.Resources.TraceZoomStop;
        ViewerSdk.AutoPlayInterval(traceZoomAutoPlayInterval);
        ViewerSdk.AutoPlayTraceZoomAnchor(isTraceZoomAutoPlayMode);
      }

      private void StopTraceZoomAutoPlay()
      {
        TraceZoomAutoPlayContent = global::GarbeLia.Properties.Resources.TraceZoomPlay;
        ViewerSdk.AutoPlayTraceZoomAnchor(isTraceZoomAutoPlayMode);
      }

      private bool maskTransmission;
      public bool MaskTransmission
      {
        get { return maskTransmission; }
        set
        {
          maskTransmission = value;
          ViewerSdk.MaskTransmissionBridge = maskTransmission;
          RaisePropertyChanged(() => MaskTransmission);
        }
      }

      private float traceZoomSliderPos = 1f;
      private float traceZoomSliderDivisor = 10f;
      public float TraceZoomSliderPos
      {
        get { return traceZoomSliderPos; }
        set
        {
          // Stores a tenth of what is assigned: setting 15 stores 1.5, and reading then returns
          // 1.5.
          traceZoomSliderPos = value / traceZoomSliderDivisor;
          RaisePropertyChanged(() => TraceZoomSliderPos);
        }
      }

      private int seekbarPos;
      private int lastSeekbarValue;
      public int SeekbarPos
      {
        get { return seekbarPos; }
        set
        {
          seekbarPos = value;
          // The seek bar is 1-based against a 0-based label list, so position 1 shows
          // PageLabels[0]. Positions must lie between 1 and the label count when labels exist.
          if (PageLabels != null && PageLabels.Count > 0)
          {
            PageLabel = PageLabels[value - 1];
          }
          RaisePropertyChanged(() => SeekbarPos);

        }
      }

      public int CurrentPageNum
      {
        get
        {
          // Converts the 0-based engine index to a 1-based page number: index 4 shows 5, and any
          // index of 0 or below shows 1.
          if (CurrentPageIndex <= 0)
            return 1;

          if (CurrentPageIndex > 0)
            return CurrentPageIndex + 1;

          return 1;
        }
        set
        {
          // Setting a page number jumps to the 0-based index and clears search highlighting.
          PageJump(value - 1, false);
        }
      }

      public bool IsPageDirectionRightToLeft
      {
        get
        {
          return TextDirection == GarbeLia.Core.Ebook.Engine.FlowDirection.RightToLeft;
        }
      }


      private string pageLabel;
      public string PageLabel
      {
        get { return pageLabel; }
        set
        {
          pageLabel = value;
          RaisePropertyChanged(() => PageLabel);
        }
      }

      private List<string> pageLabels;
      public List<string> PageLabels
      {
        get { return pageLabels; }
        set
        {
          pageLabels = value;
        }
      }

      private bool mediaPlayerIsChecked;
      public bool MediaPlayerIsChecked
      {
        get { return mediaPlayerIsChecked; }
        set
        {
          // Ignored until playback has started once, because IsMediaPlaying sets
          // _initMediaPlaying. While the graffiti editor is open, checking updates the engine
          // state without opening the player.
          if (_initMediaPlaying)
          {
            mediaPlayerIsChecked = value;
            if (mediaPlayerIsChecked)
            {
              if (this.GraffitiEditDialog == null)
              {
                MediaPlayerOpen();
              }
            }
            else
            {
              MediaPlayerClose();
            }
            ViewerSdk.MediaPlay_UI_State(mediaPlayerIsChecked);
            RaisePropertyChanged(() => MediaPlayerIsChecked);
          }
        }
      }

      private MediaPlayerViewModel mediaPlayerDialog;
      public MediaPlayerViewModel MediaPlayerDialog
      {
        get { return mediaPlayerDialog; }
        set
        {
          mediaPlayerDialog = value;
          RaisePropertyChanged(() => MediaPlayerDialog);
        }
      }

      private MEDIAPLAY_STATE mediaPlayState;
      private MEDIAPLAY_STATE GetMediaPlayState()
      {
        return mediaPlayState;
      }

      private void SetMediaPlayState(MEDIAPLAY_STATE value)
      {
        mediaPlayState = value;
        // The open player dialog mirrors the state. Without a dialog only the field changes.
        if (this.MediaPlayerDialog != null)
        {
          this.MediaPlayerDialog.MediaPlayState = value;
        }
      }

      public bool _isMediaPlaying;
      public bool _initMediaPlaying;
      public bool IsMediaPlaying
      {
        get
        {
          return _isMediaPlaying;
        }
        set
        {
          _isMediaPlaying = value;
          if (_isMediaPlaying)
          {
            // The first playback while the player is unchecked unlocks MediaPlayerIsChecked.
            // OpenFile clears the unlock for the next book.
            if (!MediaPlayerIsChecked)
            {
              if (!_initMediaPlaying)
              {
                _initMediaPlaying = true;
              }
            }
          }
          if (MediaPlayerDialog != null)
          {
            MediaPlayerDialog.IsMediaPlaying = _isMediaPlaying;
          }
        }
      }

      private float mediaPlayPosition;
      public float MediaPlayPosition
      {
        get
        {
          return mediaPlayPosition;
        }
        set
        {
          mediaPlayPosition = value;
          if (MediaPlayerDialog != null)
          {
            MediaPlayerDialog.MediaPlayPosition = mediaPlayPosition;
          }
        }
      }

      private float mediaPlayDuration = 1f;
      public float MediaPlayDuration
      {
        get
        {
          return mediaPlayDuration;
        }
        set
        {
          mediaPlayDuration = value;
          if (MediaPlayerDialog != null)
          {
            MediaPlayerDialog.MediaPlayDuration = mediaPlayDuration;
          }
        }
      }

      private int mediaPlayRate = 5;
      public int MediaPlayRate
      {
        get { return mediaPlayRate; }
        set
        {
          mediaPlayRate = value;
          RaisePropertyChanged(() => MediaPlayRate);
        }
      }

      public void MediaPlayerOpen()
      {
        // The dialog starts from a snapshot of state, position, duration and rate. Later updates
        // reach it through the forwarding setters.
        MediaPlayerDialog = new MediaPlayerViewModel(this, mediaPlayState, mediaPlayPosition, mediaPlayDuration, mediaPlayRate);
      }

      public void MediaPlayerClose()
      {
        MediaPlayerDialog = null;
      }

      public bool HistoryBackIsEnabled
      {
        get { return HasHistory(); }
      }

      RelayCommand3 historyBackCommand;
      public ICommand HistoryBackCommand
      {
        get { return historyBackCommand ?? (historyBackCommand = new RelayCommand3(() =>
        {
          GoBackInHistory();
        })); }
      }


      private void GoBackInHistory()
      {
        if (_history.Count != 0)
        {
          // Pops one entry, if any, and always refreshes the back button's enabled state.
          ViewerSdk.HistoryBack(_history.Pop());
        }
        RaisePropertyChanged(() => HistoryBackIsEnabled);
      }

      private bool HasHistory()
      {
        return (_history.Count > 0);
      }

      //--書籍案内
      private BookGuideViewModel bookGuideDialog;
      public BookGuideViewModel BookGuideDialog
      {
        get { return bookGuideDialog; }
        set
        {
          bookGuideDialog = value;
          // HasMouseScroll ignores the assigned value and recomputes it, so an open guide disables
          // wheel scrolling.
          this.HasMouseScroll = bookGuideDialog != null;
          RaisePropertyChanged(() => BookGuideDialog);
        }
      }

      public void OpenBookGuideDialog(bool bNext)
      {
        // Opens only when no guide is shown, a book path is known and the guide reports a book id
        // for the requested direction.
        if (BookGuideDialog != null)
        {
          return;
        }
        if (String.IsNullOrWhiteSpace(currentFilePath))
        {
          return;
        }
        var bookId = -1;
        if (!BookGuideViewModel.AllowToShowBookGuide(currentFilePath, bNext, out bookId))
        {
          return;
        }

        BookGuideDialog = new BookGuideViewModel(
            currentFilePath, bookId, bNext,
            this, _dispatcher);
      }

      public void OpenBookFromGuide(string filePath)
      {
        // Before switching books, window info loading is skipped, the page list and media UI are
        // closed, and jump history is cleared so Back cannot target the old book.
        ViewerSdk.SkipLoadWindowInfo = true;
        if (PageListIsChecked)
        {
          this.PageListClose();
        }
        if (this.MediaPlayerIsChecked)
        {
          this.MediaPlayerIsChecked = false;
        }
        if (_history.Count != 0)
        {
          _history.Clear();
          this.RaisePropertyChanged(() => this.HistoryBackIsEnabled);
        }
        this._parent.OpenFile(filePath, true);
        MainWindow window = this._parent as MainWindow;
        if (window != null)
        {
          // Focus moves to the base window's _com element after the relaunch has been queued at
          // the same priority.
          window._basewin.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => { window._basewin._com.Focus(); }));
        }
      }
      //--書籍案内-end


      private PopupViewModel popupDialog;
      public PopupViewModel PopupDialog
      {
        get { return popupDialog; }
        set
        {
          popupDialog = value;
          RaisePropertyChanged(() => PopupDialog);
        }
      }

      public void OpenPopupDialog(ImageSource image, bool isVertical, int bgcolor, IntPtr json)
      {
        if (PopupDialog != null)
        {
          return;
        }
        // Only one popup at a time. The sidebar closes first while the search box is kept.
        this.SideBarClose(true, false);

        PopupDialog = new PopupViewModel(image, isVertical, bgcolor, json, this);
      }
      public void ClosePopupDialog()
      {
        if (PopupDialog == null)
        {
          return;
        }
        // Closing a popup reports the context menu closed through SetHighFps before the dialog is
        // dropped.
        this._parent.SetHighFps();
        PopupDialog = null;
      }

      public bool IsBookInfo
      {
        // Book info requires app permission and annotation permission.
        get { return AppConstants.BookInfoIsAllowed() && canAnnotate; }
      }

      private BookInfoViewModel bookInfoDialog;
      public BookInfoViewModel BookInfoDialog
      {
        get { return bookInfoDialog; }
        set
        {
          bookInfoDialog = value;
          // Replacing or closing book info also closes any review dialog opened from it.
          this.BookInfoReviewDialog = null;
          this.HasMouseScroll = bookInfoDialog != null;
          RaisePropertyChanged(() => BookInfoDialog);
        }
      }

      private BookInfoReviewViewModel bookInfoReviewDialog;
      public BookInfoReviewViewModel BookInfoReviewDialog
      {
        get { return bookInfoReviewDialog; }
        set
        {
          bookInfoReviewDialog = value;
          RaisePropertyChanged(() => BookInfoReviewDialog);
        }
      }

      public void OpenBookInfoDialog()
      {
        if (BookInfoDialog != null)
        {
          return;
        }
        SideBarClose(true, false);

        bool isStore = false;
        // A negative id means book info cannot be shown for the current path.
        var bookId = BookInfoViewModel.AllowToShowBookInfo(currentFilePath, out isStore);
        if (bookId < 0)
        {
          return;
        }
        BookInfoDialog = new BookInfoViewModel(
            currentFilePath, bookId, isStore,
            this, _dispatcher);
      }

      public void CloseBookInfoDialog()
      {
        if (BookInfoDialog == null)
        {
          return;
        }
        BookInfoDialog = null;
      }

      public int GetBookFormat()
      {
        return ViewerSdk.GetBookFormat();
      }

      private ICommand bookInfoCommand;
      public ICommand BookInfoCommand
      {
        get { return bookInfoCommand ?? (bookInfoCommand = new RelayCommand3(() => OpenBookInfoDialog())); }
      }

      /// <summary> book import </summary>
      private bool forBookimport;
      public bool ForBookimport
      {
        get { return forBookimport; }
        set
        {
          forBookimport = value;

        }
      }

      private string importBookInfofile = string.Empty;
      public string ImportBookInfofile
      {
        get { return importBookInfofile; }
        set { this.importBookInfofile = value; }
      }

      public void GetIsReflowing(bool isReflowing)
      {
        // On reflow end the window activation, the image-size flag and the import hand-off all run
        // before IsReflowing flips to false.
        if (!isReflowing)
        {
          _parent.ChangeActiveWindow(false);
          MainWindow window = this._parent as MainWindow;
          if (window != null)
          {
            window._basewin.isImageSizeChanged = false;
          }

          if (this.ForBookimport)
          {
            this._parent.ReflowEnd_ForBookimport();
          }
        }
        // Starting a reflow invalidates list page numbers through the IsReflowing setter.
        IsReflowing = isReflowing;
      }

      public void GetIsLoading(bool isLoading)
      {
        IsLoading = isLoading;
      }

      public void CheckWindowSizeChange(int width, int height)
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // The size check is deferred to ContextIdle and runs in the three-argument overload with
          // the MainWindow.
          _parent.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
          {
            this.CheckWindowSizeChange(width, height, window);
          }));
        }
      }

      public void GetContextMenuType(ContextMenuType context)
      {
        var window = this._parent as MainWindow;
        if (window == null)
        {
          return;
        }
        switch (context)
        {
          case ContextMenuType.HBPageRectsTypeMenu:
            // A click on the page toggles the sidebar only while both margins are visible. During
            // graffiti editing the margins are hidden, so clicks do nothing.
            if (LeftPanelMarginIsVisible && AppBarBottomMarginIsVisible)
            {
              ToggleSideBar();
              return;
            }
            break;

          case ContextMenuType.HBPageRectsTypeSelection:
            if (IsCursorHide)
            {
              SetCursorHide(false);
            }
            // Selection and annotation hits show the cursor and open the matching context menu.
            window.SelectionContextMenu.IsOpen = true;
            ContextMenuAttributesIsVisible = true;
            return;

          case ContextMenuType.HBPageRectsTypeAnnotation:
            if (IsCursorHide)
            {
              SetCursorHide(false);
            }
            window.AnnotationContextMenu.IsOpen = true;
            ContextMenuAttributesIsVisible = true;
            return;

          case ContextMenuType.HBPageRectsTypeNone:
            // An empty click hides the cursor, then closes the first open thing it finds: the
            // selection menu, the annotation menu or the graffiti editor.
            if (!IsCursorHide)
            {
              SetCursorHide(true);
            }
            if (window.SelectionContextMenu.IsOpen)
            {
              window.SelectionContextMenu.IsOpen = false;
              return;
            }
            if (window.AnnotationContextMenu.IsOpen)
            {
              window.AnnotationContextMenu.IsOpen = false;
              return;
            }
            if (GraffitiEditDialog != null)
            {
              LeftPanelMarginIsVisible = AppBarBottomMarginIsVisible = true;
              HideGraffitiEditDialog();
              return;
            }
            break;

          case ContextMenuType.HBPageRectsTypeCreateGriffti:
            if (IsCursorHide)
            {
              SetCursorHide(false);
            }
            // Graffiti creation and editing hide both margins and the sidebar. Editing is blocked
            // while a sync message is shown.
            LeftPanelMarginIsVisible = AppBarBottomMarginIsVisible = false;
            SideBarClose(true, false);
            ShowGraffitiEditDialog(null);
            return;

          case ContextMenuType.HBPageRectsTypeUpdateGriffti:
            if (GraffitiSync)
            {
              return;
            }
            if (IsCursorHide)
            {
              SetCursorHide(false);
            }
            LeftPanelMarginIsVisible = AppBarBottomMarginIsVisible = false;
            SideBarClose(true, false);
            ShowGraffitiEditDialog(_annotation);
            return;

          case ContextMenuType.HBPageRectsTypeSyncingGriffti:
            if (GraffitiSync)
            {
              return;
            }
            // A sync notice shows for four seconds on a pool thread. A new notice is ignored while
            // one is showing.
            GraffitiSyncText = global::GarbeLia.Properties.Resources.GraffitiSyncing;
            GraffitiSync = true;
            Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(4000); GraffitiSync = false; GraffitiSyncText = string.Empty; }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            return;

          case ContextMenuType.HBPageRectsTypeSyncStartGriffti:
            if (GraffitiEditDialog == null || GraffitiSync)
            {
              return;
            }
            // Sync start closes the editor and keeps the notice up until the sync-end case clears
            // it four seconds later.
            GraffitiEditDialog.Close();
            GraffitiSyncText = global::GarbeLia.Properties.Resources.GraffitiSyncStart;
            GraffitiSync = true;
            return;

          case ContextMenuType.HBPageRectsTypeSyncEndGriffti:
            Task.Factory.StartNew(() => { System.Threading.Thread.Sleep(4000); GraffitiSync = false; GraffitiSyncText = string.Empty; }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            break;

          default:
            return;
        }
      }

      public void GetIsComic(bool isComic)
      {
        IsComic = isComic;
      }
      public void GetCanSearch(bool canSearch)
      {
        ApplySearchAvailability(canSearch);
      }

      public void GetCanChangePageTransition(bool canChange)
      {
        CanChangePageTransition = canChange;
        // The setter notifies only IsPageTransitionEnabled, so the property itself is notified
        // here as well.
        RaisePropertyChanged(() => CanChangePageTransition);
      }

      private bool textDirectionWarned;
      public void GetTextDirectionForceHorizontal(bool forceHori)
      {
        // Warns once per direction change when the engine forces horizontal layout while the user
        // has chosen left-to-right. The warning re-arms through ApplyTextDirection and the change
        // flag is cleared on each file open.
        if (!textDirectionWarned && forceHori && GarbeLia.Core.Ebook.Engine.FlowDirection.LeftToRight == TextDirection && textDirectionChanged)
        {
          this.ShowMessage(global::GarbeLia.Properties.Resources.WarnForceHorizontal, false);
          textDirectionWarned = true;
        }
      }

      public void GetCanChangePageEffect(bool useShadow)
      {
        CanChangePageEffect = useShadow;
        RaisePropertyChanged(() => CanChangePageEffect);
      }

      public void GetCurrentPageIndex(int index)
      {
        CurrentPageIndex = index;
        // Page changes re-check whether the new page is bookmarked.
        RefreshBookmarkAdded();
      }

      public void GetMaxPage(int maxPage)
      {
        TotalPages = maxPage;
      }

      private List<BookIndex> bookIndexList;
      public void GetBookIndexList(List<BookIndex> bookIndexList)
      {
        // The previous list is cleared before the reference is replaced. Page numbers count as
        // valid only once the engine has finished its page count (IsMaxUpdate).
        if (this.bookIndexList != null && this.bookIndexList.Count > 0)
        {
          this.bookIndexList.Clear();
        }
        this.bookIndexList = bookIndexList;
        if (IsMaxUpdate)
        {
          BookIndexListPagenumIsValid = true;
        }
        LoadTableOfContents();
      }

      private bool bookIndexListPagenumIsValid = false;
      public bool BookIndexListPagenumIsValid
      {
        get { return bookIndexListPagenumIsValid; }
        set
        {
          bookIndexListPagenumIsValid = value;
          RaisePropertyChanged(() => BookIndexListPagenumIsValid);
        }
      }

      private List<Bookmark> bookmarkList;
      public void GetBookmarkList(List<Bookmark> bookmarkList)
      {
        // Same rule as the contents list. The rebuild is queued at ContextIdle.
        if (this.bookmarkList != null && this.bookmarkList.Count > 0)
        {
          this.bookmarkList.Clear();
        }
        this.bookmarkList = bookmarkList;
        if (IsMaxUpdate)
        {
          BookmarkListPagenumIsValid = true;
        }
        LoadBookmarkList();
      }

      private bool bookmarkListPagenumIsValid = false;
      public bool BookmarkListPagenumIsValid
      {
        get { return bookmarkListPagenumIsValid; }
        set
        {
          bookmarkListPagenumIsValid = value;
          RaisePropertyChanged(() => BookmarkListPagenumIsValid);
        }
      }

      private List<Bookmark> annotationList;
      public void GetAnnotationList(List<Bookmark> annotationList)
      {
        // Same rule as the contents list. The annotation rebuild is queued at ContextIdle.
        if (this.annotationList != null && this.annotationList.Count > 0)
        {
          this.annotationList.Clear();
        }
        this.annotationList = annotationList;
        if (IsMaxUpdate)
        {
          AnnotationListPagenumIsValid = true;
        }
        LoadAnnotationList();
      }

      private bool annotationListPagenumIsValid = false;
      public bool AnnotationListPagenumIsValid
      {
        get { return annotationListPagenumIsValid; }
        set
        {
          annotationListPagenumIsValid = value;
          RaisePropertyChanged(() => AnnotationListPagenumIsValid);
        }
      }

      public Bookmark _annotation;
      public void GetAnnotation(Bookmark annotation)
      {
        // Selects an annotation and shows its color and mark type. The annotation must not be
        // null, because its Color is read.
        _annotation = annotation;
        AnnotationColorBrush = new SolidColorBrush(IntToColor(annotation.Color));
        AnnotateType = (ANNOTATE_MARK_TYPE)_annotation.MarkType;
        RaisePropertyChanged(() => AnnotationColorBrush);
        RaisePropertyChanged(() => AnnotateType);
      }

      public void GetUpdateLastPage(Bookmark bookmark)
      {
        SetCurrentBookmark(bookmark);
      }

      public void GetPageLayout(PageLayout pageLayout)
      {
        // Engine-reported values are written to fields and only notified, so the SDK is not called
        // back with a value it just sent. The Get* methods below follow this rule unless noted.
        this.pageLayout = pageLayout;
        RaisePropertyChanged(() => PageLayout);
      }

      public void GetPageTransition(PageTransition transition)
      {
        pageTransition = transition;
        RaisePropertyChanged(() => PageTransition);
      }

      public void GetFontScale(double fontScale)
      {
        // Rounded to one decimal before the FontScale setter derives the slider value and tooltip.
        FontScale = Math.Round(fontScale, 1);
      }

      public void GetPageScale(float pageScale)
      {
        // Rounded to one decimal, so 1.46 becomes 1.5 and the tooltip shows "150%".
        Magnification = Math.Round(pageScale, 1);
      }

      private int pageScaleSliderPos;
      public int PageScaleSliderPos
      {
        get { return pageScaleSliderPos; }
        set
        {
          pageScaleSliderPos = value;
          RaisePropertyChanged(() => PageScaleSliderPos);
        }
      }

      public void GetTextDirection(FlowDirection direction, bool directionLocked)
      {
        // Direction and lock come from the engine together. Every property derived from them is
        // re-notified, including both scrollbars.
        _textDirection = direction;
        textDirectionLocked = directionLocked;
        RaisePropertyChanged(() => TextDirection);
        RaisePropertyChanged(() => IsPageDirectionRightToLeft);
        RaisePropertyChanged(() => CanChangeTextDirection);
        RaisePropertyChanged(() => TextDirectionRightIsEnabled);
        RaisePropertyChanged(() => TextDirectionLeftIsEnabled);

        RaisePropertyChanged(() => VScrollIsVisible);
        RaisePropertyChanged(() => HScrollIsVisible);
      }

      public void GetTraceZoomMode(bool mode)
      {
        // The setter runs only on a change, because it resets auto-play and controls. The
        // notification always runs so bindings resync.
        if (isTraceZoomMode != mode)
        {
          IsTraceZoomMode = mode;
        }
        RaisePropertyChanged(() => IsTraceZoomMode);
      }

      public void GetCanTraceZoom(bool canTraceZoom)
      {
        CanTraceZoom = canTraceZoom;
        RaisePropertyChanged(() => CanTraceZoom);
      }

      public void GetPageEffect(PageEffect shadow)
      {
        // Only UsePageShadow is notified. PageEffect bindings are not notified here.
        pageEffect = shadow;
        RaisePropertyChanged(() => UsePageShadow);
      }

      public void GetIsDrawGraffiti(bool isDrawGraffiti)
      {
        this.isDrawGraffiti = isDrawGraffiti;
        RaisePropertyChanged(() => IsDrawGraffiti);
      }

      public void GetEnableNombre(bool enable)
      {
        enableNombre = enable;
        RaisePropertyChanged(() => EnableNombre);
      }

      public void GetSpacingLevel(SpacingLevel spacing)
      {
        lineSpacing = spacing;
        RaisePropertyChanged(() => LineSpacing);
      }

      public void SetIsTraceZoomMode()
      {
        ApplyTraceZoomMode();
      }

      public void CloseMediaPlayUI()
      {
        MediaPlayerIsChecked = false;
      }

      public void GetHistoryBack(long cIndex)
      {
        _history.Push(cIndex);
        RaisePropertyChanged(() => HistoryBackIsEnabled);
      }


      public void SetReflowingList()
      {
        // A reflow invalidates page numbers. Each list that had valid numbers is rebuilt with the
        // page text used when numbers are invalid.
        if (BookIndexListPagenumIsValid)
        {
          BookIndexListPagenumIsValid = false;
          LoadTableOfContents();
        }
        if (AnnotationListPagenumIsValid)
        {
          AnnotationListPagenumIsValid = false;
          LoadAnnotationList();
        }
        if (BookmarkListPagenumIsValid)
        {
          BookmarkListPagenumIsValid = false;
          LoadBookmarkList();
        }

      }

      public void GetPageBright(PageBright bright)
      {
        brightSettingIsChecked = bright;
        RaisePropertyChanged(() => BrightSettingIsChecked);
      }

      public void GetPageDoubleClick(bool doubleclick)
      {
        pageDoubleClick = doubleclick;
        RaisePropertyChanged(() => PageDoubleClick);
      }

      public void GetMaskTransmission(bool transmission)
      {
        maskTransmission = transmission;
        RaisePropertyChanged(() => MaskTransmission);
      }

      public void GetIsSearchHit(int searchPageIndex)
      {
        // A negative page index means no hit: next and previous are disabled and the miss is
        // recorded. A hit does not re-enable the buttons; StartSearch does that.
        if (searchPageIndex < 0)
        {
          this.searchHelpButtonIsEnabled = false;
          RaisePropertyChanged(() => SearchHelpButtonIsEnabled);
          this.isSearchHit = false;
          RaisePropertyChanged(() => IsSearchHit);
          return;
        }
        this.isSearchHit = true;
        RaisePropertyChanged(() => SearchHelpButtonIsEnabled);
      }

      public void GetStopAutoPlayTraceZoom()
      {
        IsTraceZoomAutoPlayMode = false;
      }

      public void SetCursorHide(bool hide)
      {
        // Acts only on a real change while the book view is visible. The state is set first and
        // reverted when hiding is refused, which keeps the Forms Hide and Show calls paired.
        if ((hide != IsCursorHide) && Cocos2dViewIsVisible)
        {
          IsCursorHide = hide;
          if (hide)
          {
            var viewer = this._parent as MainWindow;
            if (viewer == null)
            {
              this.IsCursorHide = !hide;
              return;
            }
            bool MouseIsUnderAppBarBottom = (viewer.LeftSubPanel.IsVisible || viewer.ThemeSlider.IsVisible || this.MediaPlayerIsChecked || this.SearchBoxIsChecked || this.ContextMenuAttributesIsVisible);
            bool MouseIsUnderElse = (this.PageListDialog != null || this.GraffitiEditDialog != null || this.GraffitiMessageBox != null || this.MessageBoxDialog != null || this.BookGuideDialog != null || this.CommentDialog != null || this.BookInfoDialog != null || this.PopupDialog != null);
            // The cursor stays visible while any bar, menu, player, search box or dialog is open.
            if (MouseIsUnderAppBarBottom || MouseIsUnderElse)
            {
              this.IsCursorHide = !hide;
              return;
            }

            System.Windows.Forms.Cursor.Hide();
          }
          else
          {
            System.Windows.Forms.Cursor.Show();
          }
        }
      }

      public void GetIsMediaPlaying(bool isPlaying, float duration, bool startAsAutoplay)
      {
        // Playback is recorded before MediaPlayerIsChecked is set, because that setter is ignored
        // until IsMediaPlaying has unlocked it.
        IsMediaPlaying = isPlaying;
        MediaPlayDuration = duration;
        if (!isPlaying)
        {
          SetMediaPlayState(MEDIAPLAY_STATE.Stopped);
          return;
        }
        SetMediaPlayState(MEDIAPLAY_STATE.Running);
        var window = this._parent as MainWindow;
        if (window != null)
        {
          System.Windows.Media.Animation.Storyboard sbMediaPlayer = _parent.FindResource("sbMediaPlayer") as System.Windows.Media.Animation.Storyboard;
          // The player storyboard runs only for auto-started media, but the player is checked in
          // either case.
          if (startAsAutoplay)
          {
            window.BeginStoryboard(sbMediaPlayer);
          }
        }
        MediaPlayerIsChecked = true;
      }

      public void GetMediaPlayPosition(float playPos, float duration)
      {
        MediaPlayPosition = playPos;
        MediaPlayDuration = duration;
      }

      public void GetMediaPlayPaused()
      {
        SetMediaPlayState(MEDIAPLAY_STATE.Paused);
      }

      public void OnPageViewForwardOver()
      {
        this.OpenBookGuideDialog(true);
      }
      public void OnPageViewRewindOver()
      {
        this.OpenBookGuideDialog(false);
      }

      public void GetIsCocosUseAngle(bool use)
      {
        IsCocosUseAngle = use;
      }


      public void GetViewerFont(string font)
      {
        // Updates the cached font from the engine without re-applying it. Null or unknown names
        // leave the cache unchanged.
        if (font != null)
        {
          USER_FONT_TYPE w;
          if (Enum.TryParse(font, out w))
          {
            mainFontType = w;
            RaisePropertyChanged(() => MainFontID);
          }
        }
      }

      public void SetFullScreen(bool isFullScreen)
      {
        if (isFullScreen)
        {
          this._parent.EnterFullScreen();
        }
        else
        {
          this._parent.ExitFullScreen();
        }
      }

      public void GetIsWindowActive(bool IsActive)
      {
        // Activation is skipped in safe mode, which book import turns on.
        if (IsActive && !ViewerApp.GetSafeMode())
        {
          var window = this._parent as MainWindow;
          if (window != null)
          {
            window._basewin.Activate();
          }
        }
      }

      public void GetPinchOperation(bool pinchOperation)
      {
        // Goes through the property, so the pinch permission check applies.
        PinchOperation = pinchOperation;
      }

      public void GetIsEnergySave(bool isEnergySave)
      {
        IsEnergySave = isEnergySave;
      }

      public void GetPageLabels(List<string> labelList)
      {
        PageLabels = labelList;
      }

      private int currentPageIndex;
      public int CurrentPageIndex
      {
        get { return currentPageIndex; }
        set
        {
          currentPageIndex = value;
          RaisePropertyChanged(() => CurrentPageNum);
        }
      }

      private int totalPages = 1;
      public int TotalPages
      {
        get { return totalPages; }
        set
        {
          totalPages = value;
          RaisePropertyChanged(() => TotalPages);
        }
      }


      private bool isMaxUpdate;
      public bool IsMaxUpdate
      {
        get { return isMaxUpdate; }
        set
        {
          isMaxUpdate = value;
          RaisePropertyChanged(() => IsMaxUpdate);

          // When the page count is final, the book-info thumbnail is refreshed and a comic import
          // requests its cover.
          if (isMaxUpdate && this.bookInfoDialog != null)
          {
            RaisePropertyChanged(() => bookInfoDialog.Thumbnail);
          }
          if (isMaxUpdate && this.ForBookimport)
          {
            this._parent.MaxUpdate_ForBookImport();
          }
        }
      }

      public void PageJump(int index, bool keepSerchIndex = false)
      {
        //--検索文言Clear
        if (!keepSerchIndex)
        {
          // Jumps clear search highlighting unless the caller keeps it, for example while stepping
          // through hits.
          ResetSearch();
        }

        ViewerSdk.PageJump(index);
      }

      public void SetTextFuntionId(string fileName)
      {
        // Installs the text-function provider chosen for this file. Names and commands of every
        // TextFunctionViewModel resolve through it.
        ScriptRunner.SetTextFunction(
            GarbeLia.Core.Ebook.Engine.TextFunctionProvider.Factory.Get(fileName)
          );
      }
      private string GetFunctionName(string id)
      {
        return ScriptRunner.GetTextFunction().GetName(id);
      }

      private void ExecuteTextFunction(string id)
      {
        // Runs only when the provider has the command and the selected annotation has non-blank
        // text. Script errors become a message box.
        if (!ScriptRunner.GetTextFunction().HasCommand(id))
        {
          return;
        }
        var text = _annotation.Title;
        if (string.IsNullOrWhiteSpace(text))
        {
          return;
        }
        try
        {
          ScriptRunner.GetTextFunction().Exec(id, text);
        }
        catch (ScriptExecException e)
        {
          this.ShowMessage(e.Message, false);
        }
      }

      public void MaxWindowStete(System.Windows.WindowState windowState)
      {
        if (windowState == WindowState.Maximized)
        {
          // Reports the maximized state to the engine. EnterFullScreen clears this bridge itself.
          ViewerSdk.MaxWindowBridge = true;
        }
        else
        {
          ViewerSdk.MaxWindowBridge = false;
        }
      }

      private MessageBoxViewModel messageBoxDialog;
      public MessageBoxViewModel MessageBoxDialog
      {
        get { return messageBoxDialog; }
        set
        {
          messageBoxDialog = value;
          RaisePropertyChanged(() => MessageBoxDialog);
        }
      }

      private MessageBoxViewModel functionMessageBoxDialog;
      public MessageBoxViewModel FunctionMessageBoxDialog
      {
        get { return functionMessageBoxDialog; }
        set
        {
          functionMessageBoxDialog = value;
          RaisePropertyChanged(() => FunctionMessageBoxDialog);
        }
      }

      public void ShowMessage(string message, bool isCheckBox = false)
      {
        // Checkbox messages use FunctionMessageBoxDialog and plain ones use MessageBoxDialog, so
        // one of each can be open. A new message replaces the previous one in its slot.
        if (isCheckBox)
        {
          FunctionMessageBoxDialog = new MessageBoxViewModel(message, this, isCheckBox);
        }
        else
        {
          this.MessageBoxDialog = new MessageBoxViewModel(message, this, isCheckBox);
        }
      }

      private bool HasTextFunction(string id)
      {
        return ScriptRunner.GetTextFunction().HasCommand(id);
      }

      public void HandleLoadError(string filePath, Exception e, string defaultMessage)
      {
        var errHandler = GarbeLia.Core.Viewer.Models.ErrorHandlerProvider.Factory.Get();
        // The message is translated through the error handler, with defaultMessage used when the
        // exception itself gives none.
        this.Error = errHandler.TranslateMessage(e, defaultMessage);
      }

      private void ToggleSideBar()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // The sidebar counts as open when any of the three panels is visible. Closing keeps the
          // search box when it is checked.
          if (window.RightSideBarGrid.Visibility == System.Windows.Visibility.Visible ||
              window.LeftSubPanel.Visibility == System.Windows.Visibility.Visible ||
              window.LeftSubPanelGrid.Visibility == System.Windows.Visibility.Visible)
          {
            _parent.SetHighFps();
            this.SideBarClose(!SearchBoxIsChecked, false);
          }
          else
          {
            this.SideBarOpen();
          }
        }
      }

      public void SideBarOpen()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          System.Windows.Media.Animation.Storyboard sbShowSidePanelFromLeft = _parent.FindResource("sbShowSidePanelFromLeft") as System.Windows.Media.Animation.Storyboard;
          window.BeginStoryboard(sbShowSidePanelFromLeft);
          if (!IsTraceZoomMode)
          {
            System.Windows.Media.Animation.Storyboard sbBtnPinLeftShow = _parent.FindResource("sbBtnPinLeftShow") as System.Windows.Media.Animation.Storyboard;
            window.BeginStoryboard(sbBtnPinLeftShow);
          }
        }
      }

      public void SideBarClose(bool isSearchBoxClose = true, bool isBaseWinMouseLeave = false)
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          System.Windows.Media.Animation.Storyboard sbSidePanelHide = _parent.FindResource("sbSidePanelHide") as System.Windows.Media.Animation.Storyboard;
          System.Windows.Media.Animation.Storyboard sbShowSidePanelFromLeftAsHide = _parent.FindResource("sbShowSidePanelFromLeftAsHide") as System.Windows.Media.Animation.Storyboard;
          System.Windows.Media.Animation.Storyboard sbBtnPinLeftHide = _parent.FindResource("sbBtnPinLeftHide") as System.Windows.Media.Animation.Storyboard;

          // Sub-panels close first. The search box closes only when asked. The window is
          // re-activated unless the close came from the mouse leaving the base window.
          LeftSubPanelClose();
          if (isSearchBoxClose)
          {
            SearchBoxIsChecked = false;
            System.Windows.Media.Animation.Storyboard sbAppBarSearchHide = _parent.FindResource("sbAppBarSearchHide") as System.Windows.Media.Animation.Storyboard;
            window.BeginStoryboard(sbAppBarSearchHide);
            SearchHelpButtonIsEnabled = false;
          }
          window.BeginStoryboard(sbSidePanelHide);
          window.BeginStoryboard(sbShowSidePanelFromLeftAsHide);
          window.BeginStoryboard(sbBtnPinLeftHide);
          if (!isBaseWinMouseLeave)
          {
            this._parent.ChangeActiveWindow(false);
          }
        }
      }


      public void BottomBarClose()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          // Only the pin-bar hide storyboard runs here.
          System.Windows.Media.Animation.Storyboard sbBtnPinLeftHide = _parent.FindResource("sbBtnPinLeftHide") as System.Windows.Media.Animation.Storyboard;
          window.BeginStoryboard(sbBtnPinLeftHide);
        }
      }


      RelayCommand3 searchPinButtonOpenHelperCommand;
      public ICommand SearchPinButtonOpenHelperCommand
      {
        get { return searchPinButtonOpenHelperCommand ?? (searchPinButtonOpenHelperCommand = new RelayCommand3(() =>
        {
          UpdateSearchPanel();
        })); }
      }

      RelayCommand3 leftPanelOpenHelperCommand;
      public ICommand LeftPanelOpenHelperCommand
      {
        get { return leftPanelOpenHelperCommand ?? (leftPanelOpenHelperCommand = new RelayCommand3(() =>
        {
          ShowLeftPanelOpenAnimation();
        })); }
      }

      RelayCommand3 appBarBottomPanelOpenHelperCommand;
      public ICommand AppBarBottomPanelOpenHelperCommand
      {
        get { return appBarBottomPanelOpenHelperCommand ?? (appBarBottomPanelOpenHelperCommand = new RelayCommand3(() =>
        {
          ShowAppBarBottomAnimation();
        })); }
      }

      private void UpdateSearchPanel()
      {
        // Without search there is nothing to show. Otherwise the help buttons follow the search
        // box state.
        if (!HasSearchEngine)
        {
          return;
        }

        if (SearchBoxIsChecked)
        {
          PlaySearchHelpAnimation(true);
          return;
        }
        PlaySearchHelpAnimation(false);
      }

      private void ShowLeftPanelOpenAnimation()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          try
          {
            System.Windows.Media.Animation.Storyboard sbShowSidePanelFromLeft = _parent.FindResource("sbShowSidePanelFromLeft") as System.Windows.Media.Animation.Storyboard;
            // A running show animation is not restarted, so repeated triggers do not make the
            // panel jump. Any exception from the lookup or state query is discarded.
            if (sbShowSidePanelFromLeft.GetCurrentState() != ClockState.Active)
            {
              window.BeginStoryboard(sbShowSidePanelFromLeft);
            }
          }
          catch (Exception)
          {
          }
        }
      }

      private void ShowAppBarBottomAnimation()
      {
        var window = this._parent as MainWindow;
        if (window != null)
        {
          try
          {
            System.Windows.Media.Animation.Storyboard sbBtnPinLeftShow = _parent.FindResource("sbBtnPinLeftShow") as System.Windows.Media.Animation.Storyboard;
            if (sbBtnPinLeftShow.GetCurrentState() != ClockState.Active)
            {
              window.BeginStoryboard(sbBtnPinLeftShow);
            }
          }
          catch (Exception)
          {
          }
        }
      }


      RelayCommand3 retryOnErrorsCommand;
      public ICommand RetryOnErrorsCommand
      {
        get { return retryOnErrorsCommand ?? (retryOnErrorsCommand = new RelayCommand3(
                     () => ClearError(),
                     () => CannotRetry())); }
      }

      private void ClearError()
      {
        Error = null;
      }

      private bool CannotRetry()
      {
        return false;
      }

      public void ClearLeftPanelList()
      {
        // The lists are cleared in place, that is the same objects passed to the Get*List methods.
        // Each rebuild then produces an empty side list.
        if (bookIndexList != null)
        {
          bookIndexList.Clear();
          BookIndexListPagenumIsValid = false;
          LoadTableOfContents();
        }

        if (bookmarkList != null)
        {
          bookmarkList.Clear();
          BookmarkListPagenumIsValid = false;
          LoadBookmarkList();
        }

        if (annotationList != null)
        {
          annotationList.Clear();
          AnnotationListPagenumIsValid = false;
          LoadAnnotationList();
        }

      }

      public void ClearPageLabel()
      {
        // Clears the labels in place and resets the shown label.
        if (PageLabels != null)
        {
          PageLabels.Clear();
        }
        if (PageLabel != null)
        {
          PageLabel = null;
        }
      }

      private byte[] HexStringToBytes(string hex)
      {
        // Reads two hex digits per byte: "0aff" gives 0x0A and 0xFF. An odd trailing digit is
        // ignored, and non-hex characters make Int32.Parse throw.
        var maxRange = hex.Length / 2;
        byte[] ret = new byte[maxRange];
        for (int i = 0; i < maxRange; ++i)
        {
          string pair = hex.Substring(i * 2, 2);
          ret[i] = (byte)(Int32.Parse(pair, System.Globalization.NumberStyles.HexNumber) & 0xff);
        }
        return ret;

      }

      /// <summary>
      /// 書籍の形式コードを書き込む(未登録なら 0)
      /// </summary>
      /// <param name="filepath">データベースのキー情報パス</param>
      /// <param name="quiet">戻り値</param>
      internal void WriteBookFormatId(string filepath, IntPtr quiet)
      {
        BookInfoViewModel.BookFormatCode state = BookInfoViewModel.BookFormatCode.None;

        var libid = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(filepath);
        if (libid > 0)
        {
          var libinfo = ViewModelLocator.GetViewerLibraryRepository().GetLibraryProgramDetail(libid);

          // Maps the library format to a display category. EPUB and ZEBRAEXE become ReflowingBook,
          // REFLOWBOOK becomes FixedLayoutBook, PDF and XMDF become Document, and COMIC and MEDIA
          // map to their own codes. Other formats keep None.
          switch ((CLI_FILE_FORMAT_ID)libinfo.format)
          {
            case CLI_FILE_FORMAT_ID.EPUB:
              state = BookInfoViewModel.BookFormatCode.ReflowingBook;
              break;
            case CLI_FILE_FORMAT_ID.ZEBRAEXE:
              state = BookInfoViewModel.BookFormatCode.ReflowingBook;
              break;
            case CLI_FILE_FORMAT_ID.REFLOWBOOK:
              state = BookInfoViewModel.BookFormatCode.FixedLayoutBook;
              break;
            case CLI_FILE_FORMAT_ID.COMIC:
              state = BookInfoViewModel.BookFormatCode.Comic;
              break;
            case CLI_FILE_FORMAT_ID.PDF:
              state = BookInfoViewModel.BookFormatCode.Document;
              break;
            case CLI_FILE_FORMAT_ID.MEDIA:
              state = BookInfoViewModel.BookFormatCode.Media;
              break;
            case CLI_FILE_FORMAT_ID.XMDF:
              state = BookInfoViewModel.BookFormatCode.Document;
              break;
          }
        }

        Marshal.WriteInt32(quiet, (int)state);
      }

      internal void WriteSecureKeyBuffers(string filepath, string pass, IntPtr ivLength, IntPtr ivBuffer, IntPtr keyLength, IntPtr keyBuffer)
      {
        // Fills caller-provided native buffers with an IV and key for the file. A key-provider
        // failure is recorded as the last error, and only the IV and a zero key length are
        // written.
        var keyProvider = new KeyMaterialProvider(pass, filepath);
        // IV placeholder
        byte[] iv = new byte[16];
        byte[] keyBytes = null;
        SecureString secureKey = null;

        try
        {
          secureKey = keyProvider.GetSecureKey();
        }
        catch (KeyMaterialException ex)
        {
          ErrorHandlerProvider.Factory.Get().SetLastError(ex, ex.Message);
        }

        if (secureKey != null)
        {
          // The secure key is copied into a BSTR only long enough to parse its hex text, and
          // ZeroFreeBSTR wipes and frees it even if parsing throws.
          IntPtr bstr = Marshal.SecureStringToBSTR(secureKey);
          try
          {
            keyBytes = HexStringToBytes(Marshal.PtrToStringBSTR(bstr));
          }
          finally
          {
            Marshal.ZeroFreeBSTR(bstr);
          }
        }

        // Lengths are always written. Bytes are copied only into buffers whose pointer is not
        // IntPtr.Zero.
        Marshal.WriteInt32(ivLength, iv.Count());
        if (IntPtr.Zero != ivBuffer)
        {
          for (int idx = 0; idx < iv.Count(); idx++)
          {
            Marshal.WriteByte(ivBuffer, idx, iv[idx]);
          }
        }

        Marshal.WriteInt32(keyLength, keyBytes == null ? 0 : keyBytes.Count());
        if (keyBytes != null && IntPtr.Zero != keyBuffer)
        {
          for (int idx = 0; idx < keyBytes.Count(); idx++)
          {
            Marshal.WriteByte(keyBuffer, idx, keyBytes[idx]);
          }
        }
        keyBytes = null;
      }


      #region メインコンストラクタ

      private string currentFilePath;

      public void ShowErrorImmediately(GarbeLia.Core.Viewer.Models.IErrorHandler errHandler)
      {
        string w1;
        // Turns the handler's last error into the visible Error. During book import the error also
        // goes into the result file and the window closes.
        var exception = errHandler.GetLastError(out w1);
        this.HandleLoadError(this.currentFilePath, exception, w1);

        if (ForBookimport)
        {
          this._parent.OnErrorAtBookImport();
        }
      }

      public void ViewerLaunch(string bookFilepath, int width, int height, bool openTop)
      {
        // Both launch paths share the error handling and instance tracking in
        // ViewerFileopenHelper. They differ only in the ViewerSdk call.
        ViewerFileopenHelper(bookFilepath,
            delegate
            {
              ViewerSdk.Launch(bookFilepath, width, height, openTop);
            });
      }

      public void ViewerReLaunch(string filepath, bool bOpenTop)
      {
        ViewerFileopenHelper(filepath,
            delegate
            {
              ViewerSdk.ReLaunch(filepath, bOpenTop);
            });
      }

      private void ViewerFileopenHelper(string filepath, Action action)
      {
        try
        {
          this.InitError();
          this.ClearTextDirectionChangedFlag();
          // When the guard both acquires and activates for this path, the method returns without
          // opening the file here.
          if (SingleInstanceGuard.TryAcquire(filepath) && SingleInstanceGuard.Activate2(filepath))
          {
            return;
          }
          this.currentFilePath = filepath;
          // Registration runs on a pool thread so the launch is not delayed.
          Task.Factory.StartNew(() => { SingleInstanceGuard.Register2(this.currentFilePath); }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);

          action();

          string msg;
          // The engine may record a failure instead of throwing. Rethrowing it routes the failure
          // through the same catch blocks.
          var exception = ErrorHandlerProvider.Factory.Get().GetLastError(out msg);
          if (exception != null)
          {
            throw exception;
          }
        }
        catch (EbookLoadException e)
        {
          // Each failure clears loading, shows a translated message and unregisters the path. IO
          // errors use the fixed cannot-open message, and other exceptions prefer the handler's
          // recorded error over their own.
          this.IsLoading = false;
          this.HandleLoadError(this.currentFilePath, e, e.Message);
          SingleInstanceGuard.Unregister2(this.currentFilePath);
        }
        catch (System.IO.IOException e)
        {
          this.IsLoading = false;
          this.HandleLoadError(this.currentFilePath, e, global::GarbeLia.Properties.Resources.ErrorEbookCanNotOpenBook);
          SingleInstanceGuard.Unregister2(this.currentFilePath);
        }
        catch (Exception e)
        {
          this.IsLoading = false;

          string msg;
          Exception exception = ErrorHandlerProvider.Factory.Get().GetLastError(out msg);
          if (exception != null)
          {
            this.HandleLoadError(this.currentFilePath, exception, msg);
          }
          else
          {
            this.HandleLoadError(this.currentFilePath, e, e.Message);
          }
          SingleInstanceGuard.Unregister2(this.currentFilePath);
        }
      }

      public void OnClosing()
      {
        // Releases the path registered when the book was opened.
        SingleInstanceGuard.Unregister2(this.currentFilePath);
      }

      public void NoticeGraffitiEdited(int graffitiCount)
      {
        if (this.GraffitiEditDialog != null)
        {
          this.GraffitiEditDialog.EditedGraffitiCount = graffitiCount;
        }
      }

      public void NoticeGraffitiSaved(int graffitiCount)
      {
        if (this.GraffitiEditDialog != null)
        {
          this.GraffitiEditDialog.SavedGraffitiCount = graffitiCount;
        }
      }

      public bool CheckGraffitiPossible(int bookId)
      {
        // Graffiti editing requires the repository to close the book first. On refusal the user
        // sees a message and false is returned.
        var result = ViewModelLocator.GetViewerRepository().CloseBook(bookId);
        if (!result)
        {
          ShowMessage(global::GarbeLia.Properties.Resources.CanNotGraffiti, false);
        }
        return result;
      }
      #endregion


      private void BuildTableOfContents()
      {
        var items = new ObservableCollection<TableOfContentsItemViewModel>();
        if (bookIndexList != null)
        {
          // Page labels and a tree layout are used only when at least one entry has a label or a
          // parent.
          HasLabelContents = !bookIndexList.All(i => string.IsNullOrEmpty(i.pageLabel));
          bool hasChildren = !bookIndexList.All(i => i.parentIndex < 0);
          var itemsByIndex = new Dictionary<int, TableOfContentsItemViewModel>();
          for (int i = 0; i < bookIndexList.Count; i++)
          {
            BookIndex index = bookIndexList[i];
            // Page numbers are shown only when valid. Otherwise every item gets the same fixed
            // page text.
            string pageText = BookIndexListPagenumIsValid ? string.Format(ResourceStrings.Get(1043357188), index.pageIndex) : ResourceStrings.Get(1043357030);
            string labelText = HasLabelContents ? string.Format(ResourceStrings.Get(1043357200), index.pageLabel) : string.Empty;
            var item = new TableOfContentsItemViewModel(global::GarbeLia.Properties.Resources.Contents, index.title, pageText, index, labelText, hasChildren, this);
            itemsByIndex[i] = item;
            if (index.parentIndex < 0)
            {
              item.IsChild = false;
              items.Add(item);
            }
            else
            {
              TableOfContentsItemViewModel parent;
              // Parents are looked up by position among earlier entries. For A (parent -1), B
              // (parent 0) and C (parent 1), A is a root, B is A's child and C is B's child. An
              // entry whose parent comes later or is missing is dropped.
              itemsByIndex.TryGetValue(index.parentIndex, out parent);
              parent?.Children.Add(item);
            }
          }
        }
        // The finished tree replaces the old collection in one assignment under syncRoot.
        lock (syncRoot)
        {
          TableOfContentsItems = items;
        }
      }

      private void BuildBookmarkList()
      {
        IEnumerable<BookmarkItemViewModel2> items = null;
        if (bookmarkList != null)
        {
          // Only Type 0 entries are listed, sorted by page and then character index. The
          // projection runs inside the ObservableCollection constructor below, under the lock.
          items = bookmarkList
            .Where(b => b.Type == 0)
            .OrderBy(b => b.PageIndex)
            .ThenBy(b => b.CharacterIndex)
            .Select(CreateBookmarkItem);
          SetCurrentBookmark(bookmarkList.FirstOrDefault(b => b.Type == 1));
        }
        if (items == null)
        {
          items = Enumerable.Empty<BookmarkItemViewModel2>();
        }
        lock (syncRoot)
        {
          BookmarkItems = new ObservableCollection<BookmarkItemViewModel2>(items);
        }
      }

      private BookmarkItemViewModel2 CreateBookmarkItem(Bookmark bookmark)
      {
        string pageText = ResourceStrings.Get(1043357030);
        // A page number appears after the fixed prefix only when page numbers are valid.
        if (BookmarkListPagenumIsValid)
        {
          pageText = ResourceStrings.Get(1043357212) + bookmark.PageIndex.ToString();
        }
        return new BookmarkItemViewModel2(global::GarbeLia.Properties.Resources.Bookmark, pageText, bookmark.PageIndex, bookmark, this);
      }

      private void BuildAnnotationList()
      {
        IEnumerable<BookmarkItemViewModel> items = null;
        if (annotationList != null)
        {
          IEnumerable<Bookmark> source = annotationList;
          // Graffiti entries are left out while graffiti drawing is off. Sorting is by page and
          // start character.
          if (!IsDrawGraffiti)
          {
            source = annotationList.Where(b => !b.IsGraffiti);
          }
          items = source
            .OrderBy(b => b.PageIndex)
            .ThenBy(b => b.StartCharacterIndex)
            .Select(CreateAnnotationItem);
        }
        if (items == null)
        {
          items = Enumerable.Empty<BookmarkItemViewModel>();
        }
        AnnotationItems = new ObservableCollection<BookmarkItemViewModel>(items);
      }

      private BookmarkItemViewModel CreateAnnotationItem(Bookmark annotation)
      {
        string pageText = ResourceStrings.Get(1043357030);
        if (AnnotationListPagenumIsValid)
        {
          pageText = ResourceStrings.Get(1043357212) + annotation.PageIndex.ToString();
        }
        return new BookmarkItemViewModel(pageText, annotation, this);
      }


      internal sealed class TitleEqualityComparer : IEqualityComparer<BookmarkItemViewModel2>
      {
        /// <summary>
        /// Items with equal non-null titles are equal, unless a title is the fixed text used when
        /// page numbers are invalid. In that case, and for null titles, the item's own Equals
        /// decides.
        /// </summary>
        public bool Equals(BookmarkItemViewModel2 x, BookmarkItemViewModel2 y)
        {
          if (x == null && y == null)
          {
            return true;
          }
          if (x == null || y == null)
          {
            return false;
          }
          if (x.Title == null || y.Title == null)
          {
            return x.Equals(y);
          }
          if (x.Title == ResourceStrings.Get(1043357030) || y.Title == ResourceStrings.Get(1043357030))
          {
            return x.Equals(y);
          }
          return x.Title.Equals(y.Title);
        }

        public int GetHashCode(BookmarkItemViewModel2 item)
        {
          if (item == null)
          {
            return 0;
          }
          // The hash follows the same rule as Equals, so items that compare equal also hash alike.
          if (item.Title == null || item.Title == ResourceStrings.Get(1043357030))
          {
            return item.GetHashCode();
          }
          return item.Title.GetHashCode();
        }
      }

      public sealed partial class TextFunctionViewModel : ViewModelBase
      {
        /// <summary>
        /// Owner view-model whose text-function provider supplies the name and commands for
        /// functionId.
        /// </summary>
        private ViewerWindowViewModel owner;
        private string functionId;
        private ICommand execCommand;

        public TextFunctionViewModel(ViewerWindowViewModel owner, string functionId)
        {
          this.owner = owner;
          this.functionId = functionId;
        }

        public string Name
        {
          get { return owner.GetFunctionName(functionId); }
        }

        public ICommand ExecCommand
        {
          // Created once and reused. Execute and CanExecute belong to this class.
          get { return execCommand ?? (execCommand = new RelayCommand3(Execute, CanExecute)); }
        }
      }

    }
  }
}
