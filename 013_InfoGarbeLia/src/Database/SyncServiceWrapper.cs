namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Sync service: the bibliography of one bought item and the member's synced book list.
	/// </summary>
	public class SyncServiceWrapper : CServiceWrapper
	{
		public SyncProgramWrapper getBibliography(string itemId, string orderId, CLI_SYNC_CONTENT_TYPE contentType) => Module1.CallServer<SyncProgramWrapper>(this);

		public SyncCloudProgramWrapper getSyncBookList(int startSeq, int endSeq, int contentId, bool syncShelf, int storeFlag, int memberType, bool all, bool refreshGenre, string lastSyncTime) => Module1.CallServer<SyncCloudProgramWrapper>(this);
	}
}
