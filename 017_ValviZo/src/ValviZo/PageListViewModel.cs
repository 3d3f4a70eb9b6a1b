/*
 * Backs a thumbnail panel with three tabs (pages, bookmarks, annotations) for the viewer window.
 * It builds one item view model per page and works out the grid geometry from the first item and
 * the wrap panel width. It scrolls to the current page and asks ViewerSdk for page images in
 * batches as the user scrolls. Rendered images come back through OnPageRendrerComplete, which
 * routes them by request type. LoadPageListStart sets the shared column count, row height and
 * _nextImageIndex that the bookmark, scroll and eviction code later read, so it needs to run
 * first. Most UI work is queued on the viewer window's dispatcher at ContextIdle priority, so the
 * visual tree and its sizes exist when it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GarbeLia.Core.Ebook.Engine;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using ViewerSDK;
using System.Windows.Shapes;
using Dalneto.Utils.Diagnostics;
using Polygon = System.Windows.Shapes.Polygon;
using Rectangle = System.Windows.Shapes.Rectangle;
using FlowDirection = System.Windows.FlowDirection;

namespace ValviZo
{
    public partial class PageListViewModel : ViewModelBase
    {
        /// <summary>
        /// Owning viewer view model; it supplies the page count, the current page, the tab
        /// visibility flags and the dispatcher.
        /// </summary>
        public ViewerWindow.ViewerWindowViewModel ViewerModel;
        protected Dispatcher _dispatcher;
        public List<Bookmark> _bookmarkList;
        public List<Bookmark> _annotationList;
        
        /// <summary>
        /// Held while PageList or PageAnnotationList is replaced and the view re-laid out.
        /// </summary>
        private readonly object oldLock = new object();
        private readonly object newLock = new object();
        /// <summary>
        /// One entry per page, numbered from 1; created lazily and filled by LoadPageListStart, and
        /// PageList is rebuilt from it.
        /// </summary>
        private List<OnePage> _onePageList = null;
        /// <summary>
        /// One-based page numbers whose thumbnail was stored while the page tab was active;
        /// UpdateGraffitiView counts it to decide when to clear images.
        /// </summary>
        private List<int> forwardPageImages = new List<int>();
        /// <summary>
        /// One-based page numbers whose thumbnail was stored while the bookmark tab was active.
        /// </summary>
        private List<int> backwardPageImages = new List<int>();
        /// <summary>
        /// Deferred query over forwardPageImages, so it re-reads that list each time it is
        /// enumerated.
        /// </summary>
        private IEnumerable<int> matchIndex = null;

        /// <summary>
        /// Vertical offset this class last scrolled to or tracked, in the same units as
        /// _imgRowHeight.
        /// </summary>
        private double _imgScrollViewerVerticalOffSet = 0;
        /// <summary>
        /// Height of one grid row: page height plus top and bottom margin and border, taken from
        /// the first page item.
        /// </summary>
        private double _imgRowHeight = 0;
        private double _imgColumnWidth = 0;
        /// <summary>
        /// Number of thumbnails per row; forced to at least 1 so the row arithmetic never divides
        /// by zero after loading.
        /// </summary>
        private int _imgTotalColumnCount = 0;
        /// <summary>
        /// Zero-based page index where the next batch of image requests starts.
        /// </summary>
        private int _nextImageIndex;
        private bool _isFirstLoading;
        /// <summary>
        /// How many thumbnails fill the visible list plus one extra row; see GetAllLoadingCount.
        /// </summary>
        private int _nextLoadingIndex;
        private PageListView _pageListView;
        private ICommand _buttonCommand;
        private bool _isClose = false;
        private bool _pageListIsChecked = true;
        private bool _bookmarkIsChecked;
        private bool _annotationIsChecked;
        private CollectionViewSource _pageListSource;
        private CollectionViewSource _bookmarkListSource;
        private CollectionViewSource _pageAnnotationListSource;
        private bool _bookmarkExistFlg = false;
        private bool _annotationExistFlg = false;
        /// <summary>
        /// Scroll distance accumulated since the last batch of image requests; reset once it
        /// exceeds one row height.
        /// </summary>
        private double _verticalChange = 0;
        private FlowDirection _pageListFlowDirection = FlowDirection.RightToLeft;

        /// <summary>
        /// Sent as the type argument of SendRequestPageImage and returned unchanged to
        /// OnPageRendrerComplete, which uses it to pick the target list.
        /// </summary>
        private enum RequestTypes
        {
            RequestPage = 0,
            RequestAnnotation = 2
        }

        /// <summary>
        /// Keeps the given bookmark and annotation lists by reference, so later changes to them are
        /// seen when lists are rebuilt.
        /// </summary>
        public PageListViewModel(ViewerWindow.ViewerWindowViewModel vwvm, List<Bookmark> bookmarkList, List<Bookmark> annotationList)
        {
            this.ViewerModel = vwvm;
            this._bookmarkList = bookmarkList;
            this._annotationList = annotationList;
            // All deferred UI work is queued on the viewer window's dispatcher, taken from its
            // parent.
            this._dispatcher = this.ViewerModel._parent.Dispatcher;

            // Mirrors the reading direction of the book, so right-to-left books also lay out their
            // thumbnails right to left.
            PageListFlowDirection = vwvm.IsPageDirectionRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public static int PAGE_MARGIN_VALUE = 15;
        public static int PAGE_MARGIN_ANNOTATION_VALUE = 10;
        public static int PAGE_BORDERTHICKNESS_VALUE = 1;

        ~PageListViewModel()
        {

        }

        public PageListView pageListView
        {
            get { return _pageListView; }
            set { _pageListView = value; }
        }

        public FlowDirection PageListFlowDirection
        {
            get { return _pageListFlowDirection; }
            set
            {
                _pageListFlowDirection = value;
                RaisePropertyChanged(() => PageListFlowDirection);
            }
        }

        #region コマンド処理

        /// <summary>
        /// The command is created on first access and cached, so every binding shares one instance.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _buttonCommand ?? (_buttonCommand = new RelayCommand3(ClosingAction)); }
        }

        private void ClosingAction()
        {
            CloseButtonAction();
        }

        /// <summary>
        /// Setting IsClose cancels outstanding image requests before the viewer's page list flag is
        /// cleared.
        /// </summary>
        private void CloseButtonAction()
        {
            IsClose = true;
            ViewerModel.PageListIsChecked = false;
        }

        /// <summary>
        /// Once true, image requests stop, and both LoadImageIsRequestPageImage and
        /// OnPageRendrerComplete ignore further work.
        /// </summary>
        public bool IsClose
        {
            get
            {
                return _isClose;
            }
            set
            {
                _isClose = value;
                if (_isClose)
                {
                    //画像読み込みを停止
                    ViewerSdk.SendRequestCancelPageImage();
                }
            }
        }

        /// <summary>
        /// ブックマークを追加可能か
        /// </summary>
        public bool CanBookmark
        {
            get
            {
                return ViewerModel.CanBookmark;
            }
        }

        /// <summary>
        /// Annotation actions follow the viewer's annotation tab visibility.
        /// </summary>
        public bool CanAnnotate
        {
            get
            {
                return ViewerModel.AnnotationListTabIsVisible;
            }
        }

        /// <summary>
        /// ページリスト
        /// </summary>
        public bool PageListIsChecked
        {
            get
            {
                return _pageListIsChecked;
            }
            // The page list is built only while PageList is empty, so switching back to this tab
            // keeps the loaded thumbnails.
            set
            {
                _pageListIsChecked = value;
                if (PageList.Count == 0)
                {
                    LoadPageListStart();
                }
                RaisePropertyChanged(() => PageListIsChecked);
            }
        }

        /// <summary>
        /// ブックマーク一覧
        /// </summary>
        public bool BookmarkIsChecked
        {
            get
            {
                return _bookmarkIsChecked;
            }
            // Unlike the other tabs, every selection reruns LoadBookmarkList, which rescrolls to
            // the current bookmark and requests its images.
            set
            {
                _bookmarkIsChecked = value;
                LoadBookmarkList();
                RaisePropertyChanged(() => BookmarkIsChecked);
            }
        }

        /// <summary>
        /// レイヤー一覧
        /// </summary>
        public bool AnnotationIsChecked
        {
            get
            {
                return _annotationIsChecked;
            }
            // Annotations load only while the list is empty, so their graffiti images are
            // requested once.
            set
            {
                _annotationIsChecked = value;
                if (PageAnnotationList.Count == 0)
                {
                    LoadAnnotationList();
                }
                RaisePropertyChanged(() => AnnotationIsChecked);
            }
        }

        /// <summary>
        /// ページ一覧
        /// </summary>
        private ObservableCollection<PageListOnePageViewModel> _pageList = new ObservableCollection<PageListOnePageViewModel>();
        public ObservableCollection<PageListOnePageViewModel> PageList
        {
            get
            {
                return _pageList;
            }
            // Replacing the collection also repoints the CollectionViewSource, and both properties
            // are raised so bindings to either pick up the new list.
            set
            {
                _pageList = value;
                PageListSource.Source = _pageList;
                RaisePropertyChanged(() => PageList);
                RaisePropertyChanged(() => PageListSource);
            }
        }

        /// <summary>
        /// ブックマーク一覧
        /// </summary>
        private ObservableCollection<PageListOnePageViewModel> _pageBookmarkList = new ObservableCollection<PageListOnePageViewModel>();
        public ObservableCollection<PageListOnePageViewModel> PageBookmarkList
        {
            get
            {
                return _pageBookmarkList;
            }
            set
            {
                _pageBookmarkList = value;
                BookmarkListSource.Source = _pageBookmarkList;
                RaisePropertyChanged(() => PageBookmarkList);
                RaisePropertyChanged(() => BookmarkListSource);
            }
        }

        /// <summary>
        /// レイヤー一覧
        /// </summary>
        private ObservableCollection<PageListAnnotationViewModel> _pageAnnotationList = new ObservableCollection<PageListAnnotationViewModel>();
        public ObservableCollection<PageListAnnotationViewModel> PageAnnotationList
        {
            get
            {
                return _pageAnnotationList;
            }
            set
            {
                _pageAnnotationList = value;
                PageAnnotationListSource.Source = _pageAnnotationList;
                RaisePropertyChanged(() => PageAnnotationList);
                RaisePropertyChanged(() => PageAnnotationListSource);
            }
        }

        /// <summary>
        /// ページリスト切替用CollectionViewSource
        /// </summary>
        public CollectionViewSource PageListSource
        {
            // Created on first access, so the setters of the matching list properties can always
            // assign its Source.
            get
            {
                if (_pageListSource == null)
                {
                    _pageListSource = new CollectionViewSource();
                }
                return _pageListSource;
            }
        }

        /// <summary>
        /// ブックマーク切替用CollectionViewSource
        /// </summary>
        public CollectionViewSource BookmarkListSource
        {
            get
            {
                if (_bookmarkListSource == null)
                {
                    _bookmarkListSource = new CollectionViewSource();
                }
                return _bookmarkListSource;
            }
        }

        /// <summary>
        /// レイヤー切替用CollectionViewSource
        /// </summary>
        public CollectionViewSource PageAnnotationListSource
        {
            get
            {
                if (_pageAnnotationListSource == null)
                {
                    _pageAnnotationListSource = new CollectionViewSource();
                }
                return _pageAnnotationListSource;
            }
        }

        /// <summary>
        /// ブックマークが存在したか？の判定プロパティ
        /// </summary>
        public bool BookmarkExistFlg
        {
            get
            {
                return _bookmarkExistFlg;
            }
            set
            {
                _bookmarkExistFlg = value;
                RaisePropertyChanged(() => BookmarkExistFlg);
            }
        }

        /// <summary>
        /// レイヤーが存在したか？の判定プロパティ
        /// </summary>
        public bool AnnotationExistFlg
        {
            get
            {
                return _annotationExistFlg;
            }
            set
            {
                _annotationExistFlg = value;
                RaisePropertyChanged(() => AnnotationExistFlg);
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ページリスト初回ロード時の処理
        /// </summary>
        public void LoadPageListStart()
        {
            // Runs at ContextIdle so the list box template is applied and the wrap panel has an
            // ActualWidth. If the ScrollViewer or panel is not found yet, nothing is built.
            _dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(()
            =>
            {
                ScrollViewer scrollViewer = Dalneto.Utils.Controls.Utils.ElementsChecker.FindVisualChild<ScrollViewer>(pageListView.pageListBox, null);
                if (scrollViewer == null) return;
                VirtualizingWrapPanel wrapPanel = Dalneto.Utils.Controls.Utils.ElementsChecker.FindVisualChild<VirtualizingWrapPanel>(scrollViewer, null);
                if (wrapPanel == null) return;

                IEnumerable<PageListOnePageViewModel> newPageList = null;
                if (_onePageList == null)
                {
                    _onePageList = new List<OnePage>();
                }
                // Appends one entry per page numbered 1 to TotalPages; nothing clears the list
                // first.
                for (int j = 1; j <= ViewerModel.TotalPages; j++)
                {
                    _onePageList.Add(new OnePage() { PageIndex = j, PageImage = null, IsBookmark = false });
                }
                // The query is deferred, so each enumeration, including the FirstOrDefault calls
                // below, builds new item view models; the sizes read from them match the items in
                // PageList.
                newPageList = CreateNewPageList();
                lock (oldLock)
                {
                    PageList = new ObservableCollection<PageListOnePageViewModel>(newPageList);
                    pageListView.UpdateLayout();
                }

                Thickness pPageMargin = newPageList.FirstOrDefault().PageMargin;
                Thickness pPageBorderThickness = newPageList.FirstOrDefault().PageBorderThickness;
                int pPageWidth = newPageList.FirstOrDefault().PageWidth;
                int pPageHeight = newPageList.FirstOrDefault().PageHeight;

                // Horizontal space each thumbnail uses beyond its width: left and right margin
                // plus left and right border.
                double x2width = pPageMargin.Left + pPageBorderThickness.Left + pPageMargin.Right + pPageBorderThickness.Right;
                double y2height = pPageMargin.Top + pPageBorderThickness.Top + pPageMargin.Bottom + pPageBorderThickness.Bottom;

                // Example: width 100, margins 15 and borders 1 on each side give a column width of
                // 132.
                _imgColumnWidth = pPageWidth + x2width;
                _imgRowHeight = pPageHeight + y2height;

                //available columns
                double haveWidth = wrapPanel.ActualWidth;
                double haveHeight = wrapPanel.ActualHeight;
                _imgTotalColumnCount = 0;
                // Counts how many column widths start inside the panel width, which rounds up.
                // Example: a width of 300 with columns of 132 gives 3, since starts at 0, 132 and
                // 264 are all below 300. A zero width is counted as 1 column, since the divisions
                // below rely on the count being non-zero.
                for (double i = 0; i < haveWidth; i += _imgColumnWidth)
                {
                    _imgTotalColumnCount++;
                }
                if (_imgTotalColumnCount == 0) _imgTotalColumnCount = 1;

                // Integer division before the assignment, so 10 pages in 3 columns give 3, not
                // 3.33.
                double lastRow = PageList.Count / _imgTotalColumnCount;

                // CurrentPageIndex is zero-based and PageIndex is one-based; if no item matches,
                // the scroll, the bookmark list and image loading are all skipped.
                PageListOnePageViewModel scrollTheItem = PageList.Where(findIsCurrentPage).FirstOrDefault();
                if (scrollTheItem == null) return;

                // Finds the first row whose last slot reaches the page. Example: 3 columns and
                // page 7 stop at j = 3 (9 >= 7), scrolling to 2 row heights. The bound lastRow + 1
                // covers a last, partly filled row.
                for (int j = 1; j <= (lastRow + 1); j++)
                {
                    if ((_imgTotalColumnCount * j) >= scrollTheItem.PageIndex)
                    {
                        _imgScrollViewerVerticalOffSet = _imgRowHeight * (j - 1);
                        scrollViewer.ScrollToVerticalOffset(_imgScrollViewerVerticalOffSet);
                        pageListView.pageListBox.SelectedItem = scrollTheItem;
                        break;
                    }
                }

                // Loading starts at the current page, zero-based, and covers about one screen plus
                // a row.
                _nextImageIndex = ViewerModel.CurrentPageIndex;
                _nextLoadingIndex = GetAllLoadingCount();

                //ブックマーク生成
                PageBookmarkList = new ObservableCollection<PageListOnePageViewModel>(PageList.Where(pb => pb.IsBookmark == true));

                UpdatePageImage();
            }));
        }

        /// <summary>
        /// Pages are sorted by number and wrapped with their bookmark flag from _bookmarkList.
        /// </summary>
        private IEnumerable<PageListOnePageViewModel> CreateNewPageList()
        {
            return _onePageList.OrderBy(p => p.PageIndex).Select(p => findBookmark(p));
        }

        /// <summary>
        /// ページリストの文字列更新用
        /// </summary>
        private void TitleStrUpdate()
        {
            IEnumerable<PageListOnePageViewModel> newPageList = null;
            if (_onePageList == null || _onePageList.Count == 0) return;

            newPageList = CreateNewPageList();

            lock (oldLock)
            {
                PageList = new ObservableCollection<PageListOnePageViewModel>(newPageList);
                pageListView.UpdateLayout();
            }
        }

        /// <summary>
        /// ブックマーク一覧処理
        /// </summary>
        public void LoadBookmarkList(bool isUpdate = false)
        {
            // The page list is refreshed first, but PageBookmarkList itself is not rebuilt here.
            if (isUpdate) TitleStrUpdate();

            if (PageBookmarkList == null || PageBookmarkList.Count == 0)
            {
                BookmarkExistFlg = false;
                return;
            }
            BookmarkExistFlg = true;

            // Runs synchronously; the column count and row height it uses come from
            // LoadPageListStart.
            ScrollViewer scrollViewer = Dalneto.Utils.Controls.Utils.ElementsChecker.FindVisualChild<ScrollViewer>(pageListView.annotationListBox, null);
            if (scrollViewer == null) return;

            // Prefers the bookmark on the current page, otherwise the first bookmark.
            PageListOnePageViewModel bookmark = PageBookmarkList.Where(p => p.PageIndex == ViewerModel.CurrentPageIndex + 1).FirstOrDefault();
            if (bookmark == null)
            {
                bookmark = PageBookmarkList.FirstOrDefault();
            }
            // Example: the bookmark at position 7 with 3 columns sits in row 2, so the list
            // scrolls 2 row heights.
            int rows = PageBookmarkList.IndexOf(bookmark) / _imgTotalColumnCount;

            if (rows <= 0) rows = 0;

            _imgScrollViewerVerticalOffSet = _imgRowHeight * rows;
            scrollViewer.ScrollToVerticalOffset(_imgScrollViewerVerticalOffSet);
            pageListView.annotationListBox.SelectedItem = bookmark;

            // PageIndex is one-based, so subtracting 1 gives the zero-based page where image
            // loading starts.
            _nextImageIndex = bookmark.PageIndex - 1;
            UpdatePageImage();
        }

        /// <summary>
        /// レイヤー一覧処理
        /// </summary>
        public void LoadAnnotationList()
        {
            // Sets the flag synchronously so the UI can show that the tab has no entries before
            // the deferred work runs.
            if (_annotationList == null || _annotationList.Count() == 0)
            {
                AnnotationExistFlg = false;
                return;
            }
            AnnotationExistFlg = true;

            _dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(()
            =>
            {
                IEnumerable<PageListAnnotationViewModel> newPageList = null;
                if (_annotationList == null) return;
                IEnumerable<Bookmark> addAnnotation = _annotationList;
                // Graffiti annotations are left out unless the viewer draws graffiti.
                if (!ViewerModel.IsDrawGraffiti)
                {
                    addAnnotation = _annotationList.Where(a => a.IsGraffiti == false);
                }
                // Ordered by page and then by start position on the page. The query is deferred,
                // so the foreach below builds new view models, but rendered images are matched
                // back by AnnotationId.
                newPageList = addAnnotation.OrderBy(p => p.PageIndex).ThenBy(p => p.StartCharacterIndex).Select(p => new PageListAnnotationViewModel(p, this));
                lock (oldLock)
                {
                    PageAnnotationList = new ObservableCollection<PageListAnnotationViewModel>(newPageList);
                    pageListView.UpdateLayout();
                }

                // Thumbnail size in device pixels, taken from the first page item, so PageList
                // must already hold items.
                Point pPageSize = ConvertPixcelToDPISize();
                foreach (PageListAnnotationViewModel data in newPageList)
                {
                    if (data.IsGraffiti)
                    {
                        // Only graffiti entries get a page image. PageNum is made zero-based, and
                        // the annotation id travels with the request so UpdateAnnotationView can
                        // find the entry.
                        ViewerSdk.SendRequestPageImage(data.PageNum - 1, (int)pPageSize.X, (int)pPageSize.Y,
                        (int)RequestTypes.RequestAnnotation,
                        data.AnnotationId);
                    }
                }
            }));
        }

        /// <summary>
        /// ページ移動用
        /// </summary>
        public void ScrollChangeToImageLoading(ScrollChangedEventArgs e)
        {
            if (_annotationIsChecked)
            {
                return;
            }
            if (!_isFirstLoading) return;

            _verticalChange += e.VerticalChange;
            if (e.VerticalChange < 0)
            {
                if (_verticalChange < -_imgRowHeight)
                {
                    _verticalChange = 0;
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (_verticalChange > _imgRowHeight)
                {
                    _verticalChange = 0;
                }
                else return;
            }

            // Converts the offset to the row after the first visible one. Example: offset 450 with
            // row height 200 gives 2 + 1 = 3, so with 4 columns loading starts at index 12.
            int nextLoadingRows = (int)(e.VerticalOffset / _imgRowHeight);
            nextLoadingRows += 1;

            if (_pageListIsChecked)
            {
                if (nextLoadingRows < 0) nextLoadingRows = 0;
                _nextImageIndex = _imgTotalColumnCount * nextLoadingRows;
            }
            else if (_bookmarkIsChecked)
            {
                // The position is clamped to the bookmark list; an out-of-range position falls
                // back to the first bookmark through the handlers below.
                int toNextBookmark;
                if (nextLoadingRows <= 0)
                {
                    toNextBookmark = 0;
                }
                else if (nextLoadingRows >= PageBookmarkList.Count())
                {
                    toNextBookmark = PageBookmarkList.Count() - 1;
                }
                else
                {
                    toNextBookmark = _imgTotalColumnCount * nextLoadingRows;
                }

                try
                {
                    _nextImageIndex = PageBookmarkList.ElementAt(toNextBookmark).PageIndex - 1;
                }
                catch (ArgumentNullException ex)
                {
                    _nextImageIndex = PageBookmarkList.FirstOrDefault().PageIndex - 1;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    _nextImageIndex = PageBookmarkList.FirstOrDefault().PageIndex - 1;
                }
            }

            // Scrolling up loads backward from _nextImageIndex, scrolling down loads forward, and
            // the tracked offset moves one row to match.
            if (e.VerticalChange < 0)
            {
                UpdatePageImage(false);
                if (_pageListIsChecked)
                {
                    _imgScrollViewerVerticalOffSet -= _imgRowHeight;
                }
            }
            else
            {
                UpdatePageImage();
                if (_pageListIsChecked)
                {
                    _imgScrollViewerVerticalOffSet += _imgRowHeight;
                }
            }
        }

        /// <summary>
        /// Only queues CheckLoadImage at ContextIdle, so it runs after pending higher-priority
        /// dispatcher work; isNextPage picks the loading direction.
        /// </summary>
        public void UpdatePageImage(bool isNextPage = true)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(()
                =>
            {
                CheckLoadImage(isNextPage);
            }));
        }
        //表示要素全部
        private int GetAllLoadingCount()
        {
            int loadingCount = 0;
            double nowHaveHeight = 0;

            while (nowHaveHeight < pageListView.pageListBox.ActualHeight)
            {
                nowHaveHeight += _imgRowHeight;
                loadingCount++;
            }
            int returnValue = _imgTotalColumnCount * (loadingCount + 1);
            return returnValue;
        }

        /// <summary>
        /// Scales the first page item's size by the window's DPI factor so requested images match
        /// device pixels. Example: 120 by 170 at a factor of 1.5 becomes 180 by 255.
        /// </summary>
        private System.Windows.Point ConvertPixcelToDPISize()
        {
            System.Windows.Point basePosition = new System.Windows.Point(
                PageList.FirstOrDefault().PageWidth,
                PageList.FirstOrDefault().PageHeight);
            System.Windows.Point dpiScalePosition = ViewerSdk.GetDpiScaleFactor(Application.Current.MainWindow);
            System.Windows.Point returnValue = new System.Windows.Point(basePosition.X * dpiScalePosition.X,
                                                          basePosition.Y * dpiScalePosition.Y);
            return returnValue;
        }

        /// <summary>
        /// Requests the image at index if it is not loaded yet, then moves index and startindex one
        /// step in the chosen direction by reference. Returns true when the caller should stop:
        /// panel closed, index out of range, no bookmark at index, end of the bookmark list, or
        /// neither tab active.
        /// </summary>
        private bool LoadImageIsRequestPageImage(bool nextLoading, ref int startindex, ref int index)
        {
            if (_isClose)
            {
                return true;
            }
            if (index < 0 || index >= ViewerModel.TotalPages)
            {
                return true;
            }
            Point pPageSize = ConvertPixcelToDPISize();
            if (_pageListIsChecked)
            {
                // PageList is built from pages 1 to TotalPages in order, so the zero-based index
                // doubles as the item's position.
                if (PageList.ElementAt(index).PageImage == null)
                {
                    ViewerSdk.SendRequestPageImage(index, (int)pPageSize.X, (int)pPageSize.Y, 0, 0);
                }
                if (nextLoading)
                {
                    startindex++;
                    index++;
                }
                else
                {
                    startindex--;
                    index--;
                }
            }
            else if (_bookmarkIsChecked)
            {
                // In the bookmark tab, index is a zero-based page number and the next step jumps
                // to the neighbouring bookmark's page, not to index plus one.
                int pageNum = index;
                PageListOnePageViewModel bookmark = PageBookmarkList.Where(p => p.PageIndex == pageNum + 1).FirstOrDefault();
                if (bookmark == null)
                {
                    return true;
                }

                if (bookmark.PageImage == null)
                {
                    ViewerSdk.SendRequestPageImage(index, (int)pPageSize.X, (int)pPageSize.Y, 0, 0);
                }

                int nowIndex = PageBookmarkList.IndexOf(bookmark);
                if (nextLoading)
                {
                    if (nowIndex >= PageBookmarkList.Count - 1)
                    {
                        return true;
                    }
                    startindex++;
                    index = PageBookmarkList.ElementAt(nowIndex + 1).PageIndex - 1;
                }
                else
                {
                    if (nowIndex - 1 < 0)
                    {
                        return true;
                    }
                    startindex--;
                    index = PageBookmarkList.ElementAt(nowIndex - 1).PageIndex - 1;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Completion callback for SendRequestPageImage; type carries the RequestTypes value sent
        /// with the request, and results that arrive after closing are dropped.
        /// </summary>
        public void OnPageRendrerComplete(
            BitmapSource pageImage, int pageNum, int width, int height, int type, int annotationId)
        {
            RequestTypes requestTypes = (RequestTypes)type;
            if (_isClose)
            {
                return;
            }
            switch (requestTypes)
            {
                case RequestTypes.RequestPage:
                    UpdateGraffitiView(pageImage, pageNum);
                    break;
                case RequestTypes.RequestAnnotation:
                    UpdateAnnotationView(pageImage, pageNum, annotationId);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// レイヤー一覧ページ更新処理
        /// </summary>
        private void UpdateAnnotationView(BitmapSource pageImage, int pageNum, int annotationId)
        {
            IEnumerable<PageListAnnotationViewModel> pnew = PageAnnotationList.Where(p => p.AnnotationId == annotationId);
            if (pnew != null)
            {
                try
                {
                    //pageの代入
                    PageListAnnotationViewModel element = pnew.ElementAt(0);
                    if (element.PageImage == null)
                        element.PageImage = pageImage;
                }
                catch (Exception e)
                {
                    Report.Warn(1,
                        e.Message);
                }
            }
        }


        /// <summary>
        /// 落書きページ更新処理
        /// </summary>
        private void UpdateGraffitiView(BitmapSource pageImage, int pageNum)
        {
            int index = pageNum;
            PageListOnePageViewModel PageItem;

            //前ページ削除処理
            if (forwardPageImages.Count + backwardPageImages.Count > 1000)
            {
                // Start of the row above the load position, clamped to the page range. Example:
                // _nextImageIndex 2 with 4 columns gives -2, which becomes 1.
                int startIndex = _nextImageIndex - _imgTotalColumnCount;
                if (startIndex < 0)
                {
                    startIndex = 1;
                }
                else if (startIndex >= ViewerModel.TotalPages)
                {
                    startIndex = ViewerModel.TotalPages - 1;
                }

                try
                {
                    //現在表示位置より前方n行の位置までのインデックスを削除する
                    matchIndex = forwardPageImages
                        .Where(p => p < startIndex);
                    if (matchIndex != null)
                    {
                        if (matchIndex.Count() != 0)
                        {
                            int removeCount = 0;
                            int removeFlg = 0;

                            IEnumerable<PageListOnePageViewModel> rArray = PageBookmarkList.Where(pl => pl.PageIndex <= matchIndex.Max());
                            IEnumerable<PageListOnePageViewModel> pl2 = PageList.Where(pl => pl.PageImage != null);
                            // With no bookmark-tab entries, or at least 500 page-tab entries,
                            // every loaded page thumbnail is cleared. Otherwise bookmark
                            // thumbnails up to the highest matching page number are cleared.
                            if (backwardPageImages.Count == 0 || forwardPageImages.Count >= 500)
                            {
                                foreach (PageListOnePageViewModel pm in pl2)
                                {
                                    pm.PageImage = null;
                                    forwardPageImages.Remove(pm.PageIndex);
                                }
                            }
                            else
                            {
                                foreach (PageListOnePageViewModel pm in rArray)
                                {
                                    pm.PageImage = null;
                                    backwardPageImages.Remove(pm.PageIndex);
                                }
                            }
                        }
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    // If clearing fails, the new image is not stored either.
                    return;
                }
                catch (Exception e)
                {
                    return;
                }
            }

            if (_pageListIsChecked)
            {
                if (_pageList == null || _pageList.Count == 0) return;
                PageItem = PageList.ElementAt(index);
                if (PageItem == null) return;
                if (PageItem.PageImage == null)
                {

                    PageItem.PageImage = pageImage;
                    // Recorded one-based to match PageIndex, which the clearing code compares
                    // against.
                    forwardPageImages.Add(index + 1);
                }
            }
            else if (_bookmarkIsChecked)
            {
                if (PageBookmarkList == null || PageBookmarkList.Count == 0) return;
                PageItem = PageBookmarkList.Where(p => p.PageIndex == index + 1).FirstOrDefault();
                if (PageItem == null) return;
                if (PageItem.PageImage == null)
                {
                    PageItem.PageImage = pageImage;
                    backwardPageImages.Add(index + 1);
                }
            }
        }
        #endregion

        /// <summary>
        /// Uses the low 24 bits as red, green and blue and always returns an opaque color. Example:
        /// 0x336699 gives red 0x33, green 0x66 and blue 0x99.
        /// </summary>
        public Color IntToColor(int intColor)
        {
            int alpha = 0xFF;
            byte red = (byte)(intColor >> 16);
            byte green = (byte)(intColor >> 8);
            byte blue = (byte)(intColor >> 0);
            return new SolidColorBrush(Color.FromArgb((byte)alpha,
                                                        red,
                                                        green,
                                                        blue)).Color;
        }

        #region ブックマークの削除・レイヤーの削除

        /// <summary>
        /// pageNum is one-based. The page item loses its flag first; the SDK is asked to remove the
        /// bookmark, zero-based, only if the page is also in PageBookmarkList.
        /// </summary>
        public void RemoveBookmark(int pageNum)
        {
            //ブックマーク削除処理
            PageListOnePageViewModel removePage = _pageList.Where(p => p.PageIndex == pageNum).FirstOrDefault();
            if (removePage == null)
            {
                return;
            }
            removePage.IsBookmark = false;
            PageListOnePageViewModel removeBookmarkPage = PageBookmarkList.Where(p => p.PageIndex == pageNum).FirstOrDefault();
            if (removeBookmarkPage == null)
            {
                return;
            }
            PageBookmarkList.Remove(removeBookmarkPage);
            pageListView.UpdateLayout();
            //ビューワを呼んで削除依頼を行う（ページ番号に注意）
            ViewerSdk.RemoveBookmark(pageNum - 1);
        }

        /// <summary>
        /// Removes the entry from the list and then asks the SDK to remove the underlying
        /// annotation.
        /// </summary>
        public void RemoveAnnotation(PageListAnnotationViewModel annotation)
        {
            //レイヤー削除処理
            PageAnnotationList.Remove(annotation);
            //ビューワを呼んで削除依頼を行う
            ViewerSdk.RemoveAnnotation(annotation._annotation);
        }

        #endregion


        /// <summary>
        /// Matches the item for the viewer's current page, converting the zero-based
        /// CurrentPageIndex to the one-based PageIndex.
        /// </summary>
        private bool findIsCurrentPage(PageListOnePageViewModel page)
        {
            return page.PageIndex == ViewerModel.CurrentPageIndex + 1;
        }

        /// <summary>
        /// Marks the page as bookmarked when any entry in _bookmarkList has the same page number; a
        /// null or empty list gives false.
        /// </summary>
        private PageListOnePageViewModel findBookmark(OnePage page)
        {
            bool isBookmark = false;
            if (_bookmarkList != null && _bookmarkList.Count() != 0)
            {
                isBookmark = _bookmarkList.Any(b => b.PageIndex == page.PageIndex);
            }
            return new PageListOnePageViewModel(this, page.PageIndex, page.PageImage, isBookmark);
        }

        private PageListAnnotationViewModel findAnnotation(Bookmark annotation)
        {
            return new PageListAnnotationViewModel(annotation, this);
        }

        /// <summary>
        /// Matches the item at the next load position, converting the zero-based _nextImageIndex to
        /// one-based.
        /// </summary>
        private bool findIsSelect(PageListOnePageViewModel page)
        {
            return page.PageIndex == _nextImageIndex + 1;
        }


    }
}
