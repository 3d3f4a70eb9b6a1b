using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 하나의 페이지 데이터
    /// </summary>
    public sealed class OnePage
    {
        /// <summary>
        /// 0부터 시작하는 페이지 인덱스
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// 표시되는 페이지의 이미지
        /// </summary>
        private ImageSource _pageImage;

        /// <summary>
        /// 현제 페이지가 북마크 되었는지 여부
        /// </summary>
        private bool _isBookmark;

        /// <summary>
        /// All fields keep their defaults: index zero, no image, not bookmarked.
        /// </summary>
        public OnePage()
        {

        }

        /// <summary>
        /// 0부터 시작하는 페이지 인덱스
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// May be null until an image is assigned; nothing here loads or checks it.
        /// </summary>
        public ImageSource PageImage
        {
            get { return _pageImage; }
            set { _pageImage = value; }
        }

        /// <summary>
        /// Starts false; set independently of PageIndex, so a bookmark follows this object rather
        /// than a page number.
        /// </summary>
        public bool IsBookmark
        {
            get { return _isBookmark; }
            set { _isBookmark = value; }
        }
    }   
}
