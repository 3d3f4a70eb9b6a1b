/*
 * Declares bookshelf update, move, remove and progress calls, mostly keyed by an int id.
 * UpdateBookshelf is overloaded for id arrays, string values, selection states and lists of
 * background-changed bookshelves.
 */
using GarbeLia.Two.SyncObject;
using System.Collections.Generic;

internal interface IBookshelfOperations
{
    void UpdateBookshelf(int id);

    void UpdateBookshelf(int id, int[] first, int[] second);

    void MoveBookshelfItem(int id);

    void UpdateBookshelf(int id, int[] values);

    void ReportProgress(int id);

    void UpdateBookshelf(int id, int value);

    void MoveBookshelfItem(int id, int value);

    void RemoveBookshelfItem(int id);

    void UpdateBookshelf(int id, string value);

    void UpdateBookshelf(int id, string[] values, int value, bool flag);

    void MoveBookshelfItem(int id, string value);

    void UpdateBookshelf(int[] ids);

    void UpdateBookshelf(int[] ids, string[] values);

    /// <summary>
    /// SelectionState can be passed singly here or as a list in the next overload.
    /// </summary>
    void UpdateBookshelf(SelectionState state);

    void UpdateBookshelf(List<SelectionState> states);

    void UpdateBookshelf(List<BackgroundChangedBookshelf> bookshelves);

    void UpdateBookshelf(int id, List<int> values);
}
