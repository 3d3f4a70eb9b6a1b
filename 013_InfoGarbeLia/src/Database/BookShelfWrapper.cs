namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One bookshelf (a top-level shelf group) with its display settings and last reading place.
	/// </summary>
	public class BookShelfWrapper : CCommonWrapper
	{
		public int bookShelfId { get; set; }
		public string name { get; set; }
		public int displayOrder { get; set; }
		public CLI_BOOKSHELF_DISPLAY_TYPE displayType { get; set; }
		public BookShelfBackgroundDataWrapper backgroundData { get; set; }
		public int bookCount { get; set; }
		public int shelfCount { get; set; }
		public bool defaultFlag { get; set; }
		public bool lockFlag { get; set; }
		public int lastShelfIndex { get; set; }
		public int lastBookPosition { get; set; }
		public int lastBookId { get; set; }
	}
}
