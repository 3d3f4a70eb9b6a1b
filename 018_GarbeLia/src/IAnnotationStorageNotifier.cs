/*
 * Registers and unregisters update handlers, and adds or updates annotations; Add takes its
 * bookmark by ref.
 */
using System;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

internal interface IAnnotationStorageNotifier
{
    void AddAnnotationUpdatedHandler(EventHandler handler);
    void RemoveAnnotationUpdatedHandler(EventHandler handler);
    void Add(ref Bookmark annotation);
    void Update(Bookmark annotation);
}
