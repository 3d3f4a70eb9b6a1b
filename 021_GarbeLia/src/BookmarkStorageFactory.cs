/*
 * Hands out one XmlBookmarkAnnotationStorage that serves as both the annotation store and the
 * bookmark store. Both explicit Get methods go to GetStorage, which takes a lock before it reads
 * or replaces the cached path and storage.
 */
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using ValviZo;

internal sealed class BookmarkStorageFactory : IAnnotationStorageFactory, IBookmarkStorageFactory
{
	private object syncRoot;

	private XmlBookmarkAnnotationStorage storage;

	private string storagePath;

	public BookmarkStorageFactory()
	{
		this.syncRoot = new object();
	}

	IAnnotationStorage GarbeLia.Core.Ebook.Engine.ReadingInfo.IAnnotationStorageFactory.Get(string path)
	{
		return this.GetStorage(path);
	}

	IBookmarkStorage GarbeLia.Core.Ebook.Engine.ReadingInfo.IBookmarkStorageFactory.Get(string path)
	{
		return this.GetStorage(path);
	}

	private XmlBookmarkAnnotationStorage GetStorage(string path)
	{
		object obj = this.syncRoot;
		XmlBookmarkAnnotationStorage result;
		lock (obj)
		{
			// Only the latest path is kept: the same path returns the cached instance, and a
			// different path builds a new storage, so alternating between two paths rebuilds the
			// storage each time.
			if (this.storage == null || this.storagePath != path)
			{
				this.storagePath = path;
				XmlBookmarkAnnotationStorage xmlBookmarkAnnotationStorage = new XmlBookmarkAnnotationStorage(path);
				this.storage = xmlBookmarkAnnotationStorage;
			}
			result = this.storage;
		}
		return result;
	}
}
