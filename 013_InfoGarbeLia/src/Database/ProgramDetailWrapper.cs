namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Detail of one program (title) as the server and the library database describe it.
	/// </summary>
	public class ProgramDetailWrapper : CCommonWrapper
	{
		public int bookId;
		public string programId;
		public string syncId;
		public string title;
		public string titleKana;
		public AuthorWrapper[] authorArray;
		public PublisherWrapper publisher;
		public string publisherStr;
		public string thumbnailUrl;
	}
}
