/*
 * Provides the same handler registration as the annotation notifier, plus Remove, for bookmarks;
 * Add also takes its bookmark by ref.
 */
using System;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

internal interface IBookmarkStorageNotifier
{
    void AddStorageDataUpdatedHandler(EventHandler handler);
    void RemoveStorageDataUpdatedHandler(EventHandler handler);
    void Add(ref Bookmark bookmark);
    void Update(Bookmark bookmark);
    void Remove(Bookmark bookmark);
}
