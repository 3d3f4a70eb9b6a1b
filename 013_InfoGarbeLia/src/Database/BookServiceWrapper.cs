namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Store book service: search, item detail page URL and the member's rating of a title.
	/// </summary>
	public class BookServiceWrapper : CServiceWrapper
	{
		public PageProgramWrapper searchBooks(string keyword, bool onlyTitle, string titleId, string storeId, int page, string sort) => Module1.CallServer<PageProgramWrapper>(this);

		public string getStoreItemDetailUrl(string itemId) => Module1.CallServer<string>(this);

		public bool registerBookRating(string titleId, string contentsId, int rating) => Module1.CallServer<bool>(this);

		public int getBookRating(string contentsId) => Module1.CallServer<int>(this);
	}
}
