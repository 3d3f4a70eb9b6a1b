/*
 * Gives the viewer access to its local database and to the online book and sync services. Reads
 * against the local database wrapper are bracketed by AppInitializerBase.ExitCurrentThread and
 * EnterCurrentThread, while writes pass a lambda to Invoke and return its result. The local
 * wrapper belongs to each instance and is built in the constructor from a database path. The book
 * and sync service wrappers are static, created on first use and shared by all instances.
 * CheckNextTitle combines both: it asks the local database for the neighbouring title and, unless
 * its state is already settled, resolves it against the store search and, for bought items, the
 * bibliography service.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using GarbeLia.Two.Business;

#region copy from GarbeLia.Two.Business.ViewerRepository

public sealed class ViewerRepository : AppInitializerBase, IActionRunner, IViewerRepository
{
    #region スレッド

    /// <summary>
    /// Set in the constructor and used by every local read and write; each repository holds its own
    /// wrapper for its path.
    /// </summary>
    private Info.GarbeLia.Database.ViewerDatabaseWrapper viewerDatabaseWrapper_ = null;

    /// <summary>
    /// Shared by every instance and created by the first method that needs it.
    /// </summary>
    private static Info.GarbeLia.Database.BookServiceWrapper bookServiceWrapper_ = null;
    private static Info.GarbeLia.Database.SyncServiceWrapper syncServiceWrapper_ = null;

    public ViewerRepository(string dbPath)
    {
        // The wrapper is built inside the same Exit and Enter bracket used by the read methods.
        AppInitializerBase.ExitCurrentThread();

        if (null == viewerDatabaseWrapper_)
        {
            viewerDatabaseWrapper_ = new Info.GarbeLia.Database.ViewerDatabaseWrapper(dbPath);
        }

        AppInitializerBase.EnterCurrentThread();
    }

    /// <summary>
    /// アノテーション情報を取得する。
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>Annotation配列</returns>
    public Info.GarbeLia.Database.AnnotationWrapper[] GetAnnotationArray(int bookId)
    {
        // Exit comes before the database call and Enter after it; the result is kept in a local so
        // Enter runs before returning.
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.AnnotationWrapper[] retVal = viewerDatabaseWrapper_.getAnnotationArray(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;

    }
    /// <summary>
    /// しおりのアノテーション情報を取得する。
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>Annotation配列</returns>
    public Info.GarbeLia.Database.AnnotationWrapper[] GetBookmarkArray(int bookId)
    {
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.AnnotationWrapper[] retVal = viewerDatabaseWrapper_.getBookmarkArray(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }
    /// <summary>
    /// ファイルパス情報を取得する。
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>ファイルパスの配列</returns>
    public string[] GetFilePath(int bookId)
    {
        AppInitializerBase.ExitCurrentThread();

        string[] retVal = viewerDatabaseWrapper_.getFilePath(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }
    /// <summary>
    /// 指定蔵書IDの読書状況情報を取得する。
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>読書状況</returns>
    public Info.GarbeLia.Database.ReadingWrapper GetReadingInfo(int bookId)
    {
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.ReadingWrapper retVal = viewerDatabaseWrapper_.getReadingInfo(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }

    /// <summary>
    /// 左メニュー画像情報を取得する。
    /// </summary>
    /// <returns>サムネイル画像データの配列</returns>
    public Info.GarbeLia.Database.LeftMenuThumbnailWrapper[] GetLeftMenuThumbnails()
    {
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.LeftMenuThumbnailWrapper[] retVal = viewerDatabaseWrapper_.getLeftMenuThumbnailArray();

        AppInitializerBase.EnterCurrentThread();

        // A null result becomes an empty array, so callers can iterate without a null check.
        return retVal ?? new Info.GarbeLia.Database.LeftMenuThumbnailWrapper[0];
    }

    /// <summary>
    /// 指定のidを持つアノテーション情報を取得する。
    /// </summary>
    /// <param name="annotationId">アノテーションID</param>
    /// <returns>アノテーション情報</returns>
    public Info.GarbeLia.Database.AnnotationWrapper GetAnnotation(int annotationId)
    {
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.AnnotationWrapper retVal = viewerDatabaseWrapper_.getAnnotation(annotationId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }

    /// <summary>
    /// 指定のidを持つアノテーション情報を削除する。
    /// </summary>
    /// <param name="annotationId">アノテーションID</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool DeleteAnnotation(int annotationId)
    {
        // Write operations go through Invoke instead of the explicit Exit/Enter pair. The
        // lambda's result is passed straight back to the caller.
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.deleteAnnotation(annotationId);
            });
    }
    /// <summary>
    /// 指定のidを持つしおり情報を削除する。
    /// </summary>
    /// <param name="bookmarkId">しおりID</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool DeleteBookmark(int bookmarkId)
    {
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.deleteBookmark(bookmarkId);
            });
    }

    /// <summary>
    /// アノテーション情報を追加する。
    /// </summary>
    /// <param name="object_">アノテーション情報</param>
    /// <returns>アノテーションID</returns>
    public int AddAnnotation(Info.GarbeLia.Database.AnnotationWrapper object_)
    {
        return this.Invoke(() =>
            {
                // Returns the int produced by addAnnotation.
                return viewerDatabaseWrapper_.addAnnotation(object_);
            });
    }

    /// <summary>
    /// 蔵書のアノテーション情報を更新する。
    /// </summary>
    /// <param name="bookId">蔵書id</param>
    /// <param name="serializeData">シリアライズデータ</param>
    /// <param name="metadataId">メタデータid</param>
    /// <param name="programMetadataUrl">メタデータurl</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool SaveLocation(int bookId, string serializeData, int metadataId, string programMetadataUrl)
    {
        return this.Invoke(() =>
            {
                // All four arguments go to updateBookLocalDataTwo unchanged.
                return viewerDatabaseWrapper_.updateBookLocalDataTwo(
                    bookId,
                    serializeData,
                    metadataId,
                    programMetadataUrl);
            });
    }
    /// <summary>
    /// アノテーション情報を更新する。
    /// </summary>
    /// <param name="object_">アノテーション情報</param>
    /// <returns>アノテーションID</returns>
    public int SaveAnnotation(Info.GarbeLia.Database.AnnotationWrapper object_)
    {
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.updateAnnotation(object_);
            });
    }
    /// <summary>
    /// 蔵書の読書状況情報を更新する。
    /// </summary>
    /// <param name="object_">読書状況</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool SaveReadingState(Info.GarbeLia.Database.ReadingWrapper object_)
    {
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.updateReadingInfo(object_);
            });
    }

    /// <summary>
    ///　読書進捗を更新する。
    /// </summary>
    /// <param name="bookId">蔵書id</param>
    /// <param name="lastTurning">最終めくり箇所</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool SetZoomLevel(int bookId, double lastTurning)
    {
        return this.Invoke(() =>
            {
                // The double argument selects the updateLastTurning overload taking a double;
                // SetTurningType passes the turning-type enum to another overload.
                return viewerDatabaseWrapper_.updateLastTurning(bookId, lastTurning);
            });
    }

    /// <summary>
    /// 本棚情報（ネイティブのみ）を更新する。
    /// </summary>
    /// <param name="bookId">蔵書id</param>
    /// <param name="instert">挿入時間なしの際に指定</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool SetPosition(int bookId, long instert)
    {
        return this.Invoke(() =>
            {
                // SetPosition and SetLastReadTime call updateInsertDatetime with the same
                // arguments and differ only in the last flag: false here, true there.
                return viewerDatabaseWrapper_.updateInsertDatetime(bookId, instert, false);
            });
    }

    /// <summary>
    /// 本棚情報（ネイティブのみ）を更新する。
    /// </summary>
    /// <param name="bookId">蔵書id</param>
    /// <param name="instert">挿入時間なしの際に指定</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool SetLastReadTime(int bookId, long instert)
    {
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.updateInsertDatetime(bookId, instert, true);
            });
    }

    public bool SetTurningType(int bookId, Info.GarbeLia.Database.CLI_VIEWER_TURNING_TYPE lastTurningMethod)
    {
        return this.Invoke(() =>
            {
                return viewerDatabaseWrapper_.updateLastTurning(bookId, lastTurningMethod);
            });
    }

    /// <summary>
    /// 読書位置を更新する。
    /// </summary>
    /// <param name="bookId">蔵書id</param>
    /// <param name="lastIndex">読書位置</param>
    /// <returns>true:成功、false:失敗</returns>
    public bool UpdateLastIndex(int bookId, long lastIndex)
    {
        return this.Invoke(() =>
            {
                // Passes the read position to updateLastRead.
                return viewerDatabaseWrapper_.updateLastRead(bookId, lastIndex);
            });
    }

    public bool MarkPage(string filePath, int revision)
    {
        return this.Invoke(() =>
            {
                // Keyed by file path rather than book id; the revision is passed through
                // unchanged.
                return viewerDatabaseWrapper_.updateRevision(filePath, revision);
            });
    }

    #endregion

    /// <summary>
    /// 著者・出版社情報を取得する。
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>BookAuthorAndPublisherWrapper</returns>
    public Info.GarbeLia.Database.BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(int bookId)
    {
        AppInitializerBase.ExitCurrentThread();

        Info.GarbeLia.Database.BookAuthorAndPublisherWrapper retVal = viewerDatabaseWrapper_.getBookAuthorAndPublisher(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }

    /// <summary>
    /// 次タイトル存在チェック
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>次タイトル存在チェック</returns>
    private Info.GarbeLia.Database.CheckNextTitleDataWrapper isExistsNextTitle(int bookId)
    {
        // Private; within this class only CheckNextTitle calls it, when isNext is true.
        AppInitializerBase.ExitCurrentThread();

        var retVal = viewerDatabaseWrapper_.isExistsNextTitle(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }

    /// <summary>
    /// 前タイトル存在チェック
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>前タイトル存在チェック</returns>
    private Info.GarbeLia.Database.CheckNextTitleDataWrapper isExistsBeforeTitle(int bookId)
    {
        AppInitializerBase.ExitCurrentThread();

        var retVal = viewerDatabaseWrapper_.isExistsBeforeTitle(bookId);

        AppInitializerBase.EnterCurrentThread();

        return retVal;
    }

    /// <summary>
    /// jsonファイル存在チェック
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns>true: 存在、false: 存在しない</returns>
    public bool CloseBook(int bookId)
    {
        // Calls checkJsonFile directly, without the Exit and Enter bracket, and returns its
        // result.
        return viewerDatabaseWrapper_.checkJsonFile(bookId);
    }

    /// <summary>
    /// 次・前タイトルチェック
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <param name="isNext">true: 次 false: 前</param>
    /// <returns>次・前タイトル</returns>
    public Info.GarbeLia.Database.CheckNextTitleDataWrapper CheckNextTitle(int bookId, bool isNext, bool throughFlag = false)
    {
        // isNext picks the database query; both return the same wrapper type, which the rest of
        // the method fills in.
        var nextTitleData = isNext
            ? isExistsNextTitle(bookId)
            : isExistsBeforeTitle(bookId);

        // データーない場合
        if (null == nextTitleData)
        {
            // Null passes straight back, so callers must handle a null result.
            return nextTitleData;
        }

        // 蔵書IDと次・前の蔵書IDが同じならidもとめない
        if (bookId == nextTitleData.bookIdNext)
        {
            // A title pointing to itself is reported as ERROR instead of leading back to the same
            // book.
            nextTitleData.status = Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.ERROR;
            return nextTitleData;
        }

        // 状態が既に確定済であれば取得する
        switch (nextTitleData.status)
        {
            case Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.IN_HOUSE_DOWNLOADED:
            case Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.IN_HOUSE_NOT_DOWNLOADED:
            case Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.IN_STORE_DOWNLOADED:
                // These three states are final, so no network lookup is made; a next title already
                // downloaded locally returns here with its stored data.
                return nextTitleData;
        }

        if (throughFlag)
        {
            // throughFlag skips the store lookup and returns whatever state the database gave.
            return nextTitleData;
        }

        var titleId = nextTitleData.titleIdNext;
        var titleNo = nextTitleData.titleNoNext;

        // A store search needs a positive title number and a non-blank title id; otherwise the
        // title is marked NO_EXISTS.
        if (titleNo <= 0 || string.IsNullOrWhiteSpace(titleId))
        {
            nextTitleData.status = Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.NO_EXISTS;
            return nextTitleData;
        }

        if (null == bookServiceWrapper_)
        {
            bookServiceWrapper_ = new Info.GarbeLia.Database.BookServiceWrapper();
        }

        // Searches the store by the next title id; the other arguments are fixed: empty strings,
        // true, a string-table entry and 0.
        var addnlData = bookServiceWrapper_.searchBooks(string.Empty, true, nextTitleData.titleIdNext, StringTable.GetString(1605479584), 0, string.Empty);

        if (null == addnlData?.programArray)
        {
            string responseMessage = string.Empty;
            // On a failed search, the last service error and its message go to
            // LoginService.ResolveErrorMessage before the title is marked ERROR.
            LoginService.ResolveErrorMessage(bookServiceWrapper_.getLastError(ref responseMessage), responseMessage, null, true);

            nextTitleData.status = Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.ERROR;
            return nextTitleData;
        }


        // Picks the first program whose titleNo equals the wanted number; titleNo 3 against
        // programs numbered 1, 3, 3 selects the second entry.
        var length = addnlData.programArray.Length;
        Info.GarbeLia.Database.ProgramWrapper selectedProgram = null;

        // title_noを探す
        for (var i = 0; i < length; ++i)
        {
            var program = addnlData.programArray[i];
            if (titleNo == program.titleNo)
            {
                selectedProgram = program;
                break;
            }
        }

        // title_noが見つからない場合
        if (null == selectedProgram)
        {
            // Results with no matching number still count as NO_EXISTS.
            nextTitleData.status = Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.NO_EXISTS;
            return nextTitleData;
        }

        nextTitleData.titleNext = selectedProgram.title;
        nextTitleData.nextTitleThumbnailUrl = selectedProgram.thumbnailUrl;
        // The item id and the bought flag come from the first item, so the selected program must
        // have at least one item.
        nextTitleData.itemId = selectedProgram.itemArray[0].itemId;
        nextTitleData.programId = selectedProgram.programId;

        var isBought = selectedProgram.itemArray[0].boughtFlag;
        // 購入済みの場合、
        if (isBought)
        {
            // A bought item is confirmed by fetching its bibliography; a null result downgrades it
            // to unbought.
            if (null == syncServiceWrapper_)
            {
                syncServiceWrapper_ = new Info.GarbeLia.Database.SyncServiceWrapper();
            }

            // 書誌情報の取得
            var addnl = syncServiceWrapper_.getBibliography(nextTitleData.itemId, string.Empty, Info.GarbeLia.Database.CLI_SYNC_CONTENT_TYPE._1_DATA);
            if (null == addnl)
            {
                isBought = false;
            }
        }

        // Store results end as IN_STORE_DOWNLOADED when bought and confirmed, IN_STORE_UNBOUGHT
        // otherwise.
        nextTitleData.status = isBought ? Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.IN_STORE_DOWNLOADED : Info.GarbeLia.Database.CLI_CHECK_NEXT_TITLE.IN_STORE_UNBOUGHT;
        return nextTitleData;
    }

    /// <summary>
    /// 商品詳細 URLを取得する。
    /// </summary>
    /// <param name="itemId">商品ID</param>
    /// <returns>商品詳細 URL</returns>
    public string GetStoreItemDetailUrl(string itemId)
    {
        // Uses the static service wrapper shared with the other store methods.
        if (null == bookServiceWrapper_)
        {
            bookServiceWrapper_ = new Info.GarbeLia.Database.BookServiceWrapper();
        }

        var relatedUrl = bookServiceWrapper_.getStoreItemDetailUrl(itemId);
        return relatedUrl;
    }

    /// <summary>
    /// 同タイトル一覧を取得する。
    /// </summary>
    /// <param name="titleId">タイトルId</param>
    /// <returns>同タイトル配列</returns>
    public List<Info.GarbeLia.Database.ProgramWrapper> SearchRelatedTitle(string titleId)
    {
        if (null == bookServiceWrapper_)
        {
            bookServiceWrapper_ = new Info.GarbeLia.Database.BookServiceWrapper();
        }

        var responseData = bookServiceWrapper_.searchBooks(string.Empty, true, titleId, StringTable.GetString(1605479584), 0, string.Empty);

        // When the search gives no program array, the error is reported and null is returned; an
        // empty array gives an empty list.
        if (null == responseData?.programArray)
        {
            string responseMessage = string.Empty;
            LoginService.ResolveErrorMessage(bookServiceWrapper_.getLastError(ref responseMessage), responseMessage, null, true);
            return null;
        }

        var retResult = new List<Info.GarbeLia.Database.ProgramWrapper>();
        // Copies the programs into a new list in the order the service returned them.
        retResult.AddRange(responseData.programArray);

        return retResult;
    }

    /// <summary>
    /// 評価をサーバーに送信する
    /// </summary>
    /// <param name="titleId">タイトルId</param>
    /// <param name="reviewText">レビューテキスト</param>
    /// <param name="rate">評価の値(1 ～ 10)</param>
    /// <returns>true: 成功、false: 失敗</returns>
    public bool ImportBookmark(string titleId, string reviewText, int rate)
    {
        if (null == bookServiceWrapper_)
        {
            bookServiceWrapper_ = new Info.GarbeLia.Database.BookServiceWrapper();
        }

        // Forwards title id, text and rate unchanged and returns the service's success flag.
        return bookServiceWrapper_.registerBookRating(titleId, reviewText, rate);
    }

    /// <summary>
    /// 評価取得
    /// </summary>
    /// <param name="titleId">タイトルId</param>
    /// <returns>-1:失敗 0～5:評価</returns>
    public int GetBookRating(string titleId)
    {
        if (null == bookServiceWrapper_)
        {
            bookServiceWrapper_ = new Info.GarbeLia.Database.BookServiceWrapper();
        }

        // Integer division halves the service value and drops the remainder: 8 gives 4, 7 gives 3.
        return bookServiceWrapper_.getBookRating(titleId) / 2;
    }
}

#endregion
