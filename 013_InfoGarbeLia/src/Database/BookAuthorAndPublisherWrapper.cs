namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Title, author and publisher of one book, as the viewers show them.
	/// </summary>
	public class BookAuthorAndPublisherWrapper : CCommonWrapper
	{
		public string title;
		public string author;
		public string publisher;
	}
}
