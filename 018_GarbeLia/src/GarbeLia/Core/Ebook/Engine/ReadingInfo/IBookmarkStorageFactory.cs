/*
 * Returns the bookmark storage for a given string id.
 */
namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    public interface IBookmarkStorageFactory
    {
        IBookmarkStorage Get(string id);
    }
}
