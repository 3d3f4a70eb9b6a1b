namespace Info.GarbeLia.Database
{
	/// <summary>
	/// File attribute of a book: its local path, the addresses it is downloaded from, its
	/// format and whether it is encrypted.
	/// </summary>
	public class BookAttributeWrapper : CCommonWrapper
	{
		public int attributeId;
		public int bookId;
		public string path;
		public string[] downloadUrlArray;
		public int format;
		public bool encryptFlag;
	}
}
