/*
 * Creates a new SearchTextFunction for the given type on each call.
 */
using GarbeLia.Core.Ebook.Engine;

sealed class TextFunctionFactory : ITextFunctionFactory
{
	public ITextFunction Get(string lcType) 
	{
		return new SearchTextFunction(lcType);
	}

}
