/*
 * Connects the reader engine's bookmark storage interface to the viewer database for one book,
 * identified by the URL given to the constructor. Load merges bookmark-type annotation rows with
 * the book's reading position, which appears as a LastPage entry. Add, UpdateReadingPosition and
 * Remove write each change straight through the repository, which is why Save does nothing.
 * LastPage bookmarks are never stored as annotation rows: they are written with SetMediaDuration
 * and skipped by Remove.
 */
using System;
using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Two.ViewModel;

/// <summary>
/// ブックマーク情報
/// </summary>
internal sealed class BookmarkStorage : IBookmarkStorage
{
    public event EventHandler StorageDataUpdated;

    /// <summary>
    /// Load treats -1 as no book and returns an empty list.
    /// </summary>
    int m_nBookId = -1;

    public BookmarkStorage(string url)
    {
        // Resolved once here, and every later call uses this id.
        m_nBookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(url);
    }

    public bool CanSave
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// アノテーション、ブックマークの読込
    /// </summary>
    /// <returns>ブックマーク情報のリスト</returns>
    public List<Bookmark> Load()
    {
        List<Bookmark> bookmarks = new List<Bookmark>();

        if (m_nBookId == -1)
        {
            return bookmarks;
        }
        //アノテーションの設定
        var boundAnnotationArray = ViewModelLocator.GetViewerRepository().GetBookmarkArray(m_nBookId);
        if (null != boundAnnotationArray)
        {
            foreach (var annotation in boundAnnotationArray)
            {
                // Only rows of the BOOKMARK mark type are kept, and a row whose body equals the
                // default title is left out. That title is reserved for the reading-position entry
                // added below.
                if (!StringResource.BOOKMARK_DEFAULT_TITLE.Equals(annotation.body) && annotation.markType == Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.BOOKMARK)
                {
                    bookmarks.Add(new Bookmark
                    {
                        BookmarkId = annotation.annotationId,
                        Type = (short)annotation.markType,
                        Title = annotation.body,
                        CharacterIndex = annotation.startIndex,
                    });
                }
            }
        }

        //リーディングポジションの設定
        var readingPosition = ViewModelLocator.GetViewerRepository().GetReadingInfo(m_nBookId);
        if (null != readingPosition)
        {
            // The reading position is appended last, using the reading record's id and its last
            // index as the character position.
            bookmarks.Add(new Bookmark
            {
                BookmarkId = readingPosition.readingId,
                Type = (short)Bookmark.BookmarkType.LastPage,
                Title = StringResource.BOOKMARK_DEFAULT_TITLE,
                CharacterIndex = readingPosition.lastIndex,
            });
        }

        return bookmarks;
    }

    /// <summary>コメント、ブックマーク名の保存
    /// </summary>
    public void Save()
    {
        // 処理無し
        // Editに対して常時保存を行っているため、ストレージへの保存のタイミングでは何もしない
        return;
    }

    private int AddOrUpdate(Bookmark bookmark)
    {
        // Reading positions go to UpdateReadingPosition and report -1, because they have no
        // annotation id.
        if (Bookmark.BookmarkType.LastPage == (Bookmark.BookmarkType)bookmark.Type)
        {
            this.UpdateReadingPosition(bookmark);
            return -1;
        }

        Info.GarbeLia.Database.AnnotationWrapper annotationWrapper = new Info.GarbeLia.Database.AnnotationWrapper();
        annotationWrapper.bookId = m_nBookId;
        annotationWrapper.annotationId = bookmark.BookmarkId;
        annotationWrapper.startIndex = bookmark.CharacterIndex;
        // A bookmark marks a single point, so its start and end index are the same.
        annotationWrapper.endIndex = bookmark.CharacterIndex;
        annotationWrapper.body = bookmark.Title;
        // The int returned by the repository becomes the bookmark's id.
        int newBookmarkId = ViewModelLocator.GetViewerRepository().InsertAnnotationRecord(annotationWrapper);
        bookmark.BookmarkId = newBookmarkId;

        return bookmark.BookmarkId;

    }

    /// <summary>
    /// 読書位置を更新
    /// </summary>
    /// <param name="bookmark">ブックマーク情報</param>
    public void UpdateReadingPosition(Bookmark bookmark)
    {
        // Other types are ignored, so only LastPage entries move the stored reading position.
        if (Bookmark.BookmarkType.LastPage != (Bookmark.BookmarkType)bookmark.Type)
        {
            return;
        }
        // Stores the character index through SetMediaDuration, which writes it with
        // updateBookLastDispInfo.
        ViewModelLocator.GetViewerRepository().SetMediaDuration(m_nBookId, bookmark.CharacterIndex);
    }

    /// <summary>
    /// ブックマークを追加
    /// </summary>
    /// <param name="bookmark">ブックマーク情報</param>
    public void Add(ref Bookmark bookmark)
    {
        int lastPage = this.AddOrUpdate(bookmark);

        // Written back through ref so the caller sees the new id. For a LastPage bookmark the id
        // becomes -1.
        bookmark.BookmarkId = lastPage;
    }

    /// <summary>
    /// ブックマーク削除
    /// </summary>
    /// <param name="bookmark">ブックマーク情報</param>
    public void Remove(Bookmark bookmark)
    {
        // The reading position has no bookmark row; its id is the reading record's.
        if (Bookmark.BookmarkType.LastPage == (Bookmark.BookmarkType)bookmark.Type)
        {
            return;
        }
        // Deletes the row by the id that came from Load or Add.
        ViewModelLocator.GetViewerRepository().DeleteBookmark(bookmark.BookmarkId);
    }
}
