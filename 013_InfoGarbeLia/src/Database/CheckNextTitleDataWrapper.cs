/*
 * Holds the result of a next-title check: a status, then the next title's IDs, local paths,
 * download and store URLs, a deletion flag and an integer message code.
 */
namespace Info.GarbeLia.Database
{
	public class CheckNextTitleDataWrapper : CCommonWrapper
	{
		public CLI_CHECK_NEXT_TITLE status;
		public int bookIdNext;
		public string titleNext;
		public string titleIdNext;
		public int titleNoNext;
		public string nextTitleThumbnailPath;
		public string nextTitlePath;
		public string downloadURL;
		public string storeDetailURL;
		public bool isDeleted;
		public string nextTitleThumbnailUrl;
		public string programId;
		public string itemId;
		public int message;
	}
	
}
