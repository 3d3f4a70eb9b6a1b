/*
 * Hands out a new DefaultFontManager per call, while its caches stay shared statically.
 */
namespace GarbeLia.Core.Ebook.Engine.Font
{
	public class DefaultFontManagerFactory : IFontManagerFactory
	{
		public IFontManager Get()
		{
			return new DefaultFontManager();
		}
	}
}
