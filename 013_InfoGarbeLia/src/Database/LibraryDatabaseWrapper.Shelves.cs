/*
 * Opens the library database once and keeps its handle in libPtr_, which p() hands to every
 * Module1 entry point. Reads go straight to the native side. Writes go through Locked, so each
 * write holds the database's lock object for exactly one native call, and locked writes on one
 * lock object run one at a time. imq is the teardown: it disposes the database and clears both
 * fields.
 */
using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// The rest of the library wrapper that its callers use: opening, the handle, bookshelves, shelves,
	/// books, smart bookshelves and the secret-shelf password. Writes hold the database lock like the
	/// methods beside them.
	/// </summary>
	public partial class LibraryDatabaseWrapper
	{
		/// <summary>
		/// The handle is read once here and cached; p() returns this cached value rather than
		/// asking db again.
		/// </summary>
		public LibraryDatabaseWrapper(string dbPath)
		{
			db = new CDatabaseWrapper(dbPath);
			libPtr_ = db.p();
		}

		internal IntPtr p()
		{
			return (IntPtr)libPtr_;
		}

		/// <summary>
		/// Because of the null check, the first call closes the file and nulls db and libPtr_, and
		/// later calls do nothing.
		/// </summary>
		private void imq()
		{
			if (db != null)
			{
				db.Dispose();
				db = null;
				libPtr_ = null;
			}
		}

		/// <summary>
		/// Holds CDatabaseLock for the length of one write and releases it on return or exception.
		/// Monitor is re-entrant, so a locked write may call another locked method on the same
		/// thread without blocking.
		/// </summary>
		private T Locked<T>(Func<T> write)
		{
			using (new CDatabaseLock(db.GetLockObject()))
			{
				return write();
			}
		}

		/// <summary>Where the wallpapers that belong to this program are served from.</summary>
		public static string getLocalWallpaper()
		{
			// The two parts are joined exactly as they are, with no separator added. Any slash
			// between domain and path must therefore come from one of the two values.
			return NativeInitializerWrapper.getWallpaperUrlDomain() + NativeInitializerWrapper.getWallpaperUrlPath();
		}

		public BookShelfWrapper[] getBookShelfArray(bool includeLocked) => Module1.GetBookShelfArray(p(), includeLocked);

		public BookShelfWrapper getBookShelf(int bookShelfId) => Module1.GetBookShelf(p(), bookShelfId);

		public SmartBookShelfWrapper[] getSmartBookShelfArray() => Module1.GetSmartBookShelfArray(p());

		public ShelfWrapper[] getShelfArray(int bookShelfId, int includeBook, int includeNotUseShelf) => Module1.GetShelfArray(p(), bookShelfId, includeBook, includeNotUseShelf);

		public ShelfSectionWrapper[] getSectionArray(int bookShelfId, CLI_SMART_SECTION section, int start, int count) => Module1.GetSectionArray(p(), bookShelfId, section);

		public BmsBookShelfWrapper[] getBmsBookshelfArray(int bookShelfId) => Module1.GetBmsBookshelfArray(p(), bookShelfId);

		public BmsShelfWrapper[] getBmsShelfArray(int bookShelfId, int includeNotUseBookShelf) => Module1.GetBmsShelfArray(p(), bookShelfId, includeNotUseBookShelf);

		public BookPositionWrapper getBookPosition(int bookShelfId) => Module1.GetBookPosition(p(), bookShelfId);

		public BookWrapper[] getBookArrayEx(int shelfId, int includeIndexDeleted, int includeShelvesNotDeleted) => Module1.GetBookArrayEx(p(), shelfId, includeIndexDeleted, includeShelvesNotDeleted);

		public BookWrapper[] getSmartBookArrayEx(int bookShelfId, CLI_SMART_SECTION section, int sectionIndex, int start, int count) => Module1.GetSmartBookArrayEx(p(), bookShelfId, section, sectionIndex);

		public BookWrapper[] getBookArrayByBookshelf(int bookShelfId) => Module1.GetBookArrayByBookshelf(p(), bookShelfId);

		public BookWrapper[] getBookArrayOfSeries(int seriesId) => Module1.GetBookArrayOfSeries(p(), seriesId);

		public BookWrapper[] getNotBuyingBooks(bool includeNotUseShelf) => Module1.GetNotBuyingBooks(p(), includeNotUseShelf);

		public BookWrapper[] getReservationBookArray() => Module1.GetReservationBooks(p(), "", 0);

		public BookWrapper[] getReservationBookArrayForBookshelf(int bookShelfId) => Module1.GetReservationBooks(p(), " AND s.bookshelf_id = @p0", bookShelfId);

		public BookWrapper[] getReservationBookArrayForShelf(int shelfId) => Module1.GetReservationBooks(p(), " AND b.shelf_id = @p0", shelfId);

		public BookWrapper[] getSearchResultBookArray(string text) => Module1.GetSearchResultBookArray(p(), text);

		public BookWrapper getBookInformation(int bookId) => Module1.GetBookInformation(p(), bookId);

		public LibraryProgramDetailWrapper getLibraryProgramDetail(int bookId) => Module1.GetLibraryProgramDetail(p(), bookId);

		public BookDetail4AllWrapper[] getBookDetailAll() => Module1.GetBookDetailAll(p());

		public GenreWrapper[] getGenreArray() => Module1.GetGenreArray(p());

		public PreferenceLibraryInformationWrapper getPreferenceLibraryInformation() => Module1.GetPreferenceLibraryInformation(p());

		public string getProgramId(int bookId) => Module1.GetBookText(p(), "program_id", bookId);

		public string getSyncId(int bookId) => Module1.GetBookText(p(), "sync_id", bookId);

		public int getBookIdByFilePath(string filePath) => Module1.GetBookIdByFilePath(p(), filePath);

		public int hasBookWithUrl(string url) => Module1.HasBookWithUrl(p(), url);

		public string createSeriesShelfName(int seriesId) => Module1.CreateSeriesShelfName(p(), seriesId);

		public string getSearchConditionJson(int bookShelfId) => Module1.GetSearchConditionJson(p(), bookShelfId);

		/// <summary>
		/// Turns the JSON text that getSearchConditionJson returns back into a condition object. It
		/// does not touch the database, so it takes no lock.
		/// </summary>
		public SmartSearchConditionWrapper getSearchConditionClass(string json) => Module1.FromJson<SmartSearchConditionWrapper>(json);

		/// <summary>
		/// The preview size is the length of what Match returns for the condition, so it comes from
		/// a full match rather than from a stored count.
		/// </summary>
		public int getSmartBookShelfPreviewCount(SmartSearchConditionWrapper condition) => Module1.Match(p(), condition).Length;

		/// <summary>
		/// Checking runs without the lock, whereas registSecretPassword, which stores a password,
		/// holds it.
		/// </summary>
		public bool checkSecretPassword(string password) => Module1.CheckSecretPassword(p(), password);

		public bool registSecretPassword(string password) => Locked(() => Module1.RegistSecretPassword(p(), password));

		/// <summary>
		/// Like the other writes, this returns what the native call reports, here an int rather
		/// than a success flag.
		/// </summary>
		public int registShelfBase(int bookShelfId, int position, string name) => Locked(() => Module1.RegistShelfBase(p(), bookShelfId, position, name));

		public bool updateShelfName(int shelfId, string name) => Locked(() => Module1.UpdateShelfName(p(), shelfId, name));

		public bool updateShelfPosition(int[] shelfIds, int destPosition, int shelfType, bool reverse) => Locked(() => Module1.UpdateShelfPosition(p(), shelfIds, destPosition, shelfType, reverse));

		public bool sortShelf(int bookShelfId, int sortType) => Locked(() => Module1.SortShelf(p(), bookShelfId, sortType));

		public bool updateBookPosition(int[] bookIds, int count, int shelfId, int position) => Locked(() => Module1.UpdateBookPosition(p(), bookIds, count, shelfId, position));

		public bool createSeriesShelf(int bookShelfId, int unnecessaryFlag, int shelfPosition, string shelfName) => Locked(() => Module1.CreateSeriesShelf(p(), bookShelfId, unnecessaryFlag, shelfPosition, shelfName));

		public bool updateDownloadUrl(int bookId, string url, bool sample) => Locked(() => Module1.UpdateDownloadUrl(p(), bookId, url, sample));

		public bool updateEvaluation(int bookId, int point, string comment, int forceResend) => Locked(() => Module1.UpdateEvaluation(p(), bookId, point, comment, forceResend));

		public int registSmartBookShelfBase(SmartSearchConditionWrapper condition, string name, BookShelfBackgroundDataWrapper backgroundData, bool isDefault) =>
			Locked(() => Module1.RegistSmartBookShelfBase(p(), condition, name, backgroundData, isDefault));

		public bool updateSmartBookShelf(int bookShelfId, SmartSearchConditionWrapper condition, string filePath) => Locked(() => Module1.UpdateSmartBookShelf(p(), bookShelfId, condition));

		public bool updateSmartBookShelfName(int bookShelfId, string name) => Locked(() => Module1.UpdateSmartBookShelfName(p(), bookShelfId, name));
	}
}
