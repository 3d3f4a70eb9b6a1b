/*
 * Hosts the viewer inside a window and acts as a bridge between the ViewerSdk rendering layer, the
 * _vm object and a surrounding BorderWindow. The constructor registers dozens of _vm methods with
 * ViewerSdk as callbacks, and OnUnLoaded tears that link down again. The event handlers route
 * input into _vm: file drops, key presses, context menu opening and closing, and mouse moves over
 * the sidebars and the render area. Full-screen state and commands come from the BorderWindow
 * passed in. Size changes are measured against that window's Cocos2dView size, scaled by DPI.
 */
using ViewerSDK;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GarbeLia.Two.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using Dalneto.Utils;

namespace ValviZo
{
    public partial class MainWindow : ViewerWindow
    {
        /// <summary>
        /// Window given to the constructor; the full-screen properties and the size checks in
        /// UserControl_SizeChanged all read from it.
        /// </summary>
        public BorderWindow _basewin;

        /// <summary>
        /// Holds the whole array from the last drop, even though only its first entry is opened; it
        /// is overwritten, possibly with null, on each drop that carries data.
        /// </summary>
        public string[] fileNames;

        public MainWindow(BorderWindow basewin)
        {
            // In the designer the constructor returns before InitializeComponent, so no SDK
            // callbacks are registered and _basewin stays null.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            _basewin = basewin;

            InitializeComponent();
            Init();

            //=====================================================================
            //
            // Viewer 外部プロセスに ビューワーからの外部通信用の関数をセットする
            //
            //=====================================================================
            #region 設定関数
            ViewerSdk.SetFuncGetIsComic(_vm.GetIsComic);
            // Each call hands ViewerSdk a delegate bound to this window's _vm. Setter names and
            // targets do not always match (SetFuncGetIsTraceZoomMode takes SetIsTraceZoomMode,
            // SetFuncGetUsePageShadow takes GetPageEffect), so go by the argument when tracing a
            // callback.
            ViewerSdk.SetFuncGetCanSearch(_vm.GetCanSearch);
            ViewerSdk.SetFuncGetCanChangePageTransition(_vm.GetCanChangePageTransition);
            ViewerSdk.SetFuncGetTextDirectionForceHorizontal(_vm.GetTextDirectionForceHorizontal);
            ViewerSdk.SetFuncGetCanChangePageEffect(_vm.GetCanChangePageEffect);
            ViewerSdk.SetFuncGetCurrentPageIndex(_vm.GetCurrentPageIndex);
            ViewerSdk.SetFuncGetMaxPage(_vm.GetMaxPage);
            ViewerSdk.SetFuncGetBookIndexList(_vm.GetBookIndexList);
            ViewerSdk.SetFuncGetBookmarkList(_vm.GetBookmarkList);
            ViewerSdk.SetFuncGetAnnotationList(_vm.GetAnnotationList);
            ViewerSdk.SetFuncNoticeGraffitiEdited(_vm.NoticeGraffitiEdited);
            ViewerSdk.SetFuncNoticeGraffitiSaved(_vm.NoticeGraffitiSaved);
            ViewerSdk.SetFuncCheckGraffitiPossible(_vm.CheckGraffitiPossible);
            ViewerSdk.SetFuncGetAnnotation(_vm.GetAnnotation);
            ViewerSdk.SetFuncGetUpdateLastPage(_vm.GetUpdateLastPage);
            ViewerSdk.SetFuncGetPageLayout(_vm.GetPageLayout);
            ViewerSdk.SetFuncGetPageTransition(_vm.GetPageTransition);
            ViewerSdk.SetFuncGetFontScale(_vm.GetFontScale);
            ViewerSdk.SetFuncGetPageScale(_vm.GetPageScale);
            ViewerSdk.SetFuncGetTextDirection(_vm.GetTextDirection);
            ViewerSdk.SetFuncGetTraceZoomMode(_vm.GetTraceZoomMode);
            ViewerSdk.SetFuncGetHasTraceZoom(_vm.GetCanTraceZoom);
            ViewerSdk.SetFuncGetReflowing(_vm.GetIsReflowing);
            ViewerSdk.SetFuncGetLoading(_vm.GetIsLoading);
            ViewerSdk.SetFuncGetContextMenuType(_vm.GetContextMenuType);
            ViewerSdk.SetFuncGetUsePageShadow(_vm.GetPageEffect);
            ViewerSdk.SetFuncGetEnableNombre(_vm.GetEnableNombre);
            ViewerSdk.SetFuncIsDrawGrrafiti(_vm.GetIsDrawGraffiti);
            ViewerSdk.SetFuncGetLineSpacing(_vm.GetSpacingLevel);
            ViewerSdk.SetFuncGetIsPdf(_vm.GetIsPdf);
            ViewerSdk.SetFuncGetIsOmf(_vm.GetIsOmf);
            ViewerSdk.SetFuncGetIsImage(_vm.GetIsImage);
            ViewerSdk.SetFuncGetIsTraceZoomMode(_vm.SetIsTraceZoomMode);
            ViewerSdk.SetFuncCloseMediaPlayUI(_vm.CloseMediaPlayUI);
            ViewerSdk.SetFuncGetHistoryBack(_vm.GetHistoryBack);
            ViewerSdk.SetFuncGetReflowingList(_vm.SetReflowingList);
            ViewerSdk.SetFuncGetIsMediaPlaying(_vm.GetIsMediaPlaying);
            ViewerSdk.SetFuncGetMediaPlayPosition(_vm.GetMediaPlayPosition);
            ViewerSdk.SetFuncGetMediaPlayPaused(_vm.GetMediaPlayPaused);
            ViewerSdk.SetFuncGetPageBright(_vm.GetPageBright);
            ViewerSdk.SetFuncGetPageDoubleClick(_vm.GetPageDoubleClick);
            ViewerSdk.SetFuncGetMaskTransmission(_vm.GetMaskTransmission);
            ViewerSdk.SetFuncGetIsSearchHit(_vm.GetIsSearchHit);
            ViewerSdk.SetFuncRequestFormatOfIbe(_vm.WriteBookFormatId);
            ViewerSdk.SetFuncRequestIbeInfo(_vm.WriteSecureKeyBuffers);
            ViewerSdk.SetFuncGetCanSetBoomkark(_vm.SetCanBookmark);
            ViewerSdk.SetFuncGetCanSetAnnotation(_vm.SetCanAnnotate);
            ViewerSdk.SetFuncGetStopAutoPlayTraceZoom(_vm.GetStopAutoPlayTraceZoom);
            ViewerSdk.SetFuncSetCursorHide(_vm.SetCursorHide);
            ViewerSdk.SetFuncOnPageViewForwardOver(_vm.OnPageViewForwardOver);
            ViewerSdk.SetFuncOnPageViewRewindOver(_vm.OnPageViewRewindOver);
            ViewerSdk.SetFuncGetIsCocosUseAngel(_vm.GetIsCocosUseAngle);
            ViewerSdk.SetFuncOnPageRendrerCompletePopup(_vm.OpenPopupDialog);
            ViewerSdk.SetFuncCheckWindowSizeChange(_vm.CheckWindowSizeChange);
            ViewerSdk.SetFuncGetViewerFont(_vm.GetViewerFont);
            ViewerSdk.SetFuncSetFullScreen(_vm.SetFullScreen);
            ViewerSdk.SetFuncGetIsWindowActive(_vm.GetIsWindowActive);
            ViewerSdk.SetFuncGetAnnotationListTabIsVisible(_vm.GetAnnotationListTabIsVisible);
            ViewerSdk.SetFuncGetPinchOperation(_vm.GetPinchOperation);
            ViewerSdk.SetFuncIsEnergySave(_vm.GetIsEnergySave);
            ViewerSdk.SetFuncGetPageLabels(_vm.GetPageLabels);
            #endregion
        }
        /// <summary>
        /// Records the window's starting Height and Width as the Cocos2dView size before the shared
        /// Window_Loaded logic runs.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Cocos2dView_Height = this.Height;
            this.Cocos2dView_Width = this.Width;
            Window_Loaded (sender, e);
        }
        /// <summary>
        /// Clears the trace-zoom auto-play flag before ViewerSdk.UnLaunch, then cleans up through
        /// ViewModelLocator.
        /// </summary>
        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            _vm.IsTraceZoomAutoPlayMode = false;
            ViewerSdk.UnLaunch();
            ViewModelLocator.CleanupExe();
        }

        protected override void OnStateChanged(EventArgs e)
        {
           base.OnStateChanged(e);
        }
        /// <summary>
        /// Falls back to ViewerGrid as the placement target when none is set. Because &amp;&amp;
        /// binds tighter than ||, the test reduces to: hide if magnification is off, or trace zoom
        /// is on, or it was on before. For example, Before=true with IsTraceZoomMode=false hides
        /// the menu.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu cmenu = sender as ContextMenu;
            if (cmenu.PlacementTarget == null)
                cmenu.PlacementTarget = this.ViewerGrid;
            if(_vm.MagnificationVisibleFlg == false
            || _vm.IsTraceZoomMode         == true
            || _vm._isTraceZoomModeBefore  == true && _vm.IsTraceZoomMode == false)
            {
                cmenu.Visibility = Visibility.Hidden;
                cmenu.IsOpen = false;
                _vm.ContextMenuAttributesIsVisible = false;
            }
            else
            {
                cmenu.Visibility = Visibility.Visible;
                cmenu.IsOpen = true;
                cmenu.Focus();
            }
        }
        /// <summary>
        /// Same as ContextMenu_Opened, but only the magnification flag decides; trace zoom state is
        /// not checked.
        /// </summary>
        private void SelectionContextMenuOpened(object sender, RoutedEventArgs e)
        {
            var cmenu = sender as ContextMenu;
            if (cmenu.PlacementTarget == null)
                cmenu.PlacementTarget = this.ViewerGrid;
            if (_vm.MagnificationVisibleFlg == false)
            {
                cmenu.Visibility = Visibility.Hidden;
                cmenu.IsOpen = false;
                _vm.ContextMenuAttributesIsVisible = false;
            }
            else
            {
                cmenu.Visibility = Visibility.Visible;
                cmenu.IsOpen = true;
                cmenu.Focus();
            }
        }
        /// <summary>
        /// Identical in logic to SelectionContextMenuOpened, for the annotation menu.
        /// </summary>
        private void AnnotationContextMenuOpened(object sender, RoutedEventArgs e)
        {
            var cmenu = sender as ContextMenu;
            if (cmenu.PlacementTarget == null)
                cmenu.PlacementTarget = this.ViewerGrid;
            if (_vm.MagnificationVisibleFlg == false)
            {
                cmenu.Visibility = Visibility.Hidden;
                cmenu.IsOpen = false;
                _vm.ContextMenuAttributesIsVisible = false;
            }
            else
            {
                cmenu.Visibility = Visibility.Visible;
                cmenu.IsOpen = true;
                cmenu.Focus();
            }
        }
        /// <summary>
        /// Resets the attributes flag on every close, so it matches the reset done on the hidden
        /// path of the Opened handlers.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            _vm.ContextMenuAttributesIsVisible = false;
        }
        public bool IsFullScreen
        {
            // Reports the border window's state, not this window's own WindowState.
            get { return _basewin.IsFullScreen; }
        }
        public ICommand SwitchFullScreenCommand
        {
            get { return _basewin.ToggleWinSizeCommand; }
        }
        public ICommand RestoreFullScreenCommand
        {
            get { return _basewin.RestoreWinSizeCommand; }
        }
        /// <summary>
        /// Page list, popup, book info, media player and history are reset before the drop data is
        /// even inspected, so a drop that carries no files still closes them.
        /// </summary>
        public void OnDrop(object sender, DragEventArgs e)
        {
            if (_vm.PageListIsChecked == true)
            {
                _vm.PageListClose();
            }

            _vm.ClosePopupDialog();
            _vm.CloseBookInfoDialog();
            if (_vm.MediaPlayerIsChecked)
            {
                _vm.MediaPlayerIsChecked = false;
            }
            if(_vm._history.Count!= 0)
            {
                _vm._history.Clear();
                // Raised by hand because the history is cleared in place, and the Back button's
                // enabled state must refresh.
                _vm.RaisePropertyChanged(() => _vm.HistoryBackIsEnabled);
            }

            if (e == null || e.Data == null)
                return;

            fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (fileNames == null)
                return;

            // Only the first dropped path is opened; a null, empty or whitespace path ends the
            // drop with nothing opened.
            string filePath = fileNames.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            OpenFile(filePath, false);
        }
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Activates the border window on either Windows key, and still passes that key on to
            // _vm below.
            if (e.Key == Key.LWin || e.Key == Key.RWin)
            {
                _basewin.Activate();
            }
            
            if (_vm != null)
            {
                // Keyboard actions are suppressed while the page list is open or a book guide
                // dialog exists.
                if (_vm.PageListIsChecked || _vm.BookGuideDialog != null)
                {
                    return;
                }

                _vm.KeyboardEventAction(e);
            }
        }
        private void SearchInput_OnKeyDown(object s, KeyEventArgs e)
        {
            // Only Return reaches _vm; other keys are left for the text box itself.
            if (e.Key != Key.Return)
                return;

            if (_vm != null)
            {
                _vm.KeyboardEventAction(e);
            }
            // Marking the event handled stops it routing further, so outer KeyDown handlers do not
            // act on the same Return.
            e.Handled = true;
        }

        private void SearchTextCombo_GotFocus(object sender, RoutedEventArgs e)
        {
            var combo = sender as ComboBox;
            if (combo == null)
                return;

            if (_vm.SearchTextList != null)
            {
                var count = _vm.SearchTextList.Count;
            }
            
            // Removing before adding keeps exactly one subscription however many times the combo
            // regains focus.
            combo.PreviewKeyDown -= Combo_PreviewKeyDown;
            combo.PreviewKeyDown += Combo_PreviewKeyDown;
        }

        /// <summary>
        /// For any key previewed on the combo, a KeyDown for Key.Tab is built with the same device,
        /// source and timestamp and pushed through the input manager; the original event is not
        /// marked handled, so it continues as well.
        /// </summary>
        private void Combo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var args = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, Key.Tab);
            args.RoutedEvent = Keyboard.KeyDownEvent;
            InputManager.Current.ProcessInput(args);
        }

        private void LeftSubPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Position is relative to this window. The panel closes only when the pointer leaves
            // past the combined widths: with a 200 panel and a 50 grid, X=260 closes it and X=100
            // does not.
            var position = e.GetPosition(this);
            double width = LeftSubPanel.ActualWidth + LeftSubPanelGrid.ActualWidth;

            if (position.X > width)
            {
                CloseSidebar();
            }
        }

        private void Cocos2dAreaDummy_MouseEnter(object sender, MouseEventArgs e)
        {
            CloseSidebar();
        }
        /// <summary>
        /// Passes true unless the search box is checked.
        /// </summary>
        private void CloseSidebar()
        {
            _vm.SideBarClose(!_vm.SearchBoxIsChecked);
        }
        private void Cocos2dAreaDummy_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts as a toggle: if any of the three panels is visible they are closed with true,
            // otherwise the sidebar is opened.
            if (RightSideBarGrid.Visibility == Visibility.Visible
             || LeftSubPanel.Visibility == Visibility.Visible
             || LeftSubPanelGrid.Visibility == Visibility.Visible)
            {
                _vm.SideBarClose(true);
            }
            else
            {
                _vm.SideBarOpen();
            }
        }
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Only calls into _vm when the cursor is hidden, so ordinary moves do no work.
            if (_vm.IsCursorHide)
            {
                _vm.SetCursorHide(false);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The Cocos2dView size is divided by the DPI scale to compare against WPF units. For
            // example, a width of 1600 at scale 1.25 gives 1280, so a new width of 1200 takes this
            // branch.
            var pt = ViewerSdk.GetDpiScaleFactor(Application.Current.MainWindow);
            if (e.NewSize.Width  < _basewin.Cocos2dView_Width  / pt.X 
             || e.NewSize.Height < _basewin.Cocos2dView_Height / pt.Y)
            {
                int newLeft = 0;
                int newTop = 0;
                ViewerSdk.GetWindowPosScreen(ref newLeft, ref newTop);

                // If the window's Width and Height already equal the new size, the minimums are
                // cleared. Otherwise they are clamped to the scaled view size so the window cannot
                // shrink below it.
                if(this.Width  == e.NewSize.Width 
                && this.Height == e.NewSize.Height)
                {
                    this.MinWidth = this.MinHeight = 0;
                }
                else
                {
                    this.MinWidth  = _basewin.Cocos2dView_Width  / pt.X;
                    this.MinHeight = _basewin.Cocos2dView_Height / pt.Y;
                }
                // The screen position from ViewerSdk is divided by the same scale before being
                // applied, then the border window is told the size changed.
                this.Top  = newTop  / pt.Y;
                this.Left = newLeft / pt.X;

                _basewin.OnWindowSizeChanged();
            }
            else
            {
                // At or above the view size in both dimensions, no minimum applies.
                this.MinWidth = this.MinHeight = 0;
            }
        }

        private void UserControl_StateChanged(object sender, EventArgs e)
        {
            // Any maximize or minimize on this window is undone at once, so it stays Normal.
            // Full-screen state comes from _basewin instead.
            if(WindowState != WindowState.Normal)
            {
                WindowState = WindowState.Normal;
            }
        }
    }
}
