/*
 * Public annotation mark style, either highlight or line, with highlight as zero.
 */
namespace GarbeLia.Core.Viewer.ViewModels.Dialog
{
	public enum ANNOTATE_MARK_TYPE
	{
		MARK_TYPE_HIGHLIGHT,
		MARK_TYPE_LINE
	};
}
