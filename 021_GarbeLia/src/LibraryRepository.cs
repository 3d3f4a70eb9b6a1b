/*
 * Looks up book information in a library database file. The constructor opens a
 * LibraryDatabaseWrapper on the given path. Each lookup then sends a file path or book id to that
 * wrapper between EnterApi and LeaveApi calls, and returns the wrapper's result unchanged.
 */
using Info.GarbeLia.Database;

/// <summary>
/// ライブラリ情報ラッパクラス
/// </summary>
public sealed class LibraryRepository : AppInitializerBase, IActionRunner, GarbeLia.Two.Business.IViewerLibraryRepository
{
    /// <summary>
    /// 書籍詳細ライブラリインスタンス
    /// </summary>
    private LibraryDatabaseWrapper mLibraryObj;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="dataFileFullPath">書籍詳細ファイルパス</param>
    public LibraryRepository(string dataFileFullPath)
    {
        EnterApi();
        Info.GarbeLia.Database.LibraryDatabaseWrapper _mLibraryObj = mLibraryObj;
            // A new instance has no wrapper yet, so this branch creates one opened on
            // dataFileFullPath for all later lookups.
            if (_mLibraryObj == null) {
            mLibraryObj = new LibraryDatabaseWrapper(dataFileFullPath);
        }
        LeaveApi();
    }

    #region ILibraryRepository メンバ

    /// <summary>
    /// ファイルパスから書籍IDを取得する
    /// </summary>
    public int FindLibraryId(string filePath) {
        EnterApi();
        int bookID =  mLibraryObj.getBookIdByFilePath(filePath);
        LeaveApi();
        return bookID;
    }
            
    public int GetPurchaseDevice(int bookId)
    {
        EnterApi();
        // The purchase device type comes back as a plain int, and its meaning is defined by the
        // wrapper.
        int ret = mLibraryObj.getPurchaseDeviceType(bookId);
        LeaveApi();
        return ret;
    }

    public LibraryProgramDetailWrapper GetLibraryProgramDetail(int bookId)
    {
        EnterApi();
        var prg = mLibraryObj.getLibraryProgramDetail(bookId);
        LeaveApi();
        return prg;
    }
    #endregion


}
