/*
 * Forwards text search to an XMDF library object, translating character positions to the library's
 * page numbers and back. setLibrary must be called before any search. BeginSearch and SearchNext
 * choose between starting and continuing by comparing the text with the last started search, and
 * each hands off to the other when its own case does not apply. Each result is the first character
 * of the matching page, not the match position.
 */
namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    using System.Text;

    internal class XMDFSearchEngine : ISearchEngine
    {
        XMDFLibrary _library;

        /// <summary>
        /// Text of the last search started through the library; CancelSearch leaves it unchanged.
        /// </summary>
        string _searchText;

        public void setLibrary(
            XMDFLibrary library)
        {
            _library = library;
        }

        public bool HighlightAlreadyDrawn
        {
            get
            {
                return true;
            }
        }

        public ICharacterIndex BeginSearch(string text, ICharacterIndex start)
        {
            // Repeating the last text continues from the given position instead of restarting.
            if (_searchText == text)
            {
                return SearchNext(text, start);
            }

            var c = start as XMDFCharacterIndex;
            var pageIndex = _library.CharIndexToPageIndex(c.CharIndex);
            if (pageIndex < 0)
            {
                return null;
            }

            // The text reaches the library as UTF-16 little-endian bytes.
            var bytes = Encoding.Unicode.GetBytes(text);
            _searchText = text;
            var firstMatchPageIndex = _library.StartSearch(bytes, pageIndex);
            // A result of -1 means no page matched.
            if (firstMatchPageIndex == -1)
            {
                return null;
            }

            return new XMDFCharacterIndex(_library.PageIndexToCharIndex(firstMatchPageIndex));
        }

        public ICharacterIndex SearchNext(string text, ICharacterIndex start)
        {
            // The two methods hand off only on opposite conditions, so they cannot call each other
            // in a loop.
            if (_searchText != text)
            {
                return BeginSearch(text, start);
            }

            var c = start as XMDFCharacterIndex;
            var pageIndex = _library.CharIndexToPageIndex(c.CharIndex);
            if (pageIndex < 0)
            {
                return null;
            }

            var bytes = Encoding.Unicode.GetBytes(text);
            var nextMatchPageIndex = _library.NextSearch(bytes, pageIndex);
            if (nextMatchPageIndex == -1)
            {
                return null;
            }

            return new XMDFCharacterIndex(_library.PageIndexToCharIndex(nextMatchPageIndex));
        }

        /// <summary>
        /// Unlike the other two, this does not compare with the last text before searching
        /// backward.
        /// </summary>
        public ICharacterIndex SearchPrev(string text, ICharacterIndex start)
        {
            var c = start as XMDFCharacterIndex;
            var pageIndex = _library.CharIndexToPageIndex(c.CharIndex);
            if (pageIndex < 0)
            {
                return null;
            }

            var bytes = Encoding.Unicode.GetBytes(text);
            var prevMatchPageIndex = _library.PrevSearch(bytes, pageIndex);
            if (prevMatchPageIndex == -1)
            {
                return null;
            }

            return new XMDFCharacterIndex(_library.PageIndexToCharIndex(prevMatchPageIndex));
        }

        public void CancelSearch()
        {
            _library.CancelSearch();
        }
    }}
