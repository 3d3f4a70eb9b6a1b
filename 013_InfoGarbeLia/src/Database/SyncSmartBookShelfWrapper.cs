/*
 * Adds a sync ID, an update date and a revision to smart bookshelf data.
 */
namespace Info.GarbeLia.Database
{
	public class SyncSmartBookShelfWrapper : SmartBookShelfWrapper
	{
		public string syncId;
		public int updateDate;
		public int revision;
	}
}
