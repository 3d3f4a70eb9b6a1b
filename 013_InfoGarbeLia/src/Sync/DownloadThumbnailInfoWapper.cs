/*
 * Download job for one book's thumbnail: the book ID and the download URL.
 */
namespace Info.GarbeLia.Sync
{
	public class DownloadThumbnailInfoWapper : Database.CCommonWrapper
	{	
		public int bookId;		
		public string downloadURL;
	}
}
