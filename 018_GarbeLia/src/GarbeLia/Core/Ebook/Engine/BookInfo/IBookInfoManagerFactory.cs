/*
 * Returns the book-info manager for a given string id.
 */
namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
	public interface IBookInfoManagerFactory
	{
		IBookInfoManager Get(string id);
	}
}
