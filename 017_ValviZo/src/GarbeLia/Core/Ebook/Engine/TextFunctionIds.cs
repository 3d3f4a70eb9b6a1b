namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// Commands that the viewer asks the book's text function for.
    /// </summary>
    public static class TextFunctionIds
    {
        public const string CMD_SEARCH_WEB = "SearchWeb";
        public const string CMD_SEARCH_WIKI = "SearchWiki";
        public const string CMD_SEARCH_DICTIONARY = "SearchDictionary";
        public const string CMD_COPY = "Copy";
    }
}
