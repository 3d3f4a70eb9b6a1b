/*
 * Download job for one book: its ID, its URLs, its format ID and whether it is encrypted.
 */
namespace Info.GarbeLia.Sync
{
	public class DownloadBookInfoWapper : Database.CCommonWrapper
	{		
		public int bookId;		
		public string[] urls;		
		public int formatId;		
		public bool encrypt;
	}
}
