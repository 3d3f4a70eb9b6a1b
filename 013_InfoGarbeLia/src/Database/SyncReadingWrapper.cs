/*
 * Adds a sync ID, a delete flag and a long revision to reading data.
 */
namespace Info.GarbeLia.Database
{
	public class SyncReadingWrapper : ReadingWrapper
	{
		public string syncId;
		public bool deleteFlag;
		public long revision;
	}
}
