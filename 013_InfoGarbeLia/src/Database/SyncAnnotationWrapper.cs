/*
 * Extends an annotation with a program ID, a delete flag, a revision and a book sync ID for sync.
 */
namespace Info.GarbeLia.Database
{
	public class SyncAnnotationWrapper : AnnotationWrapper
	{
		public string programId;
		public bool deleteFlag;		
		public long revision;
		public string bookSyncId;
	}
}
