/*
 * Carries the previously current page index to current-index-change handlers, which compare it
 * with the new index.
 */
using System;
using GarbeLia.Core.Ebook.Engine;
namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    internal class CurrentIndexChangedEventArgs : EventArgs
    {
        public CurrentIndexChangedEventArgs(IPageIndex oldIndex)
        {
            OldIndex = oldIndex;
        }

        public IPageIndex OldIndex { get; set; }
    }
}
