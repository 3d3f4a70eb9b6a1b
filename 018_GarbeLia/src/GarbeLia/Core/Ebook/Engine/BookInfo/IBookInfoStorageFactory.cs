/*
 * Hands out the book-info storage for a given string id.
 */
namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
	public interface IBookInfoStorageFactory
	{
		IBookInfoStorage Get(string id);
	}
}
