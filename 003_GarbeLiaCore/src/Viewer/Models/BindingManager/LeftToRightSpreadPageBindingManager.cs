/*
 * Navigates and lays out two-page spreads for books read left to right. Next and previous moves
 * take a neighbouring page from the base class, then use each page's layout position to skip pages
 * that pair with the current one, recursing until a page qualifies or none remains. Left and right
 * moves map onto previous and next. GetRenderingPages fills a left slot and a right slot and picks
 * an allocation, and the cover-page flag sets which indices count as left pages.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal class LeftToRightSpreadPageBindingManager : SpreadPageBindingManager
    {
        public LeftToRightSpreadPageBindingManager(bool hasCoverPage) : base(hasCoverPage)
        {
        }

        /// <summary>
        /// A null from GetNextPage ends the move with null. A Right or Top page after a Left
        /// current page is skipped by recursing from it, and a Bottom page is always skipped, so
        /// the result can still be null when nothing qualifies further on.
        /// </summary>
        public override IPageIndex GoToNextPage(IEngine engine, IPageIndex currentIndex)
        {
            IArrangedLayout arrangedLayout = engine.AsArrangedLayout();
            IPageIndex nextPageIndex = GetNextPage(engine, arrangedLayout, currentIndex);
            if(nextPageIndex == null)
            {
                return null;
            }

            PageLayoutPosition layout = GetLayout(arrangedLayout, nextPageIndex, i=>GetAutoLayout(i));
            if(layout == PageLayoutPosition.Right || layout == PageLayoutPosition.Top)
            {
                PageLayoutPosition prevLayout = GetLayout(arrangedLayout, currentIndex, i=>GetAutoLayout(i));
                if(prevLayout == PageLayoutPosition.Left)
                {
                    return GoToNextPage(engine, nextPageIndex);
                }
            }
            else if(layout == PageLayoutPosition.Bottom)
            {
                return GoToNextPage(engine, nextPageIndex);
            }

             return nextPageIndex;
        }

        /// <summary>
        /// Mirrors GoToNextPage backwards: a Left or Top page before a Right current page, or any
        /// Bottom page, is skipped by recursion.
        /// </summary>
        public override IPageIndex GoToPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            IArrangedLayout arrangedLayout = engine.AsArrangedLayout();
            IPageIndex prevPageIndex = GetPrevPage(engine, arrangedLayout, currentIndex);
            if(prevPageIndex == null)
            {
                return null;
            }

            PageLayoutPosition layout = GetLayout(arrangedLayout, prevPageIndex, i=>GetAutoLayout(i));
            if(layout == PageLayoutPosition.Left || layout == PageLayoutPosition.Top)
            {
                PageLayoutPosition prevLayout = GetLayout(arrangedLayout, currentIndex, i=>GetAutoLayout(i));
                if(prevLayout == PageLayoutPosition.Right)
                {
                    return GoToPrevPage(engine, prevPageIndex);
                }
            }
            else if(layout == PageLayoutPosition.Bottom)
            {
                return GoToPrevPage(engine, prevPageIndex);
            }

            // Landing on a Right page, the move steps back once more when that earlier page is
            // Left, so it ends on the left member of the pair. Example: from a Left page 6, the
            // Right page 5 is reached, and if page 4 is Left the result is 4. With no page before,
            // 5 is returned.
            if(layout == PageLayoutPosition.Right)
            {
                IPageIndex left = GetPrevPage(engine, arrangedLayout, prevPageIndex);
                if(left == null)
                {
                    return prevPageIndex;
                }

                layout = GetLayout(arrangedLayout, left, i=>GetAutoLayout(i));
                if(layout == PageLayoutPosition.Left)
                {
                    return left;
                }
            }

            return prevPageIndex;
        }

        /// <summary>
        /// Left is previous and right is next, and the Has checks follow the same mapping.
        /// </summary>
        public override IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            return GoToPrevPage(engine, currentIndex);
        }

        public override IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex)
        {
            return GoToNextPage(engine, currentIndex);
        }

        public override bool HasLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            return HasPrevPage(engine, currentIndex);
        }

        public override bool HasRightPage(IEngine engine, IPageIndex currentIndex)
        {
            return HasNextPage(engine, currentIndex);
        }

        /// <summary>
        /// Both slots start null, and the allocation follows from which slots end up set.
        /// </summary>
        protected override void GetRenderingPages(IEngine engine, IPageIndex currentIndex, out IPageIndex leftPageIndex, out IPageIndex rightPageIndex, out PageAllocate pageAllocate)
        {
            leftPageIndex = null;
            rightPageIndex = null;

            IArrangedLayout arrangedLayout = engine.AsArrangedLayout();
            PageLayoutPosition layout = GetLayout(arrangedLayout, currentIndex, i=>GetAutoLayout(i));
            // A Center page is shown alone in the left slot.
            if(layout == PageLayoutPosition.Center)
            {
                leftPageIndex = currentIndex;
                pageAllocate = PageAllocate.Center;
                return;
            }
            else if(layout == PageLayoutPosition.Right)
            {
                if(layout != PageLayoutPosition.Bottom)
                {
                    rightPageIndex = currentIndex;
                }

                // The previous page is offered for the left slot, and the flag tells IsLeftPage
                // whether the right slot is filled.
                IPageIndex prev = engine.Pager.Prev(currentIndex);
                if(IsLeftPage(arrangedLayout, prev, rightPageIndex != null))
                {
                    leftPageIndex = prev;
                }
            }
            else
            {
                // Any other position takes the left slot unless it is Bottom, and the next page is
                // offered for the right slot.
                if(layout != PageLayoutPosition.Bottom)
                {
                    leftPageIndex = currentIndex;
                }

                IPageIndex next = engine.Pager.Next(currentIndex);
                if(IsRightPage(arrangedLayout, next, leftPageIndex != null))
                {
                    rightPageIndex = next;
                }
            }

            // Both slots give Spread and only the left gives Left. Anything else, including two
            // empty slots, gives Right.
            if(leftPageIndex != null && rightPageIndex != null)
            {
                pageAllocate = PageAllocate.Spread;
            }
            else if(leftPageIndex != null)
            {
                pageAllocate = PageAllocate.Left;
            }
            else
            {
                pageAllocate = PageAllocate.Right;
            }
        }

        /// <summary>
        /// With a cover page, odd indices are left pages (index 1 is left, 0 and 2 are not).
        /// Without one, even indices are.
        /// </summary>
        protected override bool IsLeftPage(IPageIndex pageIndex)
        {
            if(HasCoverPage)
            {
                return pageIndex.PageIndex % 2 != 0;
            }
            else
            {
                return pageIndex.PageIndex % 2 == 0;
            }
        }
    }
}
