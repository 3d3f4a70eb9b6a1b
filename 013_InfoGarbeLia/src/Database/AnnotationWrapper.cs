namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One annotation or bookmark of a book, as kept in the viewer database.
	/// </summary>
	public class AnnotationWrapper : CCommonWrapper
	{
		public int annotationId;
		public int bookId;
		public CLI_ANNOTATION_TYPE type;
		public string startIndex;
		public string endIndex;
		public int pageNum;
		public string text;
		public string memo;
		public int color;
		public long updateDate;
	}
}
