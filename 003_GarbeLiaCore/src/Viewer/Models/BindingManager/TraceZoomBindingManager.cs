/*
 * Steps one page at a time for trace zoom, passing over any page the engine reports as the second
 * page of a spread. When the engine is not ITraceZoomable, no page counts as a second page, and
 * stepping follows the pager unchanged. The Has checks and the GoTo moves share the same skip
 * rule, so a GoTo returns null exactly when its Has check fails.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal abstract class TraceZoomBindingManager : SinglePageBindingManager
    {
        /// <summary>
        /// At most one page is skipped. Example: if page 5 is the second page of a spread, stepping
        /// forward from 4 returns 6.
        /// </summary>
        public override IPageIndex GoToNextPage(IEngine engine, IPageIndex currentIndex)
        {
            if(!HasNextPage(engine, currentIndex))
            {
                return null;
            }

            IPageIndex next = engine.Pager.Next(currentIndex);
            if(IsSpreadSecond(engine, next))
            {
                next = engine.Pager.Next(next);
            }

            return next;
        }

        public override IPageIndex GoToPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            if(!HasPrevPage(engine, currentIndex))
            {
                return null;
            }

            IPageIndex prev = engine.Pager.Prev(currentIndex);
            if(IsSpreadSecond(engine, prev))
            {
                prev = engine.Pager.Prev(prev);
            }
            return prev;
        }

        /// <summary>
        /// A next page that is a spread's second page counts only when another page follows it,
        /// because GoToNextPage would step past it.
        /// </summary>
        public override bool HasNextPage(IEngine engine, IPageIndex currentIndex)
        {
            if(engine == null)
            {
                return false;
            }

            if(!engine.Pager.HasNext(currentIndex))
            {
                return false;
            }

            IPageIndex next = engine.Pager.Next(currentIndex);
            return (!IsSpreadSecond(engine, next) || engine.Pager.HasNext(next));
        }

        public override bool HasPrevPage(IEngine engine, IPageIndex currentIndex)
        {
            if(engine == null)
            {
                return false;
            }

            if(!engine.Pager.HasPrev(currentIndex))
            {
                return false;
            }
            
            IPageIndex prev = engine.Pager.Prev(currentIndex);
            return (!IsSpreadSecond(engine, prev) || engine.Pager.HasPrev(prev));
        }

        /// <summary>
        /// Returns true only when the engine is ITraceZoomable and IsSpreadPage confirms both the
        /// spread and the second position. A null engine or page gives false.
        /// </summary>
        private bool IsSpreadSecond(IEngine engine, IPageIndex pageIndex)
        {
            if(engine == null || pageIndex == null)
            {
                return false;
            }

            ITraceZoomable traceZoomable = engine as ITraceZoomable;
            if(traceZoomable == null)
            {
                return false;
            }

            bool isSecond;
            if(traceZoomable.IsSpreadPage(pageIndex, out isSecond) && isSecond)
            {
                return isSecond;
            }
            else
            {
                return false;
            }
        }
    }
}
