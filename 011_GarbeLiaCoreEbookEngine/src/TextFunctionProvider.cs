/*
 * Static text function factory, null until something assigns it.
 */
namespace GarbeLia.Core.Ebook.Engine
{
	public class TextFunctionProvider
	{
		public static ITextFunctionFactory Factory { get; set; }
	}
}
