/*
 * Exposes managed methods that each forward to a Module1 function, in most cases passing the
 * result of p() as the first argument. The update, delete and register methods first build a
 * CDatabaseLock from db's lock object and dispose it in a finally block. The other methods call
 * Module1 directly. db must therefore be set before any locked method runs, and ForceCloseDatabase
 * clears it. cleanBackgroundURL is the only purely managed step: it strips display parameters from
 * a background URL with a regex.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Info.GarbeLia.Database
{
	public partial class LibraryDatabaseWrapper : CCommonWrapper, IDisposable
	{
		/// <summary>
		/// Supplies the lock object for every locked method, and the p() value handed to hky when
		/// force-closing. It is null after ForceCloseDatabase, and from then on db.GetLockObject()
		/// throws NullReferenceException in any locked method.
		/// </summary>
		private CDatabaseWrapper db;

		/// <summary>
		/// Held as a boxed ValueType. The only code here that touches it is ForceCloseDatabase,
		/// which resets it to null together with db.
		/// </summary>
		private ValueType libPtr_;

		/// <summary>
		/// Runs the same imq call as Dispose(bool).
		/// </summary>
		private void Destroy()
		{
			imq();
		}

		/// <summary>
		/// When db is already null, the method returns without doing anything, so a second call is
		/// a no-op. Otherwise hky receives db.p() while db is still undisposed, db is then
		/// disposed, and finally both fields are cleared.
		/// </summary>
		public unsafe void ForceCloseDatabase()
		{
			IDisposable disposable;
			CDatabaseWrapper cDatabaseWrapper = db;
			if (cDatabaseWrapper != null)
			{
				Module1.hky(cDatabaseWrapper.p());
				disposable = db;
				if (disposable != null)
				{
					disposable.Dispose();
				}
				db = null;
				libPtr_ = null;
			}
		}

		/// <summary>
		/// The value from p() is discarded, and hnk is called with no arguments.
		/// </summary>
		public unsafe int getErrCode()
		{
			p();
			return Module1.hnk();
		}

		/// <summary>
		/// Like the other plain getters here, this runs without taking a CDatabaseLock.
		/// </summary>
		public unsafe int getPurchaseDeviceType(int bookId)
		{
			return Module1.hox(p(), bookId);
		}

		public unsafe int getShelfIndex(int shelfId)
		{
			return Module1.hog(p(), shelfId);
		}

		public unsafe int getDefaultBookShelfID()
		{
			return Module1.hnu(p());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteBookBase(int bookId, [MarshalAs(UnmanagedType.U1)]bool fileOnly, [MarshalAs(UnmanagedType.U1)] bool fileDelete, [MarshalAs(UnmanagedType.U1)]  bool commit)
		{
			// All locked methods below share this pattern. The lock is built from
			// db.GetLockObject() inside the try, the Module1 result is stored, and the finally
			// disposes the lock whether the call returns or throws. The result is returned only
			// after that disposal.
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// fileOnly, fileDelete and commit are passed through to hoo unchanged.
				result = Module1.hoo(p(), bookId, fileOnly, fileDelete, commit);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteBook(int bookId, [MarshalAs(UnmanagedType.U1)] bool fileOnly)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// Unlike deleteBookBase, this calls hop and fixes the last argument to true.
				result = Module1.hop(p(), bookId, fileOnly,true);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteBookNotEncript(int bookId, [MarshalAs(UnmanagedType.U1)] bool fileOnly)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// hoq receives only bookId and fileOnly, with no commit or delete flag.
				result = Module1.hoq(p(), bookId, fileOnly);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateThumbnailSize(int bookId, int height, int width, CLI_THUMBNAIL_USE_TYPE type)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// The enum cast converts by underlying number. Each CLI_THUMBNAIL_USE_TYPE member
				// must therefore share its value with the matching THUMBNAIL_USE_TYPE member, and
				// a value with no match is passed through unchecked.
				result = Module1.hpo(p(), bookId, height, width, (THUMBNAIL_USE_TYPE)type);
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateDisplayMode(int bookId, CLI_THUMBNAIL_DISPLAY_MODE mode)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// The same numeric-value cast rule applies here, between the two display-mode
				// enums.
				result = Module1.hnv(p(), bookId, (THUMBNAIL_DISPLAY_MODE)mode);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteShelf(int shelfId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hoe(p(), shelfId);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool registShelfRenew(int bookshelfid, [MarshalAs(UnmanagedType.U1)] bool defaultBookShelf, [MarshalAs(UnmanagedType.U1)] bool commit)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hod(p(), bookshelfid, defaultBookShelf, commit);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool registDefaultBookShelf([MarshalAs(UnmanagedType.U1)] bool commit)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// hnq receives only the commit flag besides p().
				result = Module1.hnq(p(), commit);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		/// <summary>
		/// The passed object is changed in place and nothing is returned. A null or empty
		/// backgroundUrl is left as it is, while a null getBSBD throws NullReferenceException on
		/// the first line.
		/// </summary>
		public void cleanBackgroundURL(BookShelfBackgroundDataWrapper getBSBD)
		{
			string backgroundUrl = getBSBD.backgroundUrl;
			if (!string.IsNullOrEmpty(backgroundUrl))
			{
				// Removes each ?type= or &type= followed by one digit, together with whichever of
				// &rgb=, &name=, &labelFontColor=, &lineColor= and &fontColor= follow it directly
				// in that order, ignoring case. For example, bg.png?type=1&rgb=FF00AA&name=wood
				// becomes bg.png. bg.png?type=2&foo=3 becomes bg.png&foo=3, because &foo matches
				// no optional group.
				string text= new Regex("(((\\?|&)type=[0-9])(&rgb=[0-9A-F]*)?(&name=[^&?]+)?(&labelFontColor=[0-9A-F]*)?(&lineColor=[0-9A-F]*)?(&fontColor=[0-9A-F]*)?)", RegexOptions.IgnoreCase).Replace(backgroundUrl, "");
				getBSBD.backgroundUrl = text;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateBookShelfDisplayType(int bookShelfId, CLI_BOOKSHELF_DISPLAY_TYPE type)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// The same numeric cast rule applies from CLI_BOOKSHELF_DISPLAY_TYPE to
				// BOOKSHELF_DISPLAY_TYPE.
				result = Module1.hnz(p(), bookShelfId, (BOOKSHELF_DISPLAY_TYPE)type);
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfDisplayType(int bookShelfId, CLI_BOOKSHELF_DISPLAY_TYPE type)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// Same call shape as updateBookShelfDisplayType, but routed to hqw instead of hnz.
				result = Module1.hqw(p(), bookShelfId, (BOOKSHELF_DISPLAY_TYPE)type);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSecretStatus(int bookshelfId, [MarshalAs(UnmanagedType.U1)] bool secret)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hpx(p(), bookshelfId, secret);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateBookshelfPosition(int bookShelfId, int destPosition)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hnx(p(), bookShelfId, destPosition);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool registBookShelfId4Shelf()
		{
			// Runs without a CDatabaseLock, unlike the other regist methods in this class.
			return Module1.hoj(p());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteSmartBookShelf(int bookshelfId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hqi(p(), bookshelfId);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfPosition(int bookShelfId, int destPosition)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hqv(p(), bookShelfId, destPosition);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfAll()
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// hqr takes nothing but p(), so every smart bookshelf is handled in this one
				// locked call.
				result = Module1.hqr(p());
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfSpecify(int bookShelfId, [MarshalAs(UnmanagedType.U1)] bool commit)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hqs(p(), bookShelfId, commit);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfSpecify(int bookShelfId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// This overload calls hqs without a commit argument, whereas the overload above
				// passes commit explicitly.
				result = Module1.hqs(p(), bookShelfId);
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool deleteBookShelf(int bookShelfId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hnr(p(), bookShelfId);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		public unsafe long getBooksFileSizeAll()
		{
			// The long return type lets the managed total exceed int range.
			return Module1.hpa(p());
		}

		public unsafe int getFileStatus(int bookId)
		{
			return Module1.hpb(p(), bookId);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool registPresetSmartBookShelfs([MarshalAs(UnmanagedType.U1)] bool commit)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// Presets are registered under the lock, with commit passed through unchanged.
				result = Module1.hqg(p(), commit);
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateBookShelfLastReadingData(int bookShelfId, int lastShelfIndex, int lastBookPosition, int lastBookId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hoa(p(), bookShelfId, lastShelfIndex, lastBookPosition, lastBookId);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateShelfLastReadingData(int shelfId, int lastBookPosition, int lastBookId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hok(p(), shelfId, lastBookPosition, lastBookId);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateSmartBookShelfLastReadingData(int bookShelfId, CLI_SMART_SECTION lastSectionType, int lastSectionIndex, int lastSectionOrder, int lastBookId)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// Applies the same numeric cast rule from CLI_SMART_SECTION to SMART_SECTION. The
				// four ints are forwarded unchanged.
				result = Module1.hqx(p(), bookShelfId, (SMART_SECTION)lastSectionType, lastSectionIndex, lastSectionOrder, lastBookId);
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool isReadingLimitOver(int bookId)
		{
			// Both limit checks run without the lock, unlike the updateReadingLimit and
			// updateRedownloadLimit writers.
			return Module1.hpz(p(), bookId);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool isRedownloadLimitOver(int bookId)
		{
			return Module1.hqa(p(), bookId);
		}

		public unsafe int existLimitedContent()
		{
			return Module1.hqb(p());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateRedownloadLimit(int bookId, long limit, long notify)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// limit and notify are 64-bit values forwarded unchanged.
				result = Module1.hqc(p(), bookId, limit, notify);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool updateReadingLimit(int bookId, long limit, long notify)
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				result = Module1.hqd(p(), bookId, limit, notify);
			}
			finally
			{

				cDatabaseLock.Dispose();
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool isExistsSecretPassword()
		{
			return Module1.hpu(p());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool resetSecretPasswordAndFlags()
		{
			CDatabaseLock cDatabaseLock = null;
			bool result;
			try
			{
				CDatabaseLock cDatabaseLock2 = (cDatabaseLock = new CDatabaseLock(db.GetLockObject()));
				// Unlike the isExistsSecretPassword check, the reset runs under the lock.
				result = Module1.hpy(p());
			}
			finally
			{
				cDatabaseLock.Dispose();
			}
			return result;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// imq runs whether disposing is true or false, which is the same step Destroy takes.
			imq();
		}

		public void Dispose()
		{
			Dispose(true);
			// Calling SuppressFinalize after Dispose(true) keeps the runtime from finalizing this
			// object later.
			GC.SuppressFinalize(this);
		}
	}
}
