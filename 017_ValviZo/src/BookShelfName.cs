/// <summary>
/// Keys of the three kinds of bookshelf whose backgrounds the background source gives.
/// </summary>
internal static class BookShelfName
{
    public const string BOOKSHELF_NAME_DEFAULT = "default";
    public const string BOOKSHELF_NAME_NORMAL = "normal";
    public const string BOOKSHELF_NAME_SMART = "smart";
}
