/*
 * Looks up bookshelf background data by key. Both overloads return a bool and give the data
 * through out, and one also yields the display type.
 */
using Info.GarbeLia.Database;

public interface IBookShelfBackgroundSource
{
    bool TryGetBackgroundData(string key, out BookShelfBackgroundDataWrapper data, out CLI_BOOKSHELF_DISPLAY_TYPE displayType);

    bool TryGetBackgroundData(string key, BookShelfBackgroundDataWrapper source, out BookShelfBackgroundDataWrapper data);
}
