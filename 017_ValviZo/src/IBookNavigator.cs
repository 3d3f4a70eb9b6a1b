/*
 * Declares navigation to a page index, a character index, a string target, or with no argument.
 */
using GarbeLia.Core.Ebook.Engine;

internal interface IBookNavigator
{
    void NavigateTo(IPageIndex pageIndex, bool first, bool second);

    void NavigateTo(ICharacterIndex characterIndex, bool first, bool second);

    void NavigateTo(string target);

    void NavigateTo();
}
