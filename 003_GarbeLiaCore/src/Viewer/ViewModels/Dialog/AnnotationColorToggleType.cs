/*
 * Annotation color choices in order from Yellow to Red, with Before last.
 */
namespace GarbeLia.Core.Viewer.ViewModels.Dialog
{
	enum AnnotationColorToggleType
	{
		Yellow,
		YelloGreen,
		Blue,
		PurpleRed,
		Purple,
		Red,
		Before
	};
}
