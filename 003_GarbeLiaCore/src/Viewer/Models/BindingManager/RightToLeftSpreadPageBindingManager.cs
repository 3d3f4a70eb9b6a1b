/*
 * Navigates and lays out two-page spreads for books read right to left, mirroring the
 * left-to-right manager. Next and previous moves take a neighbouring page from the base class,
 * then use layout positions to skip pages that pair with the current one, recursing until a page
 * qualifies or none remains. Left is next and right is previous. GetRenderingPages fills both
 * slots and picks an allocation, and the cover-page flag sets which indices count as left pages.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal class RightToLeftSpreadPageBindingManager : SpreadPageBindingManager
    {
        public RightToLeftSpreadPageBindingManager(bool hasCoverPage) : base(hasCoverPage)
        {
        }

        /// <summary>
        /// A null from GetNextPage gives null. A Left or Top page after a Right current page is
        /// skipped by recursing, and any Bottom page is always skipped, so the result can still be
        /// null further on.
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
            if(layout == PageLayoutPosition.Left || layout == PageLayoutPosition.Top)
            {
                PageLayoutPosition prevLayout = GetLayout(arrangedLayout, currentIndex, i=>GetAutoLayout(i));
                if(prevLayout == PageLayoutPosition.Right)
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
        /// A Right or Top page before a Left current page, or any Bottom page, is skipped by
        /// recursion.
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
            if(layout == PageLayoutPosition.Right || layout == PageLayoutPosition.Top)
            {
                PageLayoutPosition prevLayout = GetLayout(arrangedLayout, currentIndex, i=>GetAutoLayout(i));
                if(prevLayout == PageLayoutPosition.Left)
                {
                    return GoToPrevPage(engine, prevPageIndex);
                }
            }
            else if(layout == PageLayoutPosition.Bottom)
            {
                return GoToPrevPage(engine, prevPageIndex);
            }

            // Landing on a Left page, the move steps back once more when that earlier page is
            // Right, so it ends on the right member of the pair. Example: from a Right page 6, the
            // Left page 5 is reached, and if page 4 is Right the result is 4.
            if(layout == PageLayoutPosition.Left)
            {
                IPageIndex right = GetPrevPage(engine, arrangedLayout, prevPageIndex);
                if(right == null)
                {
                    return prevPageIndex;
                }

                layout = GetLayout(arrangedLayout, right, i=>GetAutoLayout(i));
                if(layout == PageLayoutPosition.Right)
                {
                    return right;
                }
            }
        
            return prevPageIndex;
        }

        /// <summary>
        /// Reading right to left makes left the next page and right the previous page, and the Has
        /// checks follow suit.
        /// </summary>
        public override IPageIndex GoToLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            return GoToNextPage(engine, currentIndex);
        }

        public override IPageIndex GoToRightPage(IEngine engine, IPageIndex currentIndex)
        {
            return GoToPrevPage(engine, currentIndex);
        }

        public override bool HasLeftPage(IEngine engine, IPageIndex currentIndex)
        {
            return HasNextPage(engine, currentIndex);
        }

        public override bool HasRightPage(IEngine engine, IPageIndex currentIndex)
        {
            return HasPrevPage(engine, currentIndex);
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

                // The next page, not the previous one, is offered for the left slot, because the
                // later page sits on the left here.
                IPageIndex next = engine.Pager.Next(currentIndex);
                if(IsLeftPage(arrangedLayout, next, rightPageIndex != null))
                {
                    leftPageIndex = next;
                }
            }
            else
            {
                // Any other position takes the left slot unless it is Bottom, and the previous
                // page is offered for the right slot.
                if(layout != PageLayoutPosition.Bottom)
                {
                    leftPageIndex = currentIndex;
                }

                IPageIndex prev = engine.Pager.Prev(currentIndex);
                if(IsRightPage(arrangedLayout, prev, leftPageIndex != null))
                {
                    rightPageIndex = prev;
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
        /// The parity is the reverse of left-to-right. With a cover page, even indices are left
        /// pages (0 and 2 are, 1 is not). Without one, odd indices are.
        /// </summary>
        protected override bool IsLeftPage(IPageIndex pageIndex)
        {
            if(HasCoverPage)
            {
                return pageIndex.PageIndex % 2 == 0;
            }
            else
            {
                return pageIndex.PageIndex % 2 != 0;
            }
        }
    }
}
