/*
 * Maps left and right page moves for left-to-right reading onto the base class's single-page
 * stepping.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal class LeftToRightTraceZoomBindingManager : TraceZoomBindingManager
    {
        /// <summary>
        /// Left is the previous page and right is the next, and the Has checks use the same
        /// mapping.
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
    }
}
