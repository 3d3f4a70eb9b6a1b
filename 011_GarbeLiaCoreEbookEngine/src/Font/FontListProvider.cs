/*
 * Holds a settable static font list factory, which is null until assigned.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
	public class FontListProvider
	{
		public static IFontListFactory Factory
		{
			get;
			set;
		}
	}
}
