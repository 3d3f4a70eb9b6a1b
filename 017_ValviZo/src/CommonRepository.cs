/*
 * Maps a product ID to a book ID and reads per-book values from a common database wrapper created
 * in the constructor. Each getter hands the book ID to one wrapper call, so the values come from
 * getProgramId, getItemId, getBookTitle, getThumbnailPath and getTitleId.
 */
using GarbeLia.Two.Business;

using Info.GarbeLia.Database;

/// <summary>
/// 共通データベースへのアクセス.
/// </summary>
public sealed class CommonRepository : DatabaseGuardBase, IUiDispatcher, IViewerCommonRepository
{
	private CommonDatabaseWrapper _database;

	public CommonRepository(string databasePath)
	{
		DatabaseGuardBase.BeginAccess();
		if (_database == null)
		{
			_database = new CommonDatabaseWrapper(databasePath);
		}
		DatabaseGuardBase.EndAccess();
	}

	/// <summary>
	/// Returns the wrapper's book ID, which is the key the other getters take.
	/// </summary>
	public int ResolveViewerId(string productId)
	{
		return _database.getBookIdByProductId(productId);
	}

	public string GetViewerName(int bookId)
	{
		return _database.getProgramId(bookId);
	}

	public string GetItemId(int bookId)
	{
		return _database.getItemId(bookId);
	}

	public string GetViewerPath(int bookId)
	{
		return _database.getBookTitle(bookId);
	}

	public string GetViewerCover(int bookId)
	{
		return _database.getThumbnailPath(bookId);
	}

	public string GetViewerLanguage(int bookId)
	{
		return _database.getTitleId(bookId);
	}
}
