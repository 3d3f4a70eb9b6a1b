/*
 * Extends program details with the shelf position, display mode, annotations, reading state, item,
 * review and order IDs, purchase device data, and the revision and date stamps used in sync.
 */
namespace Info.GarbeLia.Database
{
	public class SyncProgramWrapper : ProgramDetailWrapper
	{
		public int shelfPosition;
		public CLI_THUMBNAIL_DISPLAY_MODE viewMode;
		public SyncAnnotationWrapper[] annotationArray;
		public readonly SyncReadingWrapper reading;
		public string itemId;
		public string reviewId;
		public CLI_LOCAL_ITEM_TYPE itemType;
		public string orderId;
		public ulong deviceTypeCode;
		public CLI_LOCAL_PURCHASE_TYPE purchaseDeviceType;
		public long revision;
		public long updateDate;
		public long createDate;
	}
}
