using Info.GarbeLia.Database;

using System;

/// <i2>
/// <h3 class="description">
/// 説明    : 同期サービスラッパークラス
/// </h3>
/// </i2>
internal sealed class SyncGateway : ICloudSyncService
{
	#region ローカル変数

	/// <i3>
	/// 同期サービスラッパー
	/// </i3>
	private SyncServiceWrapper _syncService;

    #endregion

    #region パブリックメソッド

    /// <i3>
    /// コンストラクタ
    /// </i3>
    public SyncGateway()
    {
        // Each gateway owns its wrapper. GetSyncError reports the last error of this wrapper, so
        // call it on the same instance that ran SyncCloudProgram.
        _syncService = new SyncServiceWrapper();
    }

	#region 同期関係

	/// <i3>
	/// 同期サービスを実行する
	/// </i3>
	/// <param name="startCommunicateSeq">書籍一覧取得開始位置</param>
	/// <param name="finishCommunicateSeq">書籍一覧取得終了位置</param>
	/// <param name="contentID">コンテンツID</param>
	/// <param name="synchronizedBook">本棚同期有無</param>
	/// <param name="storeFlg">ストアフラグ</param>
	/// <param name="memberType">メンバータイプ</param>
	/// <param name="syncProductAll">全書籍取得 true:あり false:なし</param>
	/// <param name="acquisitionItem">取得書籍情報フラグ</param>
	/// <param name="lastSynchronizedTimeLibrary">本棚同期時刻文字列</param>
	/// <returns>クラウド版書籍情報のラッパー</returns>
	public SyncCloudProgramWrapper SyncCloudProgram(int startCommunicateSeq, int finishCommunicateSeq, int contentID,
		Boolean synchronizedBook, int storeFlg, int memberType, Boolean syncProductAll, Boolean acquisitionItem,
		String lastSynchronizedTimeLibrary)
	{
		// All arguments are passed through in declaration order, so their order must match the
		// order of getSyncBookList's parameters.
		return _syncService.getSyncBookList(startCommunicateSeq, finishCommunicateSeq, contentID, synchronizedBook,
			storeFlg, memberType, syncProductAll, acquisitionItem, lastSynchronizedTimeLibrary);
	}

	/// <i3>
	/// 最終実行結果を取得します
	/// </i3>
	/// <param name="strDetailError">エラー詳細</param>
	/// <returns>最終実行結果</returns>
	public CLI_API_ERRORCODE GetSyncError(out String strDetailError)
	{
		// パラメタ設定.
		String detailError = string.Empty;
		// 処理実行.
		CLI_API_ERRORCODE errRes = this._syncService.getLastError(ref detailError);
		// detailError starts empty, so strDetailError is empty rather than unassigned if the
		// wrapper leaves it unchanged.
		strDetailError = detailError;
		return errRes;
	}

        #endregion

        #endregion
}
