/*
 * Maps left and right page moves for right-to-left reading onto the base class's single-page
 * stepping.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models.BindingManager
{
    internal class RightToLeftTraceZoomBindingManager : TraceZoomBindingManager
    {
        /// <summary>
        /// Left is the next page and right is the previous, and the Has checks use the same
        /// mapping.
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
    }
}
