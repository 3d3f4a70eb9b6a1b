/*
 * Gives the viewer access to the local book database and to the remote book and sync services.
 * Reads wrap a call on m_db between OpenBefore and OpenAfter, while updates and deletes go through
 * Invoke, which returns the wrapped call's result. The service wrappers are static and created on
 * first use, so all instances share them. CheckNextTitle combines both sides: it reads next- or
 * previous-volume data from the database and, when that data is not already resolved, searches the
 * store for the volume and checks whether the user owns it.
 */
using System;
using System.Collections.Generic;
using Info.GarbeLia.Database;
using System.Windows;

/// <summary>
/// ビューワに対応するリポジトリ
/// </summary>
public sealed class ViewerRepository : DatabaseGuardBase, IUiDispatcher, GarbeLia.Two.Business.IViewerRepository
{
    /// <summary>
    /// Created by the constructor and used by every database method in this class.
    /// </summary>
    private ViewerDatabaseWrapper m_db = null;
    /// <summary>
    /// Shared by all instances. CheckNextTitle, GetStoreItemDetailUrl, GetBibliography,
    /// UpdateBookInfo and GetBookRating each create it if it does not exist yet.
    /// </summary>
    private static BookServiceWrapper m_bookServiceWrapper = null;
    /// <summary>
    /// Used only by CheckNextTitle, to confirm ownership of a next volume flagged as bought.
    /// </summary>
    private static SyncServiceWrapper m_syncServiceWrapper = null;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="virtualDBPath">仮想DBパス</param>
    public ViewerRepository(string virtualDBPath)
    {
        // Opening the database wrapper is bracketed the same way as the reads below.
        OpenBefore();

        if (null == m_db)
        {
            m_db = new ViewerDatabaseWrapper(virtualDBPath);
        }

        OpenAfter();
    }

    /// <summary>
    /// 書籍IDからアノテーション取得
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>アノテーション配列</returns>
    public AnnotationWrapper[] GetAnnotationArray(int bookId)
    {
        OpenBefore();
        AnnotationWrapper[] retArray = m_db.getAnnotationArray(bookId);
        OpenAfter();
        return retArray;
    }

    /// <summary>
    /// 書籍IDからブックマーク取得
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>ブックマーク配列</returns>
    public AnnotationWrapper[] GetBookmarkArray(int bookId)
    {
        // BookmarkStorage.Load filters this result for bookmark-type rows and copes with null.
        OpenBefore();
        AnnotationWrapper[] retArray = m_db.getBookmarkArray(bookId);
        OpenAfter();
        return retArray;
    }

