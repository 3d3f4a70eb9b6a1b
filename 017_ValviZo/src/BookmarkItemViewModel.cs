/*
 * Wraps one Bookmark for display in the viewer's annotation list and turns list actions into calls
 * on the viewer window or the viewer SDK. The constructor copies the page label, derives an opaque
 * color from the bookmark's integer color and keeps the viewer window view model. Text and Comment
 * read the bookmark live rather than from copies. Each command is created on first access and
 * reused after that. Jumping and comment editing go through the viewer window, while removal calls
 * ViewerSdk directly.
 */
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using static ValviZo.ViewerWindow;
using GarbeLia.Properties;
using System.Windows.Input;
using ViewerSDK;

/// <summary>
/// 注釈レイヤー、ブックマークの情報を格納・操作するモデル
/// </summary>
internal sealed class BookmarkItemViewModel : ValviZo.ViewModelBase
{
    /// <summary>
    /// ブックマーク情報
    /// </summary>
    private Bookmark m_bookmarkInfo;

    /// <summary>
    /// ビューワーウィンドウの参照
    /// </summary>
    private ViewerWindowViewModel m_viewerWindowReference;

    /// <summary>
    /// Page label shown in the list. PageNum returns NoPageNum in its place when it is null or
    /// empty.
    /// </summary>
    private string m_pageNum;

    /// <summary>
    /// Copied from the bookmark at construction. MarkJump subtracts one from it before jumping.
    /// </summary>
    private int m_pageIndex;

    private Color m_markColor;

    private ICommand _JumpCommand;

    private ICommand _JumpToCloseCommand;

    private ICommand _UpdateCommentCommand;

    private ICommand _RemoveAnnotationCommand;

    public BookmarkItemViewModel(string pageNum, Bookmark bookmark, ViewerWindowViewModel viewerViewModel)
    {
        this.PageNum = pageNum;
        this.m_bookmarkInfo = bookmark;
        // The bookmark is dereferenced here, so it must not be null.
        this.MarkColor = COLORINT2COLOR(bookmark.Color);
        this.PageIndex = bookmark.PageIndex;
        this.m_viewerWindowReference = viewerViewModel;
    }

    static private string NoTitle = Resources.NoTitle; //タイトル不明

    /// <summary>
    /// ページが取得できなかった場合のメッセージ
    /// </summary>
    static private string NoPageNum = Resources.NoPageNum; //ページ数不明

    /// <summary>
    /// 色の数値をColorに変換する
    /// </summary>
    private Color COLORINT2COLOR(int markType)
    {
        // Alpha is forced to fully opaque, and only the low 24 bits of the input are used.
        int alfa  = 0xFF;
        // For example, 0x00FF8000 gives red 0xFF, green 0x80 and blue 0x00, with alpha 0xFF.
        byte red   = (byte)((markType >> 16) & 0xFF);
        byte green = (byte)((markType >>  8) & 0xFF);
        byte blue  = (byte) (markType        & 0xFF);

       return (new SolidColorBrush(Color.FromArgb((byte)alfa, red, green, blue))).Color;
    }


    /// <summary>
    /// ブックマーク文字列取得
    /// </summary>
    public string Text
    {
        get
        {
            return m_bookmarkInfo.Title; ;
        }
    }

    /// <summary>
    /// ページ番号
    /// </summary>
    public string PageNum
    {
        get
        {
            // An unset or empty label falls back to the shared NoPageNum resource text.
            return !string.IsNullOrEmpty(m_pageNum) ? m_pageNum : NoPageNum;
        }
        private set
        {
            m_pageNum = value;
            RaisePropertyChanged(() => this.m_pageNum);
        }
    }

    /// <summary>
    /// ブックマークに保存されている文字数のインデックス
    /// </summary>
    public int PageIndex
    {
        get
        {
            return m_pageIndex;
        }
        set
        {
            m_pageIndex = value;
        }
    }

    public Color MarkColor
    {
        get
        {
            return m_markColor;
        }
        private set
        {
            m_markColor = value;
            RaisePropertyChanged(() => this.m_markColor);
        }
    }

    public string Comment
    {
        get
        {
            return m_bookmarkInfo.Comment;
        }
    }

    /// <summary>
    /// 注釈レイヤーを閉じる
    /// </summary>
    private void MarkListJumpToClose()
    {
        // Without a viewer window reference there is nothing to close, so the call is ignored.
        if (null == m_viewerWindowReference)
        {
            return;
        }

        // ページジャンプ後
        // ビューワーウィンドウの注釈レイヤーを閉じる
        m_viewerWindowReference.AnnotationListJumpToClose();
    }

    /// <summary>
    /// ジャンプ
    /// </summary>
    public ICommand JumpCommand
    {
        get
        {
            // Created on first access and cached in the backing field, so bindings get the same
            // instance every time.
            return _JumpCommand ?? (_JumpCommand = new RelayCommand3(() => this.JumpProc()));
        }
    }

    /// <summary>
    /// ジャンプして注釈レイヤーを閉じる
    /// </summary>
    public ICommand JumpToCloseCommand
    {
        get
        {
            // This command only closes the list through MarkListJumpToClose; it does not call
            // MarkJump itself.
            return _JumpToCloseCommand ?? (_JumpToCloseCommand = new RelayCommand3(() => this.JumpToCloseProc()));
        }
    }

    /// <summary>
    /// コメント編集
    /// </summary>
    public ICommand UpdateCommentCommand
    {
        get
        {
            return _UpdateCommentCommand ?? (_UpdateCommentCommand = new RelayCommand3(() => this.UpdateCommentProc()));
        }
    }

    /// <summary>
    /// マーカー、アノテーションの削除
    /// </summary>
    public ICommand RemoveAnnotationCommand
    {
        get
        {
            return _RemoveAnnotationCommand ?? (_RemoveAnnotationCommand = new RelayCommand3(() => this.RemoveAnnotationProc()));
        }
    }

    /// <summary>
    /// 移動
    /// </summary>
    private void MarkJump()
    {
        //文字数を元にページを移動する
        m_viewerWindowReference.PageJump(this.PageIndex - 1, false);
    }

    private void JumpProc()
    {
        // MarkJump has no null check, so it depends on the constructor having been given a viewer
        // window. For example, PageIndex 5 is passed on as 4.
        MarkJump();
    }

    private void JumpToCloseProc()
    {
        MarkListJumpToClose();
    }

    /// <summary>
    /// Passes the bookmark object itself to the viewer window for editing. Comment reads from that
    /// same object.
    /// </summary>
    private void UpdateCommentProc()
    {
        // ビューワーウィンドウのコメント編集
        m_viewerWindowReference.UpdateComment(m_bookmarkInfo);
    }

    /// <summary>
    /// マーカー、アノテーションの削除
    /// </summary>
    private void RemoveAnnotationProc()
    {
        // アノテーション削除
        ViewerSdk.RemoveAnnotation(m_bookmarkInfo);
    }
}
