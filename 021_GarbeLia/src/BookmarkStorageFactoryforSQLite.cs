/*
 * Connects the engine's bookmark storage to the viewer repository, keyed by a library id found
 * once for the path in the constructor. Load returns the book's bookmark rows plus one extra Type
 * 1 entry built from the reading record's last position and titled "lastIndex". Rows whose body is
 * "lastIndex" are skipped, so that entry appears only once. On the way back, SaveBookmark sends
 * Type 1 entries to UpdateLastIndex. It adds other bookmarks as new rows only when they lack a
 * positive id, then writes the new row id into the bookmark. Remove deletes only ordinary
 * bookmarks that have an id.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using System;
using System.Collections.Generic;
using GarbeLia.Two.ViewModel;

/// <summary>
/// しおり情報ストレージ構築ファクトリー
/// </summary>
sealed class BookmarkStorageFactory2 : IBookmarkStorageFactory
{
    /// <summary>
    /// 指定されたパスに対応するしおり情報ストレージを返す
    /// </summary>
    /// <param name="path">編集するパス</param>
    /// <returns>パスに対応したしおり情報ストレージ</returns>
    public GarbeLia.Core.Ebook.Engine.ReadingInfo.IBookmarkStorage Get(string path)
    {
        // Each call makes a new storage, which does its own library lookup.
        return new BookmarkStorage(path);
    }
}

/// <summary>
/// しおり情報ストレージ
/// </summary>
sealed class BookmarkStorage : IBookmarkStorage
{
    /// <summary>
    /// Only -1 makes Load and Save skip their work. The constructor overwrites it with the lookup
    /// result.
    /// </summary>
    private int _bookId = -1;

    /// <summary>
    /// しおり情報ストレージを構築する
    /// </summary>
    /// <param name="path">編集するパス</param>
    public BookmarkStorage(string path)
    {
        this._bookId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(path);
    }

    /// <summary>
    /// ストレージの内部データが更新した時に呼ばれる
    /// </summary>
    public event EventHandler StorageDataUpdated;

    /// <summary>
    /// 保存可能であるか
    /// </summary>
    public bool CanSave
    {
        get
        {
            // 必ず保存可能
            return true;
        }
    }

    /// <summary>
    /// しおり情報をストレージ上から読み込む
    /// </summary>
    /// <returns>ストレージから読み込んだしおり情報</returns>
    public List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark> Load<T>()
        where T : GarbeLia.Core.Ebook.Engine.ICharacterIndex, new()
    {
        List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark> bookmarks = new List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark>();

        // Without a book id, even the reading-position entry is left out.
        if (this._bookId == -1)
        {
            // BOOKIDなしの場合はバグであるとしてLogの発行はなしとした
            return bookmarks;
        }


        // Bookmarks arrive in the same wrapper type as annotations.
        Info.GarbeLia.Database.AnnotationWrapper[] annotationresults = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetBookmarkArray(this._bookId);
        if (annotationresults != null)
        {
            foreach (Info.GarbeLia.Database.AnnotationWrapper indexTemp_indexTemp_codeTemp_bookmarks in annotationresults)
            {
                // Rows whose body is "lastIndex" are skipped so they are not listed twice next to
                // the reading-position entry added below.
                if (!"lastIndex".Equals(indexTemp_indexTemp_codeTemp_bookmarks.body))
                {
                    T indexTemp_index = new T();
                    // A bookmark is a single position, so only the start index is read.
                    indexTemp_index.Deserialize(indexTemp_indexTemp_codeTemp_bookmarks.startIndex.ToString());
                    bookmarks.Add(new Bookmark()
                    {
                        BookmarkId = indexTemp_indexTemp_codeTemp_bookmarks.annotationId.ToString(),
                        Type = 0,
                        Title = indexTemp_indexTemp_codeTemp_bookmarks.body,
                        Index = indexTemp_index,
                    });
                }
            }
        }

        // Added after all bookmark rows, so the reading position is the last element whenever a
        // book id is present. Its id is the reading record's id, not an annotation row id.
        Info.GarbeLia.Database.ReadingWrapper lastReadingWrapper = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetReadingInfo(this._bookId);
        T indexTemp_lastIndex = new T();
        indexTemp_lastIndex.Deserialize(lastReadingWrapper.lastIndex.ToString());
        bookmarks.Add(new Bookmark()
        {
            BookmarkId = lastReadingWrapper.readingId.ToString(),
            Type = 1,
            Title = "lastIndex",
            Index = indexTemp_lastIndex,
        });
        // With a book id, the list always holds at least the reading-position entry.
        return bookmarks;
    }

    /// <summary>
    /// 引数で渡されたしおり情報をストレージに保存する
    /// </summary>
    /// <param name="bookmarks">保存するしおり情報</param>
    public void Save(List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark> bookmarks)
    {
        // With no book id nothing is written, and new bookmarks keep their ids unset.
        if (this._bookId == -1)
        {
            // BOOKIDなしの場合はバグであるとしてLogの発行はなしとした
            return;
        }

        // Bookmarks are saved in list order, and each one goes through the same routing as Add.
        foreach (GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark indexTemp_bookmarks in bookmarks)
        {
            this.SaveBookmark(indexTemp_bookmarks);
        }
    }
    public void SaveBookmark(Bookmark bookmark)
    {
        // A Type 1 entry is the reading position. It updates the reading record instead of adding
        // a row.
        if (1 == bookmark.Type)
        {
            this.SaveReadingPosition(bookmark);
            return;
        }

        // IDがあるならブックマークが確定している
        if (!string.IsNullOrEmpty(bookmark.BookmarkId))
        {
            int indexTemp_temp;
            // A positive numeric id means the row already exists, so nothing is written. A changed
            // title on a saved bookmark is not stored by this path.
            if (int.TryParse(bookmark.BookmarkId, out indexTemp_temp))
            {
                if (0 < indexTemp_temp)
                {
                    return;
                }
            }
            // Ids that are non-numeric, zero or negative are cleared, for example "0" or "abc".
            // The bookmark is then added as a new row.
            bookmark.BookmarkId = null;
        }

        // When this line is reached the id is always null or empty, so annotationId is 0. Start
        // and end both come from the one index.
        int indexWork_locatorId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().AddAnnotation(new Info.GarbeLia.Database.AnnotationWrapper()
        {
            bookId = this._bookId,
            annotationId = string.IsNullOrEmpty(bookmark.BookmarkId) ? 0 : int.Parse(bookmark.BookmarkId),
            startIndex = long.Parse(bookmark.Index.Serialize()),
            endIndex = long.Parse(bookmark.Index.Serialize()),
            body = bookmark.Title,
        });

        // 新規の場合はRowIdを取得して格納
        if (string.IsNullOrEmpty(bookmark.BookmarkId))
        {
            // The repository's row id, for example 12 as "12", becomes the bookmark id. A later
            // save then returns early at the positive-id check.
            bookmark.BookmarkId = indexWork_locatorId.ToString();
        }
    }

    /// <summary>
    /// しおり情報を追加する
    /// </summary>
    /// <param name="bookmark">追加するしおり情報</param>
    public void Add(GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark bookmark)
    {
        // Add shares SaveBookmark's routing, so adding a bookmark that already has a positive id
        // writes nothing.
        this.SaveBookmark(bookmark);
    }

    /// <summary>
    /// 読書位置をアップデートする
    /// </summary>
    /// <param name="bookmark">読書位置を表すしおり情報</param>
    public void SaveReadingPosition(GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark bookmark)
    {
        // Protects direct callers: only Type 1 entries may change the reading position.
        if (1 != bookmark.Type)
        {
            return;
        }
        // long.Parse requires Serialize to yield a whole number.
        GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().UpdateLastIndex(this._bookId, long.Parse(bookmark.Index.Serialize()));
    }

    /// <summary>
    /// しおり情報を削除する
    /// </summary>
    /// <param name="bookmark">削除するしおり情報</param>
    public void Remove(Bookmark bookmark)
    {
        // A bookmark without an id has no row, and a Type 1 entry's id belongs to the reading
        // record, so there is nothing to delete.
        if (1 == bookmark.Type || string.IsNullOrEmpty(bookmark.BookmarkId))
        {
            // A bookmark without an id has no row, and a Type 1 entry's id belongs to the reading
            // record, so there is nothing to delete.
            return;
        }
        // Throws if the id is not numeric text.
        GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().DeleteBookmark(int.Parse(bookmark.BookmarkId));
    }

}
