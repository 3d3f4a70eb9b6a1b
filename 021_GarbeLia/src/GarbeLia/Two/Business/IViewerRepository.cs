/*
 * Declares the viewer's persistence operations on top of IActionRunner: reading position and
 * state, annotations, bookmarks, zoom, page-turning type and moving to a neighbouring title. Most
 * of them take an int book id and exchange Database wrapper types.
 */
using Info.GarbeLia.Database;

namespace GarbeLia.Two.Business
{
	/// <summary>
	/// Viewer用のリポジトリ
	/// </summary>
	public interface IViewerRepository : IActionRunner
	{
		LeftMenuThumbnailWrapper[] GetLeftMenuThumbnails();

		/// <summary>
		/// Returns an int, unlike the bool the position and setting writes report.
		/// </summary>
		int AddAnnotation(AnnotationWrapper annot);

		bool SaveLocation(int bookId, string bookPath, int pageIndex, string position);

		int SaveAnnotation(AnnotationWrapper annot);

		bool SaveReadingState(ReadingWrapper reading);

		/// <summary>
		/// Takes memoOrder as its key rather than a book id.
		/// </summary>
		bool SetZoomLevel(int memoOrder, double alpha);

		bool SetPosition(int bookId, long bookmarkPosition);

		bool SetLastReadTime(int bookId, long time);

		bool SetTurningType(int viewerSetting_id, CLI_VIEWER_TURNING_TYPE currentTurningType);

		bool MarkPage(string BookFullPath, int magnification);

		/// <summary>
		/// isPrevious and isLibraryView are passed along with myBookId to choose the neighbouring
		/// title to check.
		/// </summary>
		CheckNextTitleDataWrapper CheckNextTitle(int myBookId, bool isPrevious, bool isLibraryView);

		bool ImportBookmark(string zenkanPath, string bookFullPath, int viewerSetting_id);

		bool CloseBook(int cloudId);

		AnnotationWrapper[] GetAnnotationArray(int bookId);

		AnnotationWrapper[] GetBookmarkArray(int bookId);

		ReadingWrapper GetReadingInfo(int bookId);

		bool DeleteAnnotation(int annotationId);

		bool DeleteBookmark(int bookmarkId);

		BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(int bookId);

		bool UpdateLastIndex(int bookId, long lastIndex);
	}
}
