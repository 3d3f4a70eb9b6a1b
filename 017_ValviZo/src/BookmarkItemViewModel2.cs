/*
 * Holds one bookmark row: its title, page text, 1-based page index and the Bookmark itself, and
 * its jump command moves the viewer window's view model to that page.
 */
using System.Windows.Input;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using static ValviZo.ViewerWindow;

/// <summary>
/// ブックマーク一覧の一項目 (タイトル、ページ表示、ジャンプ)
/// </summary>
internal sealed class BookmarkItemViewModel2 : ValviZo.ViewModelBase
{
    /// <summary>
    /// Set once by the constructor; the jump command needs it to reach the viewer.
    /// </summary>
    private ViewerWindowViewModel m_viewerWindowReference;

    private ICommand _JumpCommand;

    public BookmarkItemViewModel2(string title, string pageNum, int pageIndex, Bookmark bookmark, ViewerWindowViewModel viewerViewModel)
    {
        this.Title = title;
        this.PageNum = pageNum;
        this.PageIndex = pageIndex;
        this.Bookmark = bookmark;
        this.m_viewerWindowReference = viewerViewModel;
    }

    public string Title { get; private set; }

    public string PageNum { get; private set; }

    public int PageIndex { get; private set; }

    public Bookmark Bookmark { get; private set; }

    /// <summary>
    /// ジャンプ (PageIndex は 1 始まり)
    /// </summary>
    public ICommand JumpCommand
    {
        get
        {
            // The command is built on first read and then reused; PageIndex 5 jumps to 0-based
            // page 4, with false as PageJump's second argument.
            return _JumpCommand ?? (_JumpCommand = new RelayCommand3(() => m_viewerWindowReference.PageJump(this.PageIndex - 1, false)));
        }
    }
}
