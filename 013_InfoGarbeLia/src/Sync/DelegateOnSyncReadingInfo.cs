namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// 通信同期機能の同期結果：読書位置
    /// </summary>
    /// <param name="result">同期結果</param>
    /// <param name="updatedReadingBooks">最終読書位置を更新した本のIDリスト</param>
    public delegate void DelegateOnSyncReadingInfo(int result, int[] updatedReadingBooks);
}
