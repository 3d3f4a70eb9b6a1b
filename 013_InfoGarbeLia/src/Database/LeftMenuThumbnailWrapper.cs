/*
 * Carries a book's ID, thumbnail path, file path and title for a left-menu thumbnail.
 */
namespace Info.GarbeLia.Database
{
	public class LeftMenuThumbnailWrapper : CCommonWrapper
	{
		public int bookId;
		public string thunbnailPath;
		public string filePath;
		public string title;
	}
}
