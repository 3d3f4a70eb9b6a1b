namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One bookshelf (a top-level shelf group) with its display settings.
	/// </summary>
	public class BookShelfWrapper : CCommonWrapper
	{
		public int bookShelfId { get; set; }
		public string name { get; set; }
		public int displayOrder { get; set; }
		public CLI_BOOKSHELF_DISPLAY_TYPE displayType { get; set; }
		public BookShelfBackgroundDataWrapper backgroundData { get; set; }
		public int bookCount { get; set; }
	}
}
