namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One program as a store search returns it.
	/// </summary>
	public class ProgramWrapper : CCommonWrapper
	{
		public string programId;
		public string title;
		public int titleNo;
		public string thumbnailUrl;
		public int rating;
		public AuthorWrapper[] authorArray;
		public PublisherWrapper publisher;
		public ItemWrapper[] itemArray;
	}
}
