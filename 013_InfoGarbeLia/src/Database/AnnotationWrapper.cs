namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One annotation or bookmark of a book, as kept in the viewer database.
	/// </summary>
	public class AnnotationWrapper : CCommonWrapper
	{
		public int annotationId;
		public int bookId;
		public CLI_ANNOTATION_TYPE markType;
		public long startIndex;
		public long endIndex;
		public string body;
		public string comment;
		public string markColor;
		public string updateDate;
		public GraffitiAnnotationWrapper graffiti;
	}
}
