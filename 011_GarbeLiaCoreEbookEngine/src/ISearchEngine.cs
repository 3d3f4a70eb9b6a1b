/*
 * Searches by character position: each search call takes the text and a start ICharacterIndex and
 * returns an ICharacterIndex.
 */
namespace GarbeLia.Core.Ebook.Engine
{
    public interface ISearchEngine
    {
        bool HighlightAlreadyDrawn
        {
            get;
        }

        ICharacterIndex BeginSearch(string text, ICharacterIndex start);

        ICharacterIndex SearchNext(string text, ICharacterIndex start);

        ICharacterIndex SearchPrev(string text, ICharacterIndex start);

        void CancelSearch();
    }
}