    /// <summary>
    /// 書籍IDから出力先パス取得
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>格納先フォルダ(暗号化）、格納先フォルダ(復元）配列</returns>
    public string[] GetFilePath(int bookId)
    {
        OpenBefore();
        string[] pathArray = m_db.getFilePath(bookId);
        OpenAfter();
        return pathArray;
    }
    
    /// <summary>
    /// 書籍IDからリーディング情報取得
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>リーディング情報</returns>
    public ReadingWrapper GetReadingInfo(int bookId)
    {
        OpenBefore();
        // BookmarkStorage.Load treats a null result as no reading position.
        ReadingWrapper rw = m_db.getReadingInfo(bookId);
        OpenAfter();
        return rw;
    }

    /// <summary>
    /// 左メニュー表示用データ取得
    /// </summary>
    /// <returns>左メニュー表示用データ</returns>
    public LeftMenuThumbnailWrapper[] GetLeftMenuThumbnails()
    {
        OpenBefore();
        LeftMenuThumbnailWrapper[] leftMenuThumbnailArray = m_db.getLeftMenuThumbnailArray();
        OpenAfter();
        // A null result becomes an empty array, so callers can iterate without checking.
        return leftMenuThumbnailArray ?? new LeftMenuThumbnailWrapper[0];
    }

    /// <summary>
    /// アノテーションIDからアノテーション情報を返す
    /// </summary>
    /// <param name="annotationId">アノテーションID</param>
    /// <returns>書籍ID、位置情報、配置制限を含んだオブジェクト</returns>
    public AnnotationWrapper GetAnnotation(int annotationId)
    {
        OpenBefore();
        AnnotationWrapper aw = m_db.getAnnotation(annotationId);
        OpenAfter();
        return aw;
    }

    /// <summary>
    /// マーカー、アノテーションの削除
    /// </summary>
    /// <param name="annotationId">アノテーションID</param>
    /// <returns>実行結果</returns>
    public bool DeleteAnnotation(int annotationId)
    {
        // Invoke runs the lambda and passes back its result.
        return Invoke((() => m_db.deleteAnnotation(annotationId)));
    }

    /// <summary>
    /// ブックマークの削除
    /// </summary>
    /// <param name="bookmarkId">ブックマークID</param>
    /// <returns>実行結果</returns>
    public bool DeleteBookmark(int bookmarkId)
    {
        return Invoke((() => m_db.deleteBookmark(bookmarkId)));
    }

    /// <summary>
    /// アノテーション追加
    /// </summary>
    /// <param name="aw">アノテーション情報</param>
    /// <returns>アノテーションID</returns>
    public int AddAnnotation(AnnotationWrapper aw)
    {
        return Invoke((() => m_db.addAnnotation(aw)));
    }

    /// <summary>
    /// アノテーション更新
    /// </summary>
    /// <param name="annotationId">アノテーションID</param>
    /// <param name="annotationBody">アノテーション編集後の文字列</param>
    /// <param name="endIndex">終了位置</param>
    /// <param name="updateDate">更新日時</param>
    /// <returns>実行結果</returns>
    public bool UpdateAnnotation(int annotationId, string annotationBody, int endIndex, string updateDate)
    {
        return Invoke((() => m_db.updateAnnotation(annotationId, annotationBody, endIndex, updateDate)));
    }

    /// <summary>
    /// ブックマーク情報を更新
    /// </summary>
    /// <param name="aw">ブックマーク情報</param>
    /// <returns>実行結果</returns>
    public int InsertAnnotationRecord(AnnotationWrapper aw)
    {
        // Calls updateBookmark rather than an insert. BookmarkStorage stores the returned int as
        // the new bookmark id.
        return Invoke((() => m_db.updateBookmark(aw)));
    }

    /// <summary>
    /// リーディング情報更新
    /// </summary>
    /// <param name="rw">リーディング情報</param>
    /// <returns>実行結果</returns>
    public bool SaveReadingProgress(ReadingWrapper rw)
    {
        return Invoke((() => m_db.updateReadingInfo(rw)));
    }

    /// <summary>
    /// 作品の最終更新時刻を更新
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <param name="dblUpdateTime">更新時刻(UnixTime)</param>
    /// <returns>実行結果</returns>
    public bool SetZoomLevel(int bookId, double dblUpdateTime)
    {
        // Maps to updateBookUpdateInfo with a double time value.
        return Invoke((() => m_db.updateBookUpdateInfo(bookId, dblUpdateTime)));
    }

    /// <summary>
    /// 作品の最終更新時刻を更新(略称あり)
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <param name="lngUpdateTime">更新時刻(UnixTime)</param>
    /// <returns>実行結果</returns>
    public bool SetMediaPosition(int bookId, long lngUpdateTime)
    {
        // Does the same kind of update as SetZoomLevel, but through updateBookUpdateInfoColrs with
        // a long value.
        return Invoke((() => m_db.updateBookUpdateInfoColrs(bookId, lngUpdateTime)));
    }

    /// <summary>
    /// 作品の最終可視化情報の更新
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <param name="lngUpdateTime">更新時刻(UnixTime)</param>
    /// <returns>実行結果</returns>
    public bool SetMediaDuration(int bookId, long lngUpdateTime)
    {
        // BookmarkStorage passes a character index here for the reading position, and it is stored
        // with updateBookLastDispInfo.
        return Invoke((() => m_db.updateBookLastDispInfo(bookId, lngUpdateTime)));
    }

    /// <summary>
    /// ビューワー最終ターニング情報を更新
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>実行結果</returns>
    public bool SetTurningType(int bookId, CLI_VIEWER_TURNING_TYPE turning)
    {
        return Invoke((() => m_db.updateLastTurning(bookId, turning)));
    }

    /// <summary>
    /// リビジョン更新
    /// </summary>
    /// <param name="strUpdateRevisions">本体,付加,挿絵のリビジョン</param>
    /// <param name="bookId">書籍ID</param>
    /// <returns>実行結果</returns>
    public bool SetLastOpenedPage(string strUpdateRevisions, int bookId)
    {
        // The revisions string comes first and the book id second, matching the order of
        // updateRevision.
        return Invoke((() => m_db.updateRevision(strUpdateRevisions, bookId)));
    }

    public BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(int bookId)
    {
        OpenBefore();
        var authorPublisher = m_db.getBookAuthorAndPublisher(bookId);
        OpenAfter();
        return authorPublisher;
    }

    /// <summary>
    /// 書籍IDから次巻情報を取得する
    /// </summary>
    private CheckNextTitleDataWrapper GetNextTitleInfoById(int bookId)
    {
        OpenBefore();
        var data = m_db.isExistsNextTitle(bookId);
        OpenAfter();
        return data;
    }

    /// <summary>
    /// マイナス方向作品要素取得
    /// </summary>
    private CheckNextTitleDataWrapper GetBeforeTitleInfoById(int bookId)
    {
        OpenBefore();
        var data = m_db.isExistsBeforeTitle(bookId);
        OpenAfter();
        return data;
    }

    /// <summary>
    /// ビューワー中のjsonファイルが正規か判断
    /// </summary>
    public bool CloseBook(int bookId)
    {
        // Calls the database directly, without the OpenBefore and OpenAfter pair that the other
        // reads use.
        return m_db.checkJsonFile(bookId);
    }

    /// <summary>
    /// 指定した書籍IDを含む作品に収録されている次の巻のチェックを行う。
    /// </summary>
    /// <param name="titleId">書籍ＩＤ</param>
    /// <param name="fIsNext">プラス方向（次）はtrue,マイナス方向はfalse</param>
    /// <returns>次巻情報格納結果</returns>
    public CheckNextTitleDataWrapper CheckNextTitle(int titleId, bool fIsNext, bool fRetFromConstur)
    {
        // fIsNext picks the direction: true reads the next volume, false the previous one.
        CheckNextTitleDataWrapper nextData = fIsNext ? GetNextTitleInfoById(titleId) : GetBeforeTitleInfoById(titleId);
        if (null == nextData)
        {
            // No data means there is nothing to check, so null goes back to the caller.
            return nextData;
        }
        // A volume that points at itself is reported as ERROR, for example titleId 12 with
        // bookIdNext 12.
        if (titleId == nextData.bookIdNext)
        {
            nextData.status = CLI_CHECK_NEXT_TITLE.ERROR;
            return nextData;
        }
        // EXIST, NOT_DOWNLOAD and OK are already resolved from local data, so they return without
        // any service call.
        switch (nextData.status)
        {
            case CLI_CHECK_NEXT_TITLE.EXIST:
            case CLI_CHECK_NEXT_TITLE.NOT_DOWNLOAD:
            case CLI_CHECK_NEXT_TITLE.OK:
                return nextData;
        }
        // When fRetFromConstur is set, the unresolved status is returned as read and the store
        // search is skipped.
        if (fRetFromConstur)
        {
            return nextData;
        }
        var nextTitleWorkId = nextData.titleIdNext;
        var nextTitleNo = nextData.titleNoNext;
        // Without a positive volume number and a work id there is nothing to search for, so the
        // volume counts as not existing.
        if (0 >= nextTitleNo || string.IsNullOrWhiteSpace(nextTitleWorkId))
        {
            nextData.status = CLI_CHECK_NEXT_TITLE.NOT_EXIST;
            return nextData;
        }
        if (null == m_bookServiceWrapper)
        {
            m_bookServiceWrapper = new BookServiceWrapper();
        }
        // Searches the store by the next work id; the matching volume is then picked out of the
        // returned programs.
        PageProgramWrapper programs = m_bookServiceWrapper.searchBooks(string.Empty, true, nextData.titleIdNext, StringResource.USER_STORE_ID, 0, string.Empty);
        if (null == programs || null == programs.programArray)
        {
            var text = string.Empty;
            // The service's last error is formatted and passed on. If that call returns, the
            // status becomes ERROR.
            LoginGateway.FormatErrorAndThrow(m_bookServiceWrapper.getLastError(ref text), text, null, true);
            nextData.status = CLI_CHECK_NEXT_TITLE.ERROR;
            return nextData;
        }
        var length = programs.programArray.Length;
        ProgramWrapper nextProgram = null;
        // Takes the first program whose titleNo matches. For example, titleNoNext 3 among volumes
        // 1, 2 and 3 picks the third.
        for (int index = 0; index < length; ++index)
        {
            var program = programs.programArray[index];
            if (nextTitleNo == program.titleNo)
            {
                nextProgram = program;
                break;
            }
        }
        if (null == nextProgram)
        {
            // The work was found, but no program has that volume number.
            nextData.status = CLI_CHECK_NEXT_TITLE.NOT_EXIST;
            return nextData;
        }
        nextData.titleNext = nextProgram.title;
        nextData.nextTitleThumbnailUrl = nextProgram.thumbnailUrl;
        // Only the program's first item supplies the item id and the bought flag, so itemArray
        // must have at least one entry.
        nextData.itemId = nextProgram.itemArray[0].itemId;
        nextData.programId = nextProgram.programId;
        var isBoughtUser = nextProgram.itemArray[0].boughtFlag;
        if (isBoughtUser)
        {
            if (null == m_syncServiceWrapper)
            {
                m_syncServiceWrapper = new SyncServiceWrapper();
            }
            // A bought flag is confirmed by fetching the owned bibliography, and a null result
            // downgrades it to not bought.
            var programWrapper = m_syncServiceWrapper.getBibliography(nextData.itemId, string.Empty, CLI_SYNC_CONTENT_TYPE.OWN_COVER);
            if (null == programWrapper)
            {
                isBoughtUser = false;
            }
        }
        // The final status is OK for a confirmed purchase and HAVE_NO_BUY otherwise.
        nextData.status = isBoughtUser ? CLI_CHECK_NEXT_TITLE.OK : CLI_CHECK_NEXT_TITLE.HAVE_NO_BUY;
        return nextData;
    }

    public string GetStoreItemDetailUrl(string itemID)
    {
        if (null == m_bookServiceWrapper)
        {
            m_bookServiceWrapper = new BookServiceWrapper();
        }
        // Returns the service's detail URL for the item id. BookRatingViewModel calls this from a
        // thread-pool task.
        return m_bookServiceWrapper.getStoreItemDetailUrl(itemID);
    }

    /// <summary>
    /// 指定した作品IDから書誌情報を取得
    /// </summary>
    public List<ProgramWrapper> GetBibliography(string workId)
    {
        if (null == m_bookServiceWrapper)
        {
            m_bookServiceWrapper = new BookServiceWrapper();
        }
        // Runs the same search as CheckNextTitle but returns every program.
        PageProgramWrapper programs = m_bookServiceWrapper.searchBooks(string.Empty, true, workId, StringResource.USER_STORE_ID, 0, string.Empty);
        if (null == programs || null == programs.programArray)
        {
            var text = string.Empty;
            LoginGateway.FormatErrorAndThrow(m_bookServiceWrapper.getLastError(ref text), text, null, true);
            // Reached only if the error call returns, in which case callers get null rather than
            // an empty list.
            return null;
        }
        List<ProgramWrapper> list = new List<ProgramWrapper>();
        list.AddRange(programs.programArray);
        return list;
    }

    /// <summary>
    /// 書籍に対する評価の登録
    /// </summary>
    /// <param name="workId">作品ID</param>
    /// <param name="reviewUrl">レビュー投稿ページへのURL</param>
    /// <param name="rate">評価値</param>
    public bool UpdateBookInfo(string workId, string reviewUrl, int rate)
    {
        if (null == m_bookServiceWrapper)
        {
            m_bookServiceWrapper = new BookServiceWrapper();
        }
        // The rate arrives already doubled from BookRatingViewModel.
        return m_bookServiceWrapper.registerBookRating(workId, reviewUrl, rate);
    }

    /// <summary>
    /// ユーザーが作品に対して行った評価
    /// </summary>
    /// <param name="workId">作品ID</param>
    public Int32 GetBookRating(string workId)
    {
        if (null == m_bookServiceWrapper)
        {
            m_bookServiceWrapper = new BookServiceWrapper();
        }
        // Halved to the star scale like LoadRating in BookRatingViewModel, so integer division
        // turns 7 into 3.
        return m_bookServiceWrapper.getBookRating(workId) / 2;
    }
}
