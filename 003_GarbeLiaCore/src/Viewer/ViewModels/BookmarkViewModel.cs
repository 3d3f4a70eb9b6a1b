/*
 * Wraps one reading bookmark for the left-panel lists, holding a group id, title and page label
 * for display. Its commands jump to the bookmark's Index, jump and then close a panel, or remove
 * the bookmark via Models.Controller.Bookmark. Title and PageNum substitute localized placeholder
 * text when their stored value is null or empty. The jump-and-close command takes a LEFTPANEL_TYPE
 * from the view and routes it to the MainViewModel method for the table of contents or for the
 * bookmark list.
 */
using System;
using System.Windows;
using System.Windows.Input;

using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using static GarbeLia.Core.Viewer.Models.Controller;

namespace GarbeLia.Core.Viewer.ViewModels
{
    class BookmarkViewModel : ViewModelBase
    {
        private static readonly string NO_TITLE = GarbeLia.Core.Viewer.Properties.Resources.NoTitle;
        private static readonly string NO_PAGENUM = GarbeLia.Core.Viewer.Properties.Resources.NoPageNum;

        #region Property
        private Ebook.Engine.ReadingInfo.Bookmark _bookmark;

        /// <summary>
        /// This is the target of JumpToClose; when it is null, that command has no effect.
        /// </summary>
        private MainViewModel mvm;

        private string _groupId;
        private string _title;
        private string _pageNum;
        #endregion

        #region Command
        private ICommand _jumpCommand;
        private ICommand _jumpToCloseCommand;
        private ICommand _removeBookmarkCommand;
        #endregion

        /// <summary>
        /// This constructor omits the page label, so PageNum reports NO_PAGENUM.
        /// </summary>
        public BookmarkViewModel(string group, string title, Ebook.Engine.ReadingInfo.Bookmark bookmark, MainViewModel mvm)
        {
            Group = group;
            Title = title;

            _bookmark = bookmark;
            this.mvm = mvm;
        }
        public BookmarkViewModel(string group, string title, string pageNum, Ebook.Engine.ReadingInfo.Bookmark bookmark, MainViewModel mvm)
        {
            Group = group;
            Title = title;
            PageNum = pageNum;

            _bookmark = bookmark;

            this.mvm = mvm;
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
                // A null or empty stored title displays as NO_TITLE, while the field itself keeps
                // the empty value.
                return string.IsNullOrEmpty(_title) ? NO_TITLE : _title;
            }

            private set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string PageNum
        {
            get
            {
                return string.IsNullOrEmpty(_pageNum) ? NO_PAGENUM : _pageNum;
            }

            private set
            {
                _pageNum = value;
                RaisePropertyChanged(() => _pageNum);
            }
        }


        /// <summary>
        /// Only TYPE_TABLEOFCONTENT and TYPE_BOOKMARK are handled; any other panel type falls
        /// through and nothing happens.
        /// </summary>
        void JumpToClose(LEFTPANEL_TYPE type)
        {
            if(mvm == null ) return;

            if (type == LEFTPANEL_TYPE.TYPE_TABLEOFCONTENT)
            {
                mvm.TableOfContentsJumpToClose(); 
            }
            else if (type == LEFTPANEL_TYPE.TYPE_BOOKMARK)
            {
                mvm.BookmarkListJumpToClose(); 
            }
        }


        /// <summary>
        /// Bookmark ComboBox 이동하기 Command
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
        /// Bookmark ComboBox 이동한뒤 창닫기 Command
        /// </summary>
        public ICommand JumpToCloseCommand
        {
            get
            {
                // This is a typed command: the view must pass a LEFTPANEL_TYPE as
                // CommandParameter, and that value goes straight to JumpToClose.
                return _jumpToCloseCommand ?? (_jumpToCloseCommand = new DelegateCommand<LEFTPANEL_TYPE>((LEFTPANEL_TYPE param) =>
                {
                    this.JumpToClose(param);
                }));
            }
        }


        void Jump()
        {
            // Jumps to the stored bookmark's Index, so the bookmark passed to either constructor
            // must be non-null before this runs.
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
            // Removal is left to the controller; this view model holds no list to update.
            Models.Controller.Bookmark.RemoveBookmark(_bookmark);
        }
    }
}
