using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

/// <summary>
/// The bookmarks of one opened book, kept in the storage that the application set through
/// ViewerSdk.Init. Without a storage there are no bookmarks and changes are dropped.
/// </summary>
internal sealed class BookmarkStorageObserver
{
    private readonly IBookmarkStorage storage;

    public BookmarkStorageObserver(string id)
    {
        if (BookmarkStorageProvider.Factory != null)
        {
            storage = BookmarkStorageProvider.Factory.Get(id);
        }
    }

    public List<Bookmark> GetAll()
    {
        return storage?.Load() ?? new List<Bookmark>();
    }

    public void Add(ref Bookmark bookmark)
    {
        storage?.Add(ref bookmark);
    }

    public void Remove(Bookmark bookmark)
    {
        storage?.Remove(bookmark);
    }

    public void Save()
    {
        storage?.Save();
    }
}
