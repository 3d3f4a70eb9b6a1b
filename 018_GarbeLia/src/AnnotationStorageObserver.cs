using System.Collections.Generic;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

/// <summary>
/// The annotations of one opened book, kept in the storage that the application set through
/// ViewerSdk.Init. Without a storage there are no annotations and changes are dropped.
/// </summary>
internal sealed class AnnotationStorageObserver
{
    private readonly IAnnotationStorage storage;

    public AnnotationStorageObserver(string id)
    {
        if (AnnotationStorageProvider.Factory != null)
        {
            storage = AnnotationStorageProvider.Factory.Get(id);
        }
    }

    public List<Bookmark> GetAll()
    {
        return storage?.Load() ?? new List<Bookmark>();
    }

    public void Add(ref Bookmark annotation)
    {
        storage?.Add(ref annotation);
    }

    public void Update(Bookmark annotation)
    {
        storage?.Update(annotation);
    }

    public void Remove(Bookmark annotation)
    {
        storage?.Remove(annotation);
    }

    public void Save()
    {
        storage?.Save();
    }
}
