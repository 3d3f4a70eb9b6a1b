/*
 * Answers the engine's questions about the book at one path by looking the path up in the library
 * each time it is asked. GetTitle and InnerCanSetBookmark both treat an id of zero or less as "not
 * in the library". GetBookInfo returns null.
 */
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Two.ViewModel;

/// <summary>
/// 本情報ストレージ
/// </summary>
sealed class BookInfoStorage : IBookInfoStorage
{
    private string _path;
    /// <summary>
    /// Null means no cached answer. Only the constructor assigns it in this class, so
    /// CanSetBookmark always falls through to InnerCanSetBookmark.
    /// </summary>
    private bool? _enableSetBookmark;

    /// <summary>
    /// 本情報ストレージを構築する
    /// </summary>
    /// <param name="path">編集するパス</param>
    public BookInfoStorage(string path)
    {
        this._path = path;
        this._enableSetBookmark = null;
    }

    /// <summary>
    /// 本情報から、本の題名を抽出して返す
    /// </summary>
    /// <returns>本の題名</returns>
    public string GetTitle()
    {
        int indexWork_bookId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(this._path);
        // Zero and negative ids both mean the path is unknown. For example, -1 gives an empty
        // title.
        if (0 >= indexWork_bookId)
        {
            return string.Empty;
        }

        // If there is no author and publisher record, the result is an empty title rather than
        // null.
        Info.GarbeLia.Database.BookAuthorAndPublisherWrapper indexWork_bookAuthorAndPublisherWrapper = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetBookAuthorAndPublisher(indexWork_bookId);
        if (indexWork_bookAuthorAndPublisherWrapper == null)
        {
            return string.Empty;
        }
        return indexWork_bookAuthorAndPublisherWrapper.title;
    }

    /// <summary>
    /// 本情報を返す
    /// </summary>
    /// <returns>本情報</returns>
    public GarbeLia.Core.Ebook.Book.BookDetail GetBookInfo()
    {
        return null;
    }

    /// <summary>
    /// ブックマーク設定可能かを返す
    /// </summary>
    /// <returns>ブックマーク設定が可能であるならtrue、不可能ならfalse</returns>
    public bool CanSetBookmark()
    {
        if (null != this._enableSetBookmark)
        {
            return this._enableSetBookmark.Value;
        }
        return this.InnerCanSetBookmark();
    }

    private bool InnerCanSetBookmark()
    {
        // The answer is true exactly when the path has a positive library id.
        int indexWork_bookId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(this._path);
        if (0 >= indexWork_bookId)
        {
            return false;
        }

        return true;
    }

}
