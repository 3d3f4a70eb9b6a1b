/*
 * Links a bookshelf ID and its shelf kind to a background URL.
 */
namespace Info.GarbeLia.Sync
{
	public class BackgroundInformationArrayWrapper : Database.CCommonWrapper
	{
		public int bookshelfId;
		public CLI_SYNC_BOOKSHELF_TYPE bsType;
		public string backgroundURL;
	}
}
