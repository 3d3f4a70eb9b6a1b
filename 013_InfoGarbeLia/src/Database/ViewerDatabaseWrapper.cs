/*
 * Opens its own database file and sends every call to a Module1 entry point with that handle.
 * Reads run unlocked. Writes run inside Locked, which holds CDatabaseLock on the database's lock
 * object for the whole call, so a method that chains several writes finishes them all before
 * another locked write starts. Alias methods only forward to another method, so they take the lock
 * once, inside the method they call.
 */
using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// The viewers' side of the library database: annotations, bookmarks, reading state and the
	/// neighbouring titles of a book. The three viewers name some calls differently; those names lead
	/// to the same entry points.
	/// </summary>
	public class ViewerDatabaseWrapper : CCommonWrapper, IDisposable
	{
		private CDatabaseWrapper db;

		public ViewerDatabaseWrapper(string dbPath)
		{
			db = new CDatabaseWrapper(dbPath);
		}

		private T Locked<T>(Func<T> write)
		{
			using (new CDatabaseLock(db.GetLockObject()))
			{
				return write();
			}
		}

		/// <summary>
		/// The bool picks the record kind: false for annotations, true for bookmarks.
		/// </summary>
		public AnnotationWrapper[] getAnnotationArray(int bookId) => Module1.GetAnnotations(db.p(), bookId, false);

		public AnnotationWrapper[] getBookmarkArray(int bookId) => Module1.GetAnnotations(db.p(), bookId, true);

		public AnnotationWrapper getAnnotation(int annotationId) => Module1.GetAnnotation(db.p(), annotationId);

		public string[] getFilePath(int bookId) => Module1.GetFilePath(db.p(), bookId);

		public ReadingWrapper getReadingInfo(int bookId) => Module1.GetReadingInfo(db.p(), bookId);

		public LeftMenuThumbnailWrapper[] getLeftMenuThumbnailArray() => Module1.GetLeftMenuThumbnailArray(db.p());

		public BookAuthorAndPublisherWrapper getBookAuthorAndPublisher(int bookId) => Module1.GetBookAuthorAndPublisher(db.p(), bookId);

		/// <summary>
		/// The third argument gives the direction: 1 checks the next title, -1 the one before.
		/// </summary>
		public CheckNextTitleDataWrapper isExistsNextTitle(int bookId) => Module1.CheckNeighbourTitle(db.p(), bookId, 1);

		public CheckNextTitleDataWrapper isExistsBeforeTitle(int bookId) => Module1.CheckNeighbourTitle(db.p(), bookId, -1);

		/// <summary>When a book is closed: true while it is still in the library.</summary>
		public bool checkJsonFile(int bookId) => Module1.GetBookInformation(db.p(), bookId) != null;

		public bool deleteAnnotation(int annotationId) => Locked(() => Module1.DeleteAnnotation(db.p(), annotationId));

		public bool deleteBookmark(int bookmarkId) => deleteAnnotation(bookmarkId);

		public int insertAnnotation(AnnotationWrapper annotation) => Locked(() => Module1.InsertAnnotation(db.p(), annotation));

		public int addAnnotation(AnnotationWrapper annotation) => insertAnnotation(annotation);

		/// <summary>
		/// Sets markType on the caller's own object before storing it, so the passed annotation
		/// stays marked as a bookmark even if the insert fails.
		/// </summary>
		public int insertBookmark(AnnotationWrapper bookmark)
		{
			bookmark.markType = CLI_ANNOTATION_TYPE.BOOKMARK;
			return insertAnnotation(bookmark);
		}

		/// <summary>
		/// This overload writes the whole object and returns an int. The overload below changes
		/// only body, end index and update date, and returns a bool.
		/// </summary>
		public int updateAnnotation(AnnotationWrapper annotation) => Locked(() => Module1.SaveAnnotation(db.p(), annotation));

		public int updateBookmark(AnnotationWrapper bookmark) => updateAnnotation(bookmark);

		public bool updateAnnotation(int annotationId, string body, long endIndex, string updateDate) => Locked(() => Module1.UpdateAnnotation(db.p(), annotationId, body, endIndex, updateDate));

		public bool updateReadingInfo(ReadingWrapper reading) => Locked(() => Module1.SaveReading(db.p(), reading));

		public bool updateReadingProperty(ReadingWrapper reading) => updateReadingInfo(reading);

		public bool updateReadProgress(int bookId, double progress) => Locked(() => Module1.SetReading(db.p(), bookId, "progress", progress));

		/// <summary>
		/// Both writes run under one lock. Because &amp;&amp; stops at the first false, a failed
		/// last_index write means the last-read time is not stamped and the result is false.
		/// </summary>
		public bool updateLastRead(int bookId, long index) => Locked(() => Module1.SetReading(db.p(), bookId, "last_index", index) && Module1.SetLastRead(db.p(), bookId, Module1.Now()));

		/// <summary>
		/// Moves only last_index and leaves the last-read time as it was.
		/// </summary>
		public bool updateLastReadForReBook(int bookId, long index) => Locked(() => Module1.SetReading(db.p(), bookId, "last_index", index));

		/// <summary>
		/// The turning type is stored as its int value.
		/// </summary>
		public bool updateLastTurning(int bookId, CLI_VIEWER_TURNING_TYPE turning) => Locked(() => Module1.SetReading(db.p(), bookId, "last_turning", (int)turning));

		/// <summary>
		/// A double argument selects this overload, which sets zoom exactly as updateBookUpdateInfo
		/// does.
		/// </summary>
		public bool updateLastTurning(int bookId, double zoom) => updateBookUpdateInfo(bookId, zoom);

		public bool updateBookUpdateInfo(int bookId, double zoom) => Locked(() => Module1.SetReading(db.p(), bookId, "zoom", zoom));

		public bool updateBookUpdateInfoColrs(int bookId, long position) => Locked(() => Module1.SetReading(db.p(), bookId, "media_position", position));

		/// <summary>The last page shown: the reading position that getReadingInfo gives back as lastIndex.</summary>
		public bool updateBookLastDispInfo(int bookId, long index) => Locked(() => Module1.SetReading(db.p(), bookId, "last_index", index));

		/// <summary>
		/// lastRead picks the field: true stamps the last-read time with time, and false stores
		/// time as insert_date. For example, (5, t, false) writes insert_date for book 5.
		/// </summary>
		public bool updateInsertDatetime(int bookId, long time, bool lastRead) =>
			Locked(() => lastRead ? Module1.SetLastRead(db.p(), bookId, time) : Module1.SetReading(db.p(), bookId, "insert_date", time));

		/// <summary>
		/// The three fields are written in order, and &amp;&amp; stops at the first failure. This
		/// method does not undo earlier writes, so a false result can leave local_data changed
		/// while metadata_id and metadata_url are untouched.
		/// </summary>
		public bool updateBookLocalDataTwo(int bookId, string localData, int metadataId, string metadataUrl) =>
			Locked(() => Module1.SetReading(db.p(), bookId, "local_data", localData) && Module1.SetReading(db.p(), bookId, "metadata_id", metadataId) && Module1.SetReading(db.p(), bookId, "metadata_url", metadataUrl));

		public bool updateRevision(string contentsId, int revision) => Locked(() => Module1.UpdateRevision(db.p(), contentsId, revision));

		public void Dispose()
		{
			db.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
