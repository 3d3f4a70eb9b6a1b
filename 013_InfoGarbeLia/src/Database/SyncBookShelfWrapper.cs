/*
 * Adds a sync ID plus an int update date and an int revision to bookshelf data.
 */
namespace Info.GarbeLia.Database
{
	public class SyncBookShelfWrapper : BookShelfWrapper
	{
		public string syncId;
		public int updateDate;
		public int revision;
	}
}
