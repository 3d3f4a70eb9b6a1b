/*
 * Public enums for annotation color and mark type; the seven colors follow the same order as
 * AnnotationColorToggleType.
 */
using System.Windows;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Models.BindingManager;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
	public enum ANNOTATE_COLOR
	{
		YELLOW,
		YELLOGREEN,
		BLUE,
		PURPLERED,
		PURPLE,
		RED,
		BEFORE
	}

	public enum ANNOTATE_MARK_TYPE
	{
		MARK_TYPE_HIGHLIGHT,
		MARK_TYPE_LINE
	}
}
