/*
 * Returns a new do-nothing text function for any id, ignoring the id.
 */
namespace GarbeLia.Core.Ebook.Engine
{
	public class NullTextFunctionFactory : ITextFunctionFactory
	{
		public ITextFunction Get(string id)
		{
			return new NullTextFunction();
		}
	}
}
