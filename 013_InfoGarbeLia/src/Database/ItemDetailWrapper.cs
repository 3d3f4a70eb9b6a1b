namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One bought item of a program with its files.
	/// </summary>
	public class ItemDetailWrapper : CCommonWrapper
	{
		public string itemId;
		public long deviceTypeCode;
		public int purchaseDeviceType;
		public string[] reviewIdArray;
		public string usableReviewId;
		public CLI_STORE_ITEM_TYPE itemType;
		public string orderId;
		public FileInformationWrapper[] fileArray;
	}
}
