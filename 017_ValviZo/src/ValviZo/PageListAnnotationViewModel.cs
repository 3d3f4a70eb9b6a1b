/*
 * Represents one annotation entry in the page list, built from a Bookmark whose index, title,
 * comment, page, color and graffiti flag are copied into its own properties at construction.
 * Layout values are fixed when the object is created, from PageListViewModel constants and a 120
 * by 180 design size. Its commands hand work back to the owning PageListViewModel: they jump to
 * the annotation's page and close the list, save a comment through the viewer model, or remove the
 * entry.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Input;
using ViewerSDK;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Linq.Expressions;
using GarbeLia.Two.ViewModel;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace ValviZo
{
    public class PageListAnnotationViewModel : ViewModelBase
    {
        /// <summary>
        /// The source bookmark is kept so that the comment update can pass this same object to the
        /// viewer model.
        /// </summary>
        public Bookmark _annotation;

        public PageListAnnotationViewModel(Bookmark annotation,PageListViewModel plvm)
        {
            this._annotation = annotation;
            this.AnnotationId = this._annotation.AnnotationIndex;
            this.Text = this._annotation.Title;
            this.Comment = this._annotation.Comment;
            this.PageNum = annotation.PageIndex;
            // Builds the brush from the bookmark's integer color through the list model's
            // conversion, replacing the shared default brush that the field starts with.
            this.AnnotationPresentColorBrush = new SolidColorBrush(plvm.IntToColor(annotation.Color));
            this.IsGraffiti = annotation.IsGraffiti;
            // _plvm is set last; the color conversion above uses the plvm parameter, so it does
            // not depend on this field.
            _plvm = plvm;
        }
        ~PageListAnnotationViewModel()
        {
        }

        /// <summary>
        /// ページ余白
        /// </summary>
        public Thickness PageMargin
        {
            get { return _pageMargin; }
        }

        /// <summary>
        /// ページ余白（選択時）
        /// </summary>
        public Thickness PageMarginSelected
        {
            get { return _pageMarginSelected; }
        }

        /// <summary>
        /// ページ枠線厚さ
        /// </summary>
        public Thickness PageBorderThickness
        {
            get { return _pageBorderThickness; }
        }

        /// <summary>
        /// txt
        /// </summary>
        public string Text
        {
            get { return _text; }
            private set { _text = value; }
        }

        /// <summary>
        /// comment
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set
            {
                // Only this view model's copy changes; _annotation.Comment is not written here,
                // and no notification is raised.
                _comment = value;
            }
        }

        /// <summary>
        /// ページ番号
        /// </summary>
        public int PageNum
        {
            get { return _pageNum; }
            set { _pageNum = value; }
        }

        /// <summary>
        /// アノテーションid
        /// </summary>
        public int AnnotationId
        {
            get { return _annotationId; }
            set { _annotationId = value; }
        }

        /// <summary>
        /// 落書きかどうか
        /// </summary>
        public bool IsGraffiti
        {
            get { return _isGraffiti; }
            set { _isGraffiti = value; }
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
        /// カラーブラシ
        /// </summary>
        public SolidColorBrush AnnotationPresentColorBrush
        {
            get { return _annotationColorBrush; }
            set
            {
                _annotationColorBrush = value;
                RaisePropertyChanged(() => AnnotationPresentColorBrush);
            }
        }

        /// <summary>
        /// コメント更新
        /// </summary>
        public ICommand UpdateCommentCommand
        {
            get { return _updateCommentCommand ?? (_updateCommentCommand = new RelayCommand3(CommentUpdate, CanUpdateComment)); }
        }

        /// <summary>
        /// ジャンプ移動後 一覧表にいるかどうか
        /// </summary>
        public ICommand JumpToCloseCommand
        {
            get { return _jumpToCloseCommand ?? (_jumpToCloseCommand = new RelayCommand3(AnnotationJumpToClose)); }
        }

        #region CommandAction
        private void ActJumpToClose()
        {
            // Without a viewer model, neither the jump nor the close runs.
            if (_plvm.ViewerModel == null)
                return;

            // The stored page index is lowered by one before the jump, so an annotation with
            // PageIndex 5 asks for page 4; the list closes only after the jump call returns.
            _plvm.ViewerModel.PageJump(PageNum - 1, false);
            _plvm.ViewerModel.PageListClose();
        }

        #endregion

        #region ImageLoading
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

        /// <summary>
        /// アノテーション削除
        /// </summary>
        public ICommand RemoveAnnotationCommand
        {
            get { return _removeAnnotationCommand ?? (_removeAnnotationCommand = new RelayCommand3(RemoveAnnotation)); }
        }
        #endregion

        #region Local Annotation

        private void CommentUpdate()
        {
            // Passes the Bookmark held since construction rather than this view model's Comment
            // property.
            _plvm.ViewerModel.UpdateComment(_annotation);
        }

        /// <summary>
        /// Evaluated by the command to enable the update; it is false while ViewerModel is null,
        /// like the jump action, which does nothing then.
        /// </summary>
        private bool CanUpdateComment()
        {
            return _plvm.ViewerModel != null && _plvm.ViewerModel.CanAnnotate;
        }
        #endregion

        #region Local OnPage
        private void AnnotationJumpToClose() { ActJumpToClose(); }
        /// <summary>
        /// The owning list model receives this entry itself and carries out the removal.
        /// </summary>
        private void RemoveAnnotation() { _plvm.RemoveAnnotation(this); }
        #endregion

        #region Member

        private ICommand _updateCommentCommand;
        private ICommand _jumpToCloseCommand;
        private ImageSource _imageSource;
        private ICommand _removeAnnotationCommand;

        /// <summary>
        /// Thickness takes left, top, right and bottom in that order: the sides use
        /// PAGE_MARGIN_VALUE and the top and bottom use PAGE_MARGIN_ANNOTATION_VALUE.
        /// </summary>
        private Thickness _pageMargin = new Thickness((double)PageListViewModel.PAGE_MARGIN_VALUE, (double)PageListViewModel.PAGE_MARGIN_ANNOTATION_VALUE, (double)PageListViewModel.PAGE_MARGIN_VALUE, (double)PageListViewModel.PAGE_MARGIN_ANNOTATION_VALUE);
        /// <summary>
        /// Each side is 2 smaller than in _pageMargin, so a margin of 10 becomes 8.
        /// </summary>
        private Thickness _pageMarginSelected = new Thickness((double)(PageListViewModel.PAGE_MARGIN_VALUE - 2), (double)(PageListViewModel.PAGE_MARGIN_ANNOTATION_VALUE - 2), (double)(PageListViewModel.PAGE_MARGIN_VALUE - 2), (double)(PageListViewModel.PAGE_MARGIN_ANNOTATION_VALUE - 2));
        private Thickness _pageBorderThickness = new Thickness((double)PageListViewModel.PAGE_BORDERTHICKNESS_VALUE);
        private string _text;
        private string _comment;
        private int _pageNum;
        private int _annotationId;
        private bool _isGraffiti;
        private int _pageWidth = 120;
        private int _pageHeight = 180;
        /// <summary>
        /// Starts as the owner window's shared brush; the constructor always replaces it with the
        /// bookmark's own color.
        /// </summary>
        private SolidColorBrush _annotationColorBrush = ViewerWindow.ViewerWindowViewModel._annotationColorBrush;

        private PageListViewModel _plvm;
        #endregion
    }
}
