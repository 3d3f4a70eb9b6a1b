namespace ValviZo {
    public partial class BookInfoViewModel {
        /// <summary>
        /// Book format codes exchanged with the engine: the format it reports (GetBookFormat) and
        /// the kind of book the viewer reports back (WriteBookFormatId). The first commit does
        /// not hold their numbers; they are numbered in the order the callers list them.
        /// </summary>
        public enum BookFormatCode {
            None = 0,
            EPUB = 1,
            MANGA = 2,
            MSOFFICE = 3,
            PDF = 4,
            TEXT = 5,
            WALKER_COMIC = 6,
            ReflowingBook = 1,
            FixedLayoutBook = 2,
            Comic = 3,
            Document = 4,
            Media = 5,
        }

        /// <summary>
        /// Kinds of page image request; the page list asks for pages (0) and annotations (2).
        /// </summary>
        public enum PageRenderType {
            REQUEST_PAGE = 0,
            REQUEST_PAGE_THUMBNAIL = 1,
            REQUEST_ANNOTATION = 2,
        }
    }
}
