using System;

namespace ValviZo
{
    public partial class PageListViewModel
    {
        /// <summary>
        /// Requests the page images from _nextImageIndex on, forward or backward, until as many as
        /// fit on screen (_nextLoadingIndex) have been asked for or LoadImageIsRequestPageImage
        /// says to stop.
        /// </summary>
        private void CheckLoadImage(bool isNextPage)
        {
            int count = 0;
            int index = _nextImageIndex;
            while (Math.Abs(count) < _nextLoadingIndex)
            {
                if (LoadImageIsRequestPageImage(isNextPage, ref count, ref index))
                {
                    break;
                }
            }
        }
    }
}
