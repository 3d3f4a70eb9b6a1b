/*
 * Wraps one Annotation for list display, exposing its text, comment, colour and page label. Its
 * commands jump to the annotation's Start, edit its comment or remove it through the shared
 * Models.Controller. Text and Comment are read from the wrapped annotation on each get, and they
 * raise no change notification of their own. The jump-and-close command is forwarded to the
 * MainViewModel, which only the three-argument constructor supplies.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using static GarbeLia.Core.Viewer.Models.Controller;

namespace GarbeLia.Core.Viewer.ViewModels
{
    class AnnotationViewModel :	ViewModelBase
    {
        /// <summary>
        /// PageNum shows this resource text whenever the stored page label is null or empty.
        /// </summary>
        private static readonly string NO_PAGENUM = GarbeLia.Core.Viewer.Properties.Resources.NoPageNum;
        private Annotation _annotation;
        /// <summary>
        /// Null when the one-argument constructor is used, in which case JumpToClose does nothing.
        /// </summary>
        private MainViewModel mvm;
        #region Property

        private string _pageNum;
        private Color _markColor;
        #endregion

        #region Command
        private ICommand _jumpCommand;
        private ICommand _jumpToCloseCommand;
        private ICommand _updateCommentCommand;
        private ICommand _removeAnnotationCommand;
        #endregion

        /// <summary>
        /// Leaves MarkColor at its default value, leaves mvm null, and makes PageNum fall back to
        /// NO_PAGENUM.
        /// </summary>
        public AnnotationViewModel(Annotation annotation)
        {
            this._annotation = annotation;
        }
        public AnnotationViewModel(Annotation annotation, string pageNum, MainViewModel mvm)
        {
            this.MarkColor = annotation.Color;
            this._annotation = annotation;
            this.PageNum = pageNum;
            this.mvm = mvm;
        }

        public string Text
        {
            get
            {
                return _annotation.Text;
            }
        }

        public string PageNum
        {
            get
            {
                // For example, a constructor argument of null or "" makes this return NO_PAGENUM,
                // while "12" is returned unchanged.
                return string.IsNullOrEmpty(_pageNum) ? NO_PAGENUM : _pageNum;
            }

            private set
            {
                _pageNum = value;
                RaisePropertyChanged(() => _pageNum);
            }
        }

        public System.Windows.Media.Color MarkColor
        {
            get { return _markColor; }
            private set 
            {
                _markColor = value;
                RaisePropertyChanged(() => _markColor);
            }
        }

        public string Comment
        {
            get
            {
                return _annotation.Comment;
            }
        }


        private void JumpToClose()
        {
            // Guards instances made without a MainViewModel, so the command does nothing instead
            // of dereferencing null.
            if (mvm == null) return;
            mvm.AnnotationListJumpToClose();
        }


        /// <summary>
        /// Annoatation 이동하기 Command
        /// </summary>
        public ICommand JumpCommand
        { 
            get
            {
                return _jumpCommand ?? (_jumpCommand = new DelegateCommand(() =>
                {
                    this.Jump();
                }));
            }
        }

        /// <summary>
        /// Annoatation 이동후 창닫기 Command
        /// </summary>
        public ICommand JumpToCloseCommand
        {
            get
            {
                return _jumpToCloseCommand ?? (_jumpToCloseCommand = new DelegateCommand(() =>
                {
                    this.JumpToClose();
                }));
            }
        }

        void Jump()
        {
            // The annotation's Start position is the jump target, with the same flag values the
            // bookmark jumps pass.
            Models.Controller.Viewer.PageJump(_annotation.Start, true, false);
        }

        public ICommand UpdateCommentCommand
        {
            get
            {
                return _updateCommentCommand ?? (_updateCommentCommand = new DelegateCommand(() => { UpdateComment(); }));
            }
        }

        private void UpdateComment()
        {
            // Comment editing is delegated to the bookmark controller, which receives the wrapped
            // annotation object itself.
            Models.Controller.Bookmark.EditAnnotationComment(_annotation);
        }


        public ICommand RemoveAnnotationCommand
        {
            get
            {
                return _removeAnnotationCommand ?? (_removeAnnotationCommand = new DelegateCommand(() => RemoveAnnotation()));
            }
        }


        void RemoveAnnotation()
        {
            // Removal is delegated to the controller; this view model removes nothing from any
            // list itself.
            Models.Controller.Bookmark.RemoveAnnotation(_annotation);
        }
    }
}
