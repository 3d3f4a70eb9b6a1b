/*
 * Classifies layout modes: Comic and FixedText count as both arranged and fixed, while Arranged
 * counts only as arranged.
 */
namespace GarbeLia.Core.Ebook.Engine.Layout
{
	public static class PolymorphicLayoutExtensions
	{
		public static bool IsArrangedLayout(this IPolymorphicLayout pl)
		{
			return pl.Layout == LayoutMode.Comic || pl.Layout == LayoutMode.FixedText || pl.Layout == LayoutMode.Arranged;
		}

		public static bool IsFixedLayout(this IPolymorphicLayout pl)
		{
			return pl.Layout == LayoutMode.Comic || pl.Layout == LayoutMode.FixedText;
		}
	}
}
