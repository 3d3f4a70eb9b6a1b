/*
 * Holds a settable static font manager factory, which is null until assigned.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
	public class FontManagerProvider
	{
		public static IFontManagerFactory Factory
		{
			get;
			set;
		}
	}
}
