/*
 * Declares the data access a book viewer depends on: left-menu thumbnails, annotation and bookmark
 * records, reading progress, per-title viewer settings and book metadata. It extends
 * IUiDispatcher, so any implementation must also provide that contract.
 */
using Info.GarbeLia.Database;

namespace GarbeLia.Two.Business
{
    public interface IViewerRepository : IUiDispatcher
    {
        /// <summary>
        /// 左端のサムネイル表示で使う情報を取得
        /// </summary>
        LeftMenuThumbnailWrapper[] GetLeftMenuThumbnails();

        /// <summary>
        /// アノテーション追加
        /// </summary>
        int AddAnnotation(AnnotationWrapper TargetAnnotationData);

        /// <summary>
        ///  アノテーション更新
        /// </summary>
        bool UpdateAnnotation(int TargetRecordID, string Comment, int Color, string MarkerText);

        int InsertAnnotationRecord(AnnotationWrapper TargetAnnotationData);

        bool SaveReadingProgress(ReadingWrapper TargetReadingData);

        /// <summary>
        /// Each per-title setter takes the title id and a single value and returns a bool result.
        /// </summary>
        bool SetZoomLevel(int TitleId, double ZoomLevel);

        bool SetMediaPosition(int TitleId, long Position);

        bool SetMediaDuration(int TitleId, long Duration);

        bool SetTurningType(int TitleId, CLI_VIEWER_TURNING_TYPE TurningType);

        /// <summary>
        /// Unlike the setters above, the last opened page is keyed by a user id string rather than
        /// a title id.
        /// </summary>
        bool SetLastOpenedPage(string UserId, int Page);

        CheckNextTitleDataWrapper CheckNextTitle(int titleId, bool isCheckSwitch, bool isCheckBook3);

        bool UpdateBookInfo(string markMemo, string memoKind, int titleId);

        bool CloseBook(int titleId);

        AnnotationWrapper[] GetAnnotationArray(int bookId);

        /// <summary>
        /// Bookmarks come back as AnnotationWrapper, the same type used for annotations.
        /// </summary>
        AnnotationWrapper[] GetBookmarkArray(int bookId);

        ReadingWrapper GetReadingInfo(int bookId);

        bool DeleteAnnotation(int annotationId);

        bool DeleteBookmark(int bookmarkId);

        BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(int bookId);

        string GetStoreItemDetailUrl(string itemId);

        System.Collections.Generic.List<ProgramWrapper> GetBibliography(string workId);

        int GetBookRating(string workId);
    }
}
