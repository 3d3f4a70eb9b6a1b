namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One sales item of a program as the store offers it.
	/// </summary>
	public class ItemWrapper : CCommonWrapper
	{
		public string itemId;
		public long fileSize;
		public bool reservation;
		public bool preorderStatus;
		public bool boughtFlag;
	}
}
