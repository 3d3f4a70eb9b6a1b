/*
 * Creates a fresh BookmarkStorage2 on every call, so each request resolves its content's library
 * id anew.
 */
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

sealed class BookmarkStorageFactory2 : IAnnotationStorageFactory {
    public IAnnotationStorage Get(string contentId) {
        return new BookmarkStorage2(contentId);
    }
}
