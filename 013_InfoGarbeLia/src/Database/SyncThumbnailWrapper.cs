/*
 * Adds a program ID, a book sync ID, and upload and update flags to thumbnail data.
 */
namespace Info.GarbeLia.Database
{
	public class SyncThumbnailWrapper : ThumbnailWrapper
	{
		public string programId;
		public bool isUploaded;
		public string bookSyncId;
		public bool isUpdate;
	}
}
