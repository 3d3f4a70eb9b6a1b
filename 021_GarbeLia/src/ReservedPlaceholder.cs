/*
 * Holds two unrelated classes. ReservedPlaceholder is empty, with only a parameterless
 * constructor. SyncRepository creates a SyncServiceWrapper and forwards bookshelf sync list
 * requests and last-error queries to it.
 */
using Info.GarbeLia.Database;

public sealed class ReservedPlaceholder
{
    public ReservedPlaceholder()
    {
    }
}

internal sealed class SyncRepository : ICloudSyncService
{
    /// <summary>
    /// 同期サービスインスタンス
    /// </summary>
    private SyncServiceWrapper mSyncObj;

    public SyncRepository()
    {
        this.mSyncObj = new SyncServiceWrapper();
    }

    #region 本棚同期情報
    /// <summary>
    /// 本棚同期情報
    /// </summary>
    /// <param name="category_type">対象a表示する場所</param>
    /// <param name="genre_no">ジャンル</param>
    /// <param name="author_type">著者区分</param>
    /// <param name="favorite_flag">お気に入りフラグ</param>
    /// <param name="sort_id">ソート区分</param>
    /// <param name="sort_asc_desc">昇順降順</param>
    /// <param name="search_word">検索ワード</param>
    public SyncCloudProgramWrapper getSyncBookList(int category_type, int genre_no, int author_type, bool favorite_flag, int sort_id, int sort_asc_desc, bool refreshPgRevs, bool refreshGenre, string search_word)
    {
        // All nine arguments, including both refresh flags and search_word, are passed through
        // unchanged, and the wrapper's result is returned as it is.
        return this.mSyncObj.getSyncBookList(category_type, genre_no, author_type, favorite_flag, sort_id, sort_asc_desc, refreshPgRevs, refreshGenre, search_word);
    }
    #endregion  

    /// <summary>
    /// 最後のエラーコード、メッセージ取得
    /// </summary>
    /// <param name="errMessage">エラーメッセージ</param>
    /// <returns>最後のエラーコード</returns>
    public CLI_API_ERRORCODE GetLastError(out string errMessage)
    {
        string err = string.Empty;
        // err starts empty and comes back through ref, so errMessage is empty when the wrapper
        // leaves it unchanged.
        CLI_API_ERRORCODE status = mSyncObj.getLastError(ref err);
        errMessage = err;

        return status;
    }

}
