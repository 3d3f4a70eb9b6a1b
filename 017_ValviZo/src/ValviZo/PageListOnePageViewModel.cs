/*
 * Represents one page thumbnail in the page list, holding its index, image and bookmark flag, with
 * fixed layout values taken from PageListViewModel constants. Its commands call back into the
 * owning list model: one jumps to the page and leaves the list open, one jumps and then closes the
 * list, and one asks the list model to remove the page's bookmark.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Input;
using ViewerSDK;
using System.Windows.Media.Animation;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace ValviZo
{
    public class PageListOnePageViewModel : ViewModelBase
    {
        PageListViewModel _plvm;
        public PageListOnePageViewModel(PageListViewModel plvm, int pageIndex, ImageSource image, bool isBookmark)
        {
            _plvm = plvm;
            PageIndex = pageIndex;
            PageImage = image;
            IsBookmark = isBookmark;
        }

        /// <summary>
        /// ページリスト回転と左右反転の切り替え
        /// </summary>
        public System.Windows.FlowDirection PageListFlowDirection
        {
            // Read from the list model on every get; this class raises no notification when the
            // value changes.
            get { return _plvm.PageListFlowDirection; }
        }

        /// <summary>
        /// ページ余白
        /// </summary>
        public Thickness PageMargin
        {
            get { return _pageMargin; }
        }

        /// <summary>
        /// ページ枠線厚さ
        /// </summary>
        public Thickness PageBorderThickness
        {
            get { return _pageBorderThickness; }
        }

        /// <summary>
        /// 幅（Design）
        /// </summary>
        public int PageWidth
        {
            get { return _pageWidth; }
        }

        /// <summary>
        /// 高さ（Design）
        /// </summary>
        public int PageHeight
        {
            get { return _pageHeight; }
        }

        /// <summary>
        /// ページインデックス
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// ページ画像ソース
        /// </summary>
        public ImageSource PageImage
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                RaisePropertyChanged(() => PageImage);
            }
        }

        public bool IsBookmark
        {
            get { return _isBookmark; }
            set
            {
                _isBookmark = value;
                RaisePropertyChanged(() => IsBookmark);
            }
        }

        /// <summary>
        /// 指定ページへジャンプ
        /// </summary>
        public ICommand JumpCommand
        {
            get { return _jumpCommand ?? (_jumpCommand = new RelayCommand3(OnePageJump)); }
        }

        /// <summary>
        /// ジャンプ移動後 一覧表にいるかどうか
        /// </summary>
        public ICommand JumpToCloseCommand
        {
            get { return _jumpToCloseCommand ?? (_jumpToCloseCommand = new RelayCommand3(OnePageJumpToClose)); }
        }

        #region CommandAction
        private void ActJumpToClose()
        {
            // Without a viewer model, neither the jump nor the close runs.
            if (_plvm.ViewerModel == null)
                return;

            // Jumps pass PageIndex minus one, so PageIndex 5 asks for page 4; the list closes
            // after the jump call returns.
            _plvm.ViewerModel.PageJump(PageIndex - 1, false);
            _plvm.ViewerModel.PageListClose();
        }

        /// <summary>
        /// 指定のページジャンプ
        /// </summary>
        private void ActJump()
        {
            if (_plvm.ViewerModel == null)
                return;
            // Performs the same jump as ActJumpToClose, but the page list stays open.
            _plvm.ViewerModel.PageJump(PageIndex - 1, false);
        }

        #endregion
        /// <summary>
        /// ページからブックマーク削除
        /// </summary>
        public ICommand RemoveBookmarkCommand
        {
            get { return _removeBookmarkCommand ?? (_removeBookmarkCommand = new RelayCommand3(RemoveBookmark)); }
        }

        #region Local OnePage
        private void OnePageJump() { ActJump(); }
        private void OnePageJumpToClose() { ActJumpToClose(); }
        /// <summary>
        /// Passes PageIndex unchanged, whereas the jumps subtract one.
        /// </summary>
        private void RemoveBookmark() { _plvm.RemoveBookmark(PageIndex); }
        #endregion

        #region Member

        /// <summary>
        /// Uses one value on all four sides, unlike the annotation entry, which has a separate top
        /// and bottom margin.
        /// </summary>
        private Thickness _pageMargin = new Thickness((double)PageListViewModel.PAGE_MARGIN_VALUE);

        private Thickness _pageBorderThickness = new Thickness((double)PageListViewModel.PAGE_BORDERTHICKNESS_VALUE);
        private int _pageWidth = 120;
        private int _pageHeight = 180;

        private int _pageIndex;
        private ImageSource _imageSource;
        private bool _isBookmark;
        private ICommand _jumpCommand;
        private ICommand _jumpToCloseCommand;
        private ICommand _removeBookmarkCommand;

        #endregion
    }
}
