/*
 * Opens its own database file through CDatabaseWrapper and passes that handle to the Module1 entry
 * points. Reads call straight through. Every write goes through Locked, so it runs while
 * CDatabaseLock holds the database's lock object. Dispose closes the file.
 */
using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Programs bought or imported into the library, their files and download state.
	/// </summary>
	public class CommonDatabaseWrapper : CCommonWrapper, IDisposable
	{
		private CDatabaseWrapper db;

		public CommonDatabaseWrapper(string dbPath)
		{
			db = new CDatabaseWrapper(dbPath);
		}

		/// <summary>
		/// Runs one write under the lock and hands back its result. The using block releases the
		/// lock on return and also when write throws.
		/// </summary>
		private T Locked<T>(Func<T> write)
		{
			using (new CDatabaseLock(db.GetLockObject()))
			{
				return write();
			}
		}

		public bool insertProgram(ProgramDetailWrapper program) => Locked(() => Module1.InsertProgram(db.p(), program));

		public BookAttributeWrapper getBookAttribute(int bookId) => Module1.GetBookAttribute(db.p(), bookId);

		/// <summary>
		/// The null-conditional chain turns a missing attribute into -1 instead of an exception, so
		/// -1 means getBookAttribute found nothing for bookId.
		/// </summary>
		public int getAttributeId(int bookId) => getBookAttribute(bookId)?.attributeId ?? -1;

		public bool changingFileDownload(BookAttributeWrapper attribute, bool isDownload) => Locked(() => Module1.ChangingFileDownload(db.p(), attribute, isDownload));

		public bool changingFileDownload(int bookId, string url) => Locked(() => Module1.ChangingFileDownload(db.p(), bookId, url));

		public bool updateAttribute(int attributeId, string value, bool enabled) => Locked(() => Module1.UpdateAttribute(db.p(), attributeId, value, enabled));

		public bool setDownloadStatus(int bookId, CLI_DOWNLOAD_STATUS status) => Locked(() => Module1.SetDownloadStatus(db.p(), bookId, status));

		/// <summary>
		/// InsertNews returns nothing, so the lambda returns true only to fit Locked's
		/// Func&lt;T&gt;, and the value is dropped.
		/// </summary>
		public void insertNews(int newsId, int kind, string title, string body, string url, int purchaseCount, int isDownloaded) =>
			Locked(() => { Module1.InsertNews(db.p(), newsId, kind, title, body, url, purchaseCount, isDownloaded); return true; });

		public int getBookIdByProductId(string productId) => Module1.GetBookIdByProductId(db.p(), productId);

		public string getProgramId(int bookId) => Module1.GetBookText(db.p(), "program_id", bookId);

		public string getItemId(int bookId) => Module1.GetBookText(db.p(), "item_id", bookId);

		public string getTitleId(int bookId) => Module1.GetBookText(db.p(), "title_id", bookId);

		public string getBookTitle(int bookId) => Module1.GetBookText(db.p(), "title", bookId);

		public string getThumbnailPath(int bookId) => Module1.GetBookText(db.p(), "thumbnail_path", bookId);

		public void Vacuum() => Locked(() => { Module1.Vacuum(db.p()); return true; });

		public void Dispose()
		{
			db.Dispose();
			GC.SuppressFinalize(this);
		}
	}
}
