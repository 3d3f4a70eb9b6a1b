/*
 * Returns the text-function handler for a given string id.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    public interface ITextFunctionFactory
    {
        ITextFunction Get(string id);
    }
}
