namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Detail of one program (title) as the server and the library database describe it; the items
	/// bought of it carry the files.
	/// </summary>
	public class ProgramDetailWrapper : CCommonWrapper
	{
		public int bookId;
		public string programId;
		public string syncId;
		public string title;
		public string titleKana;
		public AuthorWrapper[] authorArray;
		public string author;
		public PublisherWrapper publisher;
		public string publisherStr;
		public string description;
		public string series;
		public int titleNo;
		public CLI_PROGRAM_TYPE programType;
		public string thumbnailPath;
		public string thumbnailUrl;
		public string pubDateString;
		public string baseIsbn;
		public GenreWrapper genre;
		public long purchaseDate;
		public long readingLimit;
		public bool readingLimitOver;
		public long readingNotificationDate;
		public long redownloadLimit;
		public bool redownloadLimitOver;
		public long redownloadNotificationDate;
		public bool rentalFlag;
		public int shelfId;
		public ItemWrapper[] itemArray;
		public ItemDetailWrapper[] itemDetailArray;
	}
}
