using Info.GarbeLia.Database;

/// <summary>
/// The library writes that LibraryRepository runs through the interface thread. Deleting unmade
/// shelves, checking a shelf name and changing a shelf's background have no call in the library
/// core (LibraryDatabaseWrapper), so they report failure and change nothing.
/// </summary>
public sealed partial class LibraryRepository
{
    private bool DeleteUnmakeAlfAndBookshelfTimeoutSafe(bool onlyShelf)
    {
        return false;
    }

    /// <summary>Returns the shelf id when the name was stored, else -1.</summary>
    private int SetShelfNameTimeoutSafe(int shelfId, string name)
    {
        return m_objLibraryDB.updateShelfName(shelfId, name) ? shelfId : -1;
    }

    private bool CheckShelfNameTimeoutSafe(int shelfId, string name)
    {
        return false;
    }

    private bool UpdateBookShelfBackgroundTimeoutSafe(int shelfId, BookShelfBackgroundDataWrapper backgroundData, bool flagOne, bool flagTwo)
    {
        return false;
    }

    private bool UpdateSmartBookShelfBackgroundTimeoutSafe(int shelfId, BookShelfBackgroundDataWrapper backgroundData, bool flagOne, bool flagTwo)
    {
        return false;
    }

    private bool UpdateBookShelfDisplayTypeTimeoutSafe(int shelfId, CLI_BOOKSHELF_DISPLAY_TYPE displayType)
    {
        return m_objLibraryDB.updateBookShelfDisplayType(shelfId, displayType);
    }

    private bool UpdateSmartBookShelfDisplayTypeTimeoutSafe(int shelfId, CLI_BOOKSHELF_DISPLAY_TYPE displayType)
    {
        return m_objLibraryDB.updateSmartBookShelfDisplayType(shelfId, displayType);
    }
}
