/*
 * Annotation kinds; insertBookmark stamps BOOKMARK (0) on its argument.
 */
namespace Info.GarbeLia.Database
{
	public enum CLI_ANNOTATION_TYPE
	{
		BOOKMARK = 0,
		CommonMarker = 1,
		UserMarker = 2,
	}
}
