namespace Info.GarbeLia.Database
{
	/// <summary>
	/// File attribute of a book: its local path and the addresses it is downloaded from.
	/// </summary>
	public class BookAttributeWrapper : CCommonWrapper
	{
		public int attributeId;
		public int bookId;
		public string path;
		public string[] downloadUrlArray;
	}
}
