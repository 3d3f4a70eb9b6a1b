namespace Info.GarbeLia.Sync
{
	/// <summary>
	/// Callback that makes a template thumbnail from a book ID, title and author and returns a
	/// string.
	/// </summary>
	public delegate string DelegateMakeTemplateThumbnail(int bookId, string title,string author);
}
