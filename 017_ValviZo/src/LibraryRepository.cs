/*
 * Reads book data from a library database wrapper created in the constructor: book IDs by file
 * path, purchase device type, program detail and book information. Each of these reads runs
 * between DatabaseGuardBase.BeginAccess and EndAccess. HasLibraryItem instead packs its arguments
 * into an ActionContext and runs that through Invoke.
 */
using System;

using GarbeLia.Two.Business;

using Info.GarbeLia.Database;

/// <summary>
/// 本棚データベースへのアクセス.
/// </summary>
public sealed partial class LibraryRepository : DatabaseGuardBase, IUiDispatcher, IViewerLibraryRepository
{
	private LibraryDatabaseWrapper _database;

	public LibraryRepository(string databasePath)
	{
		DatabaseGuardBase.BeginAccess();
		if (_database == null)
		{
			_database = new LibraryDatabaseWrapper(databasePath);
		}
		DatabaseGuardBase.EndAccess();
	}

	public int FindLibraryId(string filePath)
	{
		DatabaseGuardBase.BeginAccess();
		int bookId = _database.getBookIdByFilePath(filePath);
		DatabaseGuardBase.EndAccess();
		return bookId;
	}

	public int GetPurchaseDeviceType(int bookId)
	{
		DatabaseGuardBase.BeginAccess();
		int deviceType = _database.getPurchaseDeviceType(bookId);
		DatabaseGuardBase.EndAccess();
		return deviceType;
	}

	public LibraryProgramDetailWrapper GetLibraryProgramDetail(int bookId)
	{
		DatabaseGuardBase.BeginAccess();
		LibraryProgramDetailWrapper detail = _database.getLibraryProgramDetail(bookId);
		DatabaseGuardBase.EndAccess();
		return detail;
	}

	public bool HasLibraryItem(int firstId, int secondId, string text, int flags)
	{
		// The context carries the four arguments and this repository as Owner. Evaluate, bound as
		// a Func<bool>, reads them from those fields, and its result is returned unchanged.
		ActionContext context = new ActionContext();
		context.Owner = this;
		context.FirstId = firstId;
		context.SecondId = secondId;
		context.Text = text;
		context.Flags = flags;
		return Invoke(new Func<bool>(context.Evaluate));
	}

	public BookWrapper GetBookInformation(int bookId)
	{
		DatabaseGuardBase.BeginAccess();
		BookWrapper book = _database.getBookInformation(bookId);
		DatabaseGuardBase.EndAccess();
		return book;
	}

	private sealed partial class ActionContext
	{
		public int FirstId;
		public int SecondId;
		public string Text;
		public int Flags;
		public LibraryRepository Owner;
	}
}
