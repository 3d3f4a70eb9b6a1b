/*
 * Presents one bookmark entry inside a dialog. Group and Title are fixed at construction for
 * display binding. Its commands act through the shared Models.Controller.Viewer, either jumping
 * the viewer to the bookmark's Index or closing the dialog. Each command is built on the first
 * read of its property, and that same instance is returned afterwards.
 */
using System;
using System.Windows;
using System.Windows.Input;

using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using static GarbeLia.Core.Viewer.Models.Controller;
using GarbeLia.Core.Viewer.ViewModels.Dialog;

namespace GarbeLia.Core.Viewer.ViewModels
{
    class AnnotationListViewModel : ViewModelBase, ICommonDialog
    {

        /// <summary>
        /// Kept for Jump, which reads its Index, so it must be non-null by the time JumpCommand
        /// runs or the jump throws.
        /// </summary>
        private Ebook.Engine.ReadingInfo.Bookmark _bookmark;


        #region Property
        private string _groupId;
        private string _title;
        #endregion

        #region Command
        private ICommand _jumpCommand;
        private ICommand _removeBookmarkCommand;
        private ICommand _closeCommand;
        #endregion

        /// <summary>
        /// Assigns through the private setters, so change notifications fire even though no view is
        /// bound yet.
        /// </summary>
        public AnnotationListViewModel(string group, string title, Ebook.Engine.ReadingInfo.Bookmark bookmark)
        {
            Group = group;
            Title = title;

            _bookmark = bookmark;
        }

        public string Group
        {
            get
            {
                return _groupId;
            }

            private set
            {
                _groupId = value;
                RaisePropertyChanged(() => Group);
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            private set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }


        /// <summary>
        /// Bookmark ComboBox 이동하기 Command
        /// </summary>
        public ICommand JumpCommand
        {
            get
            {
                // The ?? assignment builds the command once and later reads return the cached
                // instance, so bindings keep a stable object.
                return _jumpCommand ?? (_jumpCommand = new DelegateCommand(() =>
                {
                    this.Jump();
                }));
            }
        }


        void Jump()
        {
            Models.Controller.Viewer.PageJump(_bookmark.Index, true, false);
        }

        public ICommand RemoveBookmarkCommand
        {
            get
            {
                return _removeBookmarkCommand ?? (_removeBookmarkCommand = new DelegateCommand(() =>
                    this.RemoveBookmark()));
            }
        }


        void RemoveBookmark()
        {
        }

        /// <summary>
        /// Dialog 닫기 Command
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(() => this.Close()));
            }
        }

        /// <summary>
        /// Dialog 닫기
        /// </summary>
        void Close()
        {
            // Closing goes through the controller rather than through any window reference held in
            // this view model.
            Models.Controller.Viewer.CloseDialog();
        }
    }
}
