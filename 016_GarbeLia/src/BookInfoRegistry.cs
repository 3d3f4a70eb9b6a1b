/// <summary>
/// Holds a fixed in-memory table of two books, keyed by program id and built once in the static
/// constructor. Callers can test whether an id is in the table, enumerate the entries as BookDetail
/// items carrying id and title, and build each book's file path in the user's book folder. No shown
/// code changes the table after construction.
/// </summary>
internal sealed class BookInfoRegistry
{
    private static object syncLock;

    private static System.Collections.Generic.Dictionary<string, BookMetadata> bookInfoByKey;

    public BookInfoRegistry()
    {
    }

    /// <summary>True when the program is one of the registry's books, which are read from disk.</summary>
    public static bool IsNeedsServerConnecting(string programId)
    {
        // The null check comes first because Dictionary.ContainsKey throws ArgumentNullException
        // on a null key, so a null id simply yields false.
        return programId != null && bookInfoByKey.ContainsKey(programId);
    }

    public System.Collections.Generic.IEnumerable<GarbeLia.Core.Book.BookDetail> GetEbookInfo()
    {
        // As an iterator, nothing runs until the caller enumerates, and only the key and the title
        // of each entry are carried over.
        foreach (System.Collections.Generic.KeyValuePair<string, BookMetadata> book in bookInfoByKey)
        {
            yield return new GarbeLia.Core.Book.BookDetail() { ProgramId = book.Key, Title = book.Value.GetTitle() };
        }
    }

    /// <summary>The registry's book file, kept in the user's book folder under its program id.</summary>
    public string GetDownloadedFilePath(string programId)
    {
        return System.IO.Path.Combine(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetBookFolder(), programId);
    }

    static BookInfoRegistry()
    {
        syncLock = new object();
        // The table is filled in a local and only assigned to the static field at the end, and Add
        // throws if two entries share a key.
        System.Collections.Generic.Dictionary<string, BookMetadata> books = new System.Collections.Generic.Dictionary<string, BookMetadata>();
        string firstKey = StringDecoder.GetString(-905200925);
        BookMetadata firstBook = new BookMetadata();
        firstBook.SetTitle(StringDecoder.GetString(-905200948));
        firstBook.SetAuthor(StringDecoder.GetString(-905200975));
        firstBook.SetPublisher(StringDecoder.GetString(-905201018));
        firstBook.SetIsbn(StringDecoder.GetString(-905201052));
        books.Add(firstKey, firstBook);
        string secondKey = StringDecoder.GetString(-905201075);
        BookMetadata secondBook = new BookMetadata();
        secondBook.SetTitle(StringDecoder.GetString(-905201130));
        secondBook.SetAuthor(StringDecoder.GetString(-905201125));
        secondBook.SetPublisher(StringDecoder.GetString(-905200672));
        secondBook.SetIsbn(StringDecoder.GetString(-905200690));
        books.Add(secondKey, secondBook);
        bookInfoByKey = books;
    }
}
