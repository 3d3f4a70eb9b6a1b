namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// 通信同期機能の同期結果：本棚,スマート本棚
    /// </summary>
    /// <param name="result">同期結果</param>
    /// <param name="updatedBookShelfIds">本を追加または削除した本棚のIDリスト</param>
    /// <param name="updatedSmartShelfIds">本を追加または削除したスマート本棚のIDリスト</param>
    public delegate void DelegateOnSyncShelf(int result, int[] updatedBookShelfIds, int[] updatedSmartShelfIds);
}
