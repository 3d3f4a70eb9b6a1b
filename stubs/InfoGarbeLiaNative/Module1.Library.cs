// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia): the library entry points that
// LibraryDatabaseWrapper calls (the Module1.h* names the first commit uses, and named ones for the rest),
// doing their work on the SQLite file of NativeDatabase. Written from the callers in 016, 017 and 021.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using Info.GarbeLia.Database;

internal partial class Module1
{
	/// <summary>
	/// Serves the library's entry points straight from the SQLite tables reached through Db(lib):
	/// book, book_file, shelf, bookshelf, genre and config. Book rows are read with BookSelect,
	/// which joins each book to its shelf and to its book_file row with the lowest attribute_id,
	/// and FillBook copies such a row into a BookWrapper or one of its subclasses. Moves of
	/// bookshelves, shelves and books load the current id order, take out the moved ids, put them
	/// back at a position clamped to the list, and then rewrite every index from 0. Several entry
	/// points take a commit flag or other arguments that their bodies never read.
	/// </summary>
	private const string BookSelect =
		"SELECT b.*, s.shelf_index, s.bookshelf_id, s.name AS shelf_name, f.path, f.url, f.format, f.file_size, f.download_status " +
		"FROM book b LEFT JOIN shelf s ON s.shelf_id = b.shelf_id " +
		"LEFT JOIN book_file f ON f.attribute_id = (SELECT MIN(attribute_id) FROM book_file WHERE book_id = b.book_id) ";

	private const string BookOrder = " ORDER BY s.shelf_index, b.shelf_position, b.book_id";

	private static T FillBook<T>(NativeDatabase.Row r, T b) where T : BookWrapper
	{
		b.bookId = r.Int("book_id");
		b.shelfId = r.Int("shelf_id");
		b.shelfIndex = r.Int("shelf_index");
		b.bookShelfId = r.Int("bookshelf_id");
		b.shelfPosition = r.Int("shelf_position");
		b.title = r.Text("title");
		b.titleKana = r.Text("title_kana");
		b.author = r.Text("author");
		b.authorKana = r.Text("author_kana");
		b.publisher = r.Text("publisher");
		b.publisherKana = r.Text("publisher_kana");
		b.rate = r.Int("rate");
		b.thumbnailPath = r.Text("thumbnail_path");
		b.thumbnailHeight = r.Int("thumbnail_height");
		b.thumbnailWidth = r.Int("thumbnail_width");
		b.downloadStatus = r.Int("download_status");
		b.downloaded = b.downloadStatus == (int)CLI_DOWNLOAD_STATUS.Downloaded;
		b.newArrival = r.Long("last_read_date") == 0;
		b.addOrderIndex = r.Long("purchase_date");
		b.readingOrderIndex = r.Long("last_read_date");
		b.genreOrderIndex = r.Text("genre_id");
		b.displayMode = (CLI_THUMBNAIL_DISPLAY_MODE)r.Int("display_mode");
		b.purchaseDevice = r.Int("purchase_device");
		b.download_url = r.Text("url");
		b.format = r.Int("format");
		b.readingLimit = r.Long("reading_limit");
		b.readingNotificationDate = r.Long("reading_notification_date");
		b.redownloadLimit = r.Long("redownload_limit");
		b.redownloadNotificationDate = r.Long("redownload_notification_date");
		b.reservationFlag = r.Bool("reservation_flag");
		b.deliveryDate = r.Long("delivery_date");
		b.titleNo = r.Int("title_no");
		b.productId = r.Text("program_id");
		b.salesId = r.Text("item_id");
		return b;
	}

	private static BookWrapper[] Books(IntPtr lib, string where, params object[] args) =>
		Db(lib).Query(BookSelect + where + BookOrder, r => FillBook(r, new BookWrapper()), args).ToArray();

	// ---- entry points of the first commit's wrapper ----

	internal static int hox(IntPtr lib, int bookId) => (int)Db(lib).Long("SELECT purchase_device FROM book WHERE book_id = @p0", bookId);

	internal static int hog(IntPtr lib, int shelfId) => (int)Db(lib).Long("SELECT shelf_index FROM shelf WHERE shelf_id = @p0", shelfId);

	internal static int hnu(IntPtr lib) => (int)Db(lib).Long("SELECT bookshelf_id FROM bookshelf WHERE default_flag = 1 AND is_smart = 0 ORDER BY bookshelf_id LIMIT 1");

	/// <summary>Deletes a book's files (fileDelete) and, unless fileOnly, its record and viewer data.</summary>
	internal static bool hoo(IntPtr lib, int bookId, bool fileOnly, bool fileDelete, bool commit)
	{
		NativeDatabase db = Db(lib);
		if (db.Long("SELECT COUNT(*) FROM book WHERE book_id = @p0", bookId) == 0)
		{
			return false;
		}
		if (fileDelete)
		{
			foreach (string path in db.Query("SELECT path FROM book_file WHERE book_id = @p0", r => r.Text("path"), bookId))
			{
				if (!string.IsNullOrEmpty(path) && File.Exists(path) && DeletePermitted(path))
				{
					File.Delete(path);
				}
			}
		}
		if (fileOnly)
		{
			db.Execute("UPDATE book_file SET path = NULL, download_status = @p1 WHERE book_id = @p0", bookId, (int)CLI_DOWNLOAD_STATUS.NotDownloaded);
			return true;
		}
		foreach (string table in new[] { "book_file", "annotation", "reading", "book" })
		{
			db.Execute("DELETE FROM " + table + " WHERE book_id = @p0", bookId);
		}
		return true;
	}

	/// <summary>With SYNC_DELETEFILE_PERMITDIR only files inside the permitted folder are removed; with E_SYNC_DELETE_NONE none.</summary>
	private static bool DeletePermitted(string path) =>
		NativeInitializerWrapper.getSyncDeleteFilePattern() != CLI_SYNC_DELETEFILE_PATTERN.E_SYNC_DELETE_NONE &&
		(NativeInitializerWrapper.getSyncDeleteFilePattern() != CLI_SYNC_DELETEFILE_PATTERN.SYNC_DELETEFILE_PERMITDIR ||
		(!string.IsNullOrEmpty(deletePermitDir) && Path.GetFullPath(path).StartsWith(Path.GetFullPath(deletePermitDir), StringComparison.OrdinalIgnoreCase)));

	internal static bool hop(IntPtr lib, int bookId, bool fileOnly, bool fileDelete) => hoo(lib, bookId, fileOnly, fileDelete, true);

	internal static bool hoq(IntPtr lib, int bookId, bool fileOnly) => hoo(lib, bookId, fileOnly, true, true);

	internal static bool hpo(IntPtr lib, int bookId, int height, int width, THUMBNAIL_USE_TYPE type) =>
		Db(lib).Execute("UPDATE book SET thumbnail_height = @p1, thumbnail_width = @p2 WHERE book_id = @p0", bookId, height, width) > 0;

	internal static bool hnv(IntPtr lib, int bookId, THUMBNAIL_DISPLAY_MODE mode) =>
		Db(lib).Execute("UPDATE book SET display_mode = @p1 WHERE book_id = @p0", bookId, (int)mode) > 0;

	/// <summary>Deletes a shelf; its books stay in the library without a shelf.</summary>
	internal static bool hoe(IntPtr lib, int shelfId)
	{
		NativeDatabase db = Db(lib);
		db.Execute("UPDATE book SET shelf_id = NULL WHERE shelf_id = @p0", shelfId);
		return db.Execute("DELETE FROM shelf WHERE shelf_id = @p0", shelfId) > 0;
	}

	/// <summary>Adds a shelf at the end of a bookshelf, named from the shelf name template.</summary>
	internal static bool hod(IntPtr lib, int bookShelfId, bool defaultBookShelf, bool commit)
	{
		NativeDatabase db = Db(lib);
		if (defaultBookShelf)
		{
			bookShelfId = hnu(lib);
		}
		long index = db.Long("SELECT COUNT(*) FROM shelf WHERE bookshelf_id = @p0", bookShelfId);
		return RegistShelfBase(lib, bookShelfId, (int)index, NativeInitializerWrapper.getShelfNameTemplate()) > 0;
	}

	/// <summary>Makes the default bookshelf with one shelf, from the NativeInitializerWrapper settings, once.</summary>
	internal static bool hnq(IntPtr lib, bool commit)
	{
		NativeDatabase db = Db(lib);
		if (hnu(lib) != 0)
		{
			return true;
		}
		long id = db.Insert("INSERT INTO bookshelf (name, display_order, display_type, background, sync_id, default_flag) VALUES (@p0, @p1, @p2, @p3, @p4, 1)",
			NativeInitializerWrapper.getDefaultBookShelfName(), NextBookShelfOrder(db), (int)NativeInitializerWrapper.getDefaultBookShelfCreateLayout(),
			ToJson(NativeInitializerWrapper.getDefaultBookShelfCreateBackground()), NativeInitializerWrapper.getDefaultBookShelfSyncId());
		return RegistShelfBase(lib, (int)id, 0, NativeInitializerWrapper.getShelfNameTemplate()) > 0;
	}

	internal static bool hnz(IntPtr lib, int bookShelfId, BOOKSHELF_DISPLAY_TYPE type) =>
		Db(lib).Execute("UPDATE bookshelf SET display_type = @p1 WHERE bookshelf_id = @p0", bookShelfId, (int)type) > 0;

	internal static bool hqw(IntPtr lib, int bookShelfId, BOOKSHELF_DISPLAY_TYPE type) => hnz(lib, bookShelfId, type);

	internal static bool hpx(IntPtr lib, int bookShelfId, bool secret) =>
		Db(lib).Execute("UPDATE bookshelf SET lock_flag = @p1 WHERE bookshelf_id = @p0", bookShelfId, secret ? 1 : 0) > 0;

	/// <summary>Moves a bookshelf (normal or smart) to a display position and renumbers the others.</summary>
	internal static bool hnx(IntPtr lib, int bookShelfId, int destPosition)
	{
		NativeDatabase db = Db(lib);
		List<int> ids = db.Query("SELECT bookshelf_id FROM bookshelf ORDER BY display_order, bookshelf_id", r => r.Int("bookshelf_id"));
		if (!ids.Remove(bookShelfId))
		{
			return false;
		}
		ids.Insert(Math.Max(0, Math.Min(destPosition, ids.Count)), bookShelfId);
		for (int i = 0; i < ids.Count; i++)
		{
			db.Execute("UPDATE bookshelf SET display_order = @p1 WHERE bookshelf_id = @p0", ids[i], i);
		}
		return true;
	}

	internal static bool hoj(IntPtr lib) =>
		Db(lib).Execute("UPDATE shelf SET bookshelf_id = @p0 WHERE bookshelf_id IS NULL", hnu(lib)) >= 0;

	internal static bool hqi(IntPtr lib, int bookShelfId) =>
		Db(lib).Execute("DELETE FROM bookshelf WHERE bookshelf_id = @p0 AND is_smart = 1", bookShelfId) > 0;

	internal static bool hqv(IntPtr lib, int bookShelfId, int destPosition) => hnx(lib, bookShelfId, destPosition);

	/// <summary>Smart bookshelves are worked out from their condition on every read; nothing is cached.</summary>
	internal static bool hqr(IntPtr lib) => Db(lib) != null;

	internal static bool hqs(IntPtr lib, int bookShelfId, bool commit = true) =>
		Db(lib).Long("SELECT COUNT(*) FROM bookshelf WHERE bookshelf_id = @p0 AND is_smart = 1", bookShelfId) > 0;

	/// <summary>Deletes a bookshelf with its shelves; the books stay without a shelf.</summary>
	internal static bool hnr(IntPtr lib, int bookShelfId)
	{
		NativeDatabase db = Db(lib);
		db.Execute("UPDATE book SET shelf_id = NULL WHERE shelf_id IN (SELECT shelf_id FROM shelf WHERE bookshelf_id = @p0)", bookShelfId);
		db.Execute("DELETE FROM shelf WHERE bookshelf_id = @p0", bookShelfId);
		return db.Execute("DELETE FROM bookshelf WHERE bookshelf_id = @p0", bookShelfId) > 0;
	}

	internal static long hpa(IntPtr lib) => Db(lib).Long("SELECT SUM(file_size) FROM book_file");

	internal static int hpb(IntPtr lib, int bookId) =>
		(int)Db(lib).Long("SELECT download_status FROM book_file WHERE book_id = @p0 ORDER BY attribute_id LIMIT 1", bookId);

	/// <summary>Registers the preset smart bookshelves that NativeInitializerWrapper hands over, once each.</summary>
	internal static bool hqg(IntPtr lib, bool commit)
	{
		NativeDatabase db = Db(lib);
		foreach (PresetSmartBookShelfWrapper preset in NativeInitializerWrapper.getPresetSmartBookShelf_LIST() ?? new PresetSmartBookShelfWrapper[0])
		{
			if (db.Long("SELECT COUNT(*) FROM bookshelf WHERE is_smart = 1 AND sync_id = @p0", preset.syncId) == 0)
			{
				db.Execute("INSERT INTO bookshelf (name, display_order, display_type, background, is_smart, search_condition, sync_id, last_section_type) VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p5, @p6)",
					preset.name, NextBookShelfOrder(db), (int)NativeInitializerWrapper.getSmartBookShelfCreateLayout(),
					ToJson(NativeInitializerWrapper.getSmartBookShelfCreateBackground()), preset.condition, preset.syncId, preset.lastSection);
			}
		}
		return true;
	}

	internal static bool hoa(IntPtr lib, int bookShelfId, int lastShelfIndex, int lastBookPosition, int lastBookId) =>
		Db(lib).Execute("UPDATE bookshelf SET last_shelf_index = @p1, last_book_position = @p2, last_book_id = @p3 WHERE bookshelf_id = @p0",
			bookShelfId, lastShelfIndex, lastBookPosition, lastBookId) > 0;

	internal static bool hok(IntPtr lib, int shelfId, int lastBookPosition, int lastBookId) =>
		Db(lib).Execute("UPDATE shelf SET last_book_position = @p1, last_book_id = @p2 WHERE shelf_id = @p0", shelfId, lastBookPosition, lastBookId) > 0;

	internal static bool hqx(IntPtr lib, int bookShelfId, SMART_SECTION type, int index, int order, int lastBookId) =>
		Db(lib).Execute("UPDATE bookshelf SET last_section_type = @p1, last_section_index = @p2, last_section_order = @p3, last_book_id = @p4 WHERE bookshelf_id = @p0",
			bookShelfId, (int)type, index, order, lastBookId) > 0;

	/// <summary>A limit is a Unix time; 0 means none. Once it has passed the book may not be read.</summary>
	internal static bool hpz(IntPtr lib, int bookId) => LimitOver(Db(lib).Long("SELECT reading_limit FROM book WHERE book_id = @p0", bookId));

	internal static bool hqa(IntPtr lib, int bookId) => LimitOver(Db(lib).Long("SELECT redownload_limit FROM book WHERE book_id = @p0", bookId));

	private static bool LimitOver(long limit) => limit > 0 && limit <= Now();

	internal static int hqb(IntPtr lib) => (int)Db(lib).Long("SELECT COUNT(*) FROM book WHERE reading_limit > 0 OR redownload_limit > 0");

	internal static bool hqc(IntPtr lib, int bookId, long limit, long notify) =>
		Db(lib).Execute("UPDATE book SET redownload_limit = @p1, redownload_notification_date = @p2 WHERE book_id = @p0", bookId, limit, notify) > 0;

	internal static bool hqd(IntPtr lib, int bookId, long limit, long notify) =>
		Db(lib).Execute("UPDATE book SET reading_limit = @p1, reading_notification_date = @p2 WHERE book_id = @p0", bookId, limit, notify) > 0;

	internal static bool hpu(IntPtr lib) => Db(lib).Text("SELECT value FROM config WHERE name = 'secret_password'") != null;

	internal static bool hpy(IntPtr lib)
	{
		NativeDatabase db = Db(lib);
		db.Execute("DELETE FROM config WHERE name = 'secret_password'");
		db.Execute("UPDATE bookshelf SET lock_flag = 0");
		return true;
	}

	// ---- secret password: only its hash is kept ----

	private static string Hash(string password)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? ""))).Replace("-", "");
		}
	}

	internal static bool RegistSecretPassword(IntPtr lib, string password) =>
		!string.IsNullOrEmpty(password) &&
		Db(lib).Execute("INSERT OR REPLACE INTO config (name, value) VALUES ('secret_password', @p0)", Hash(password)) > 0;

	internal static bool CheckSecretPassword(IntPtr lib, string password)
	{
		string stored = Db(lib).Text("SELECT value FROM config WHERE name = 'secret_password'");
		return stored != null && stored == Hash(password);
	}

	// ---- bookshelves and shelves ----

	private static long NextBookShelfOrder(NativeDatabase db) => db.Long("SELECT COALESCE(MAX(display_order) + 1, 0) FROM bookshelf");

	internal static string ToJson<T>(T value)
	{
		if (value == null)
		{
			return null;
		}
		using (MemoryStream stream = new MemoryStream())
		{
			new DataContractJsonSerializer(typeof(T)).WriteObject(stream, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	internal static T FromJson<T>(string json) where T : class
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		try
		{
			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
			{
				return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
			}
		}
		catch (System.Runtime.Serialization.SerializationException)
		{
			return null;
		}
	}

	private static BookShelfWrapper ReadBookShelf(NativeDatabase db, NativeDatabase.Row r)
	{
		int id = r.Int("bookshelf_id");
		return new BookShelfWrapper
		{
			bookShelfId = id,
			name = r.Text("name"),
			displayOrder = r.Int("display_order"),
			displayType = (CLI_BOOKSHELF_DISPLAY_TYPE)r.Int("display_type"),
			backgroundData = FromJson<BookShelfBackgroundDataWrapper>(r.Text("background")) ?? new BookShelfBackgroundDataWrapper(),
			defaultFlag = r.Bool("default_flag"),
			lockFlag = r.Bool("lock_flag"),
			lastShelfIndex = r.Int("last_shelf_index"),
			lastBookPosition = r.Int("last_book_position"),
			lastBookId = r.Int("last_book_id"),
		};
	}

	private static BookShelfWrapper Counted(NativeDatabase db, BookShelfWrapper shelf)
	{
		shelf.shelfCount = (int)db.Long("SELECT COUNT(*) FROM shelf WHERE bookshelf_id = @p0", shelf.bookShelfId);
		shelf.bookCount = (int)db.Long("SELECT COUNT(*) FROM book WHERE shelf_id IN (SELECT shelf_id FROM shelf WHERE bookshelf_id = @p0)", shelf.bookShelfId);
		return shelf;
	}

	/// <summary>Normal bookshelves in display order; secret (locked) ones only when asked for.</summary>
	internal static BookShelfWrapper[] GetBookShelfArray(IntPtr lib, bool includeLocked)
	{
		NativeDatabase db = Db(lib);
		List<BookShelfWrapper> list = db.Query("SELECT * FROM bookshelf WHERE is_smart = 0 AND (lock_flag = 0 OR @p0 = 1) ORDER BY display_order, bookshelf_id",
			r => ReadBookShelf(db, r), includeLocked ? 1 : 0);
		return list.Select(s => Counted(db, s)).ToArray();
	}

	internal static BookShelfWrapper GetBookShelf(IntPtr lib, int bookShelfId)
	{
		NativeDatabase db = Db(lib);
		BookShelfWrapper shelf = db.Query("SELECT * FROM bookshelf WHERE bookshelf_id = @p0", r => ReadBookShelf(db, r), bookShelfId).FirstOrDefault();
		return shelf == null ? null : Counted(db, shelf);
	}

	private static ShelfWrapper ReadShelf(NativeDatabase.Row r) => new ShelfWrapper
	{
		shelfId = r.Int("shelf_id"),
		index = r.Int("shelf_index"),
		name = r.Text("name"),
		bookShelfId = r.Int("bookshelf_id"),
		bookCount = r.Int("book_count"),
	};

	/// <summary>
	/// Shelves of a bookshelf in order, with their book counts when includeBook; includeNotUseShelf adds the
	/// shelves that belong to no bookshelf.
	/// </summary>
	internal static ShelfWrapper[] GetShelfArray(IntPtr lib, int bookShelfId, int includeBook, int includeNotUseShelf) =>
		Db(lib).Query("SELECT s.*, CASE WHEN @p1 <> 0 THEN (SELECT COUNT(*) FROM book b WHERE b.shelf_id = s.shelf_id) ELSE 0 END AS book_count " +
			"FROM shelf s WHERE s.bookshelf_id = @p0 OR (@p2 <> 0 AND s.bookshelf_id IS NULL) ORDER BY s.shelf_index, s.shelf_id",
			ReadShelf, bookShelfId, includeBook, includeNotUseShelf).ToArray();

	/// <summary>Inserts a shelf at index (appends when index is out of range) and returns its id.</summary>
	internal static int RegistShelfBase(IntPtr lib, int bookShelfId, int index, string name)
	{
		NativeDatabase db = Db(lib);
		if (db.Long("SELECT COUNT(*) FROM bookshelf WHERE bookshelf_id = @p0", bookShelfId) == 0)
		{
			return -1;
		}
		long count = db.Long("SELECT COUNT(*) FROM shelf WHERE bookshelf_id = @p0", bookShelfId);
		if (index < 0 || index > count)
		{
			index = (int)count;
		}
		db.Execute("UPDATE shelf SET shelf_index = shelf_index + 1 WHERE bookshelf_id = @p0 AND shelf_index >= @p1", bookShelfId, index);
		return (int)db.Insert("INSERT INTO shelf (bookshelf_id, shelf_index, name) VALUES (@p0, @p1, @p2)", bookShelfId, index, name);
	}

	internal static bool UpdateShelfName(IntPtr lib, int shelfId, string name) =>
		Db(lib).Execute("UPDATE shelf SET name = @p1 WHERE shelf_id = @p0", shelfId, name) > 0;

	/// <summary>Moves shelves (of one bookshelf) together to destPosition, in the given or reverse order.</summary>
	internal static bool UpdateShelfPosition(IntPtr lib, int[] shelfIds, int destPosition, int shelfType, bool reverse)
	{
		NativeDatabase db = Db(lib);
		if (shelfIds == null || shelfIds.Length == 0)
		{
			return false;
		}
		long bookShelfId = db.Long("SELECT bookshelf_id FROM shelf WHERE shelf_id = @p0", shelfIds[0]);
		List<int> order = db.Query("SELECT shelf_id FROM shelf WHERE bookshelf_id = @p0 ORDER BY shelf_index, shelf_id", r => r.Int("shelf_id"), bookShelfId);
		List<int> moved = shelfIds.Where(order.Contains).ToList();
		if (reverse)
		{
			moved.Reverse();
		}
		order.RemoveAll(moved.Contains);
		order.InsertRange(Math.Max(0, Math.Min(destPosition, order.Count)), moved);
		for (int i = 0; i < order.Count; i++)
		{
			db.Execute("UPDATE shelf SET shelf_index = @p1 WHERE shelf_id = @p0", order[i], i);
		}
		return moved.Count > 0;
	}

	/// <summary>Sorts the books of every shelf of a bookshelf: 0 title, 1 author, 2 newest bought, 3 last read.</summary>
	internal static bool SortShelf(IntPtr lib, int bookShelfId, int sortType)
	{
		NativeDatabase db = Db(lib);
		string[] orders = { "title_kana, title", "author_kana, author", "purchase_date DESC", "last_read_date DESC" };
		string order = orders[Math.Max(0, Math.Min(sortType, orders.Length - 1))];
		foreach (int shelfId in db.Query("SELECT shelf_id FROM shelf WHERE bookshelf_id = @p0", r => r.Int("shelf_id"), bookShelfId))
		{
			Renumber(db, shelfId, db.Query("SELECT book_id FROM book WHERE shelf_id = @p0 ORDER BY " + order + ", book_id", r => r.Int("book_id"), shelfId));
		}
		return true;
	}

	private static void Renumber(NativeDatabase db, int shelfId, List<int> bookIds)
	{
		for (int i = 0; i < bookIds.Count; i++)
		{
			db.Execute("UPDATE book SET shelf_id = @p1, shelf_position = @p2, server_update = 1 WHERE book_id = @p0", bookIds[i], shelfId, i);
		}
	}

	/// <summary>Moves the first count books of bookIds onto shelf shelfId, starting at position.</summary>
	internal static bool UpdateBookPosition(IntPtr lib, int[] bookIds, int count, int shelfId, int position)
	{
		NativeDatabase db = Db(lib);
		if (bookIds == null || db.Long("SELECT COUNT(*) FROM shelf WHERE shelf_id = @p0", shelfId) == 0)
		{
			return false;
		}
		List<int> moved = bookIds.Take(Math.Min(count, bookIds.Length)).ToList();
		List<int> order = db.Query("SELECT book_id FROM book WHERE shelf_id = @p0 ORDER BY shelf_position, book_id", r => r.Int("book_id"), shelfId);
		order.RemoveAll(moved.Contains);
		order.InsertRange(Math.Max(0, Math.Min(position, order.Count)), moved);
		Renumber(db, shelfId, order);
		return moved.Count > 0;
	}

	internal static BookPositionWrapper GetBookPosition(IntPtr lib, int bookShelfId)
	{
		NativeDatabase db = Db(lib);
		return db.Query("SELECT b.bookshelf_id, b.last_shelf_index, b.last_book_position, s.shelf_id, s.name FROM bookshelf b " +
			"LEFT JOIN shelf s ON s.bookshelf_id = b.bookshelf_id AND s.shelf_index = b.last_shelf_index WHERE b.bookshelf_id = @p0",
			r => new BookPositionWrapper { bookShelfId = r.Int("bookshelf_id"), shelfId = r.Int("shelf_id"), shelfIndex = r.Int("last_shelf_index"), order = r.Int("last_book_position"), shelfName = r.Text("name") },
			bookShelfId).FirstOrDefault();
	}

	internal static BmsBookShelfWrapper[] GetBmsBookshelfArray(IntPtr lib, int bookShelfId) =>
		Db(lib).Query("SELECT b.bookshelf_id, b.name, (SELECT COUNT(*) FROM shelf s WHERE s.bookshelf_id = b.bookshelf_id AND s.series_id > 0) AS series " +
			"FROM bookshelf b WHERE b.is_smart = 0 AND (@p0 <= 0 OR b.bookshelf_id = @p0) ORDER BY b.display_order",
			r => new BmsBookShelfWrapper { bookShelfId = r.Int("bookshelf_id"), name = r.Text("name"), isIncludeSeries = r.Int("series") }, bookShelfId).ToArray();

	internal static BmsShelfWrapper[] GetBmsShelfArray(IntPtr lib, int bookShelfId, int includeNotUseBookShelf) =>
		Db(lib).Query("SELECT s.shelf_id, s.name, s.series_id, (SELECT COUNT(*) FROM book b WHERE b.shelf_id = s.shelf_id) AS cnt FROM shelf s " +
			"WHERE s.bookshelf_id = @p0 OR (@p1 <> 0 AND s.bookshelf_id IS NULL) ORDER BY s.shelf_index",
			r => new BmsShelfWrapper { shelfId = r.Int("shelf_id"), name = r.Text("name"), count = r.Int("cnt"), isIncludeSeries = r.Int("series_id") > 0 ? 1 : 0 },
			bookShelfId, includeNotUseBookShelf).ToArray();

	// ---- books ----

	/// <summary>Books of a shelf in shelf order; shelfId -1 gives the books that are on no shelf.</summary>
	internal static BookWrapper[] GetBookArrayEx(IntPtr lib, int shelfId, int includeIndexDeleted, int includeShelvesNotDeleted) =>
		shelfId == -1 ? Books(lib, "WHERE b.shelf_id IS NULL") : Books(lib, "WHERE b.shelf_id = @p0", shelfId);

	internal static BookWrapper[] GetBookArrayByBookshelf(IntPtr lib, int bookShelfId) => Books(lib, "WHERE s.bookshelf_id = @p0", bookShelfId);

	internal static BookWrapper[] GetBookArrayOfSeries(IntPtr lib, int seriesId) => Books(lib, "WHERE b.series_id = @p0", seriesId);

	internal static BookWrapper[] GetNotBuyingBooks(IntPtr lib, bool includeNotUseShelf) =>
		Books(lib, "WHERE b.purchase_device = @p0 AND (b.shelf_id IS NOT NULL OR @p1 = 1)", (int)CLI_LOCAL_PURCHASE_TYPE.PURCHASE_TYPE_READON, includeNotUseShelf ? 1 : 0);

	internal static BookWrapper[] GetReservationBooks(IntPtr lib, string where, int id) => Books(lib, "WHERE b.reservation_flag = 1" + where, id);

	internal static BookWrapper[] GetSearchResultBookArray(IntPtr lib, string text) =>
		Books(lib, "WHERE b.title LIKE @p0 OR b.title_kana LIKE @p0 OR b.author LIKE @p0 OR b.author_kana LIKE @p0 OR b.publisher LIKE @p0", "%" + text + "%");

	internal static BookWrapper GetBookInformation(IntPtr lib, int bookId) => Books(lib, "WHERE b.book_id = @p0", bookId).FirstOrDefault();

	internal static string GetBookText(IntPtr lib, string column, int bookId) =>
		Db(lib).Text("SELECT " + column + " FROM book WHERE book_id = @p0", bookId);

	internal static LibraryProgramDetailWrapper GetLibraryProgramDetail(IntPtr lib, int bookId)
	{
		NativeDatabase db = Db(lib);
		LibraryProgramDetailWrapper detail = db.Query(BookSelect + "WHERE b.book_id = @p0", r =>
		{
			LibraryProgramDetailWrapper d = FillBook(r, new LibraryProgramDetailWrapper());
			d.dataType = r.Int("program_type");
			d.purchaseDate = r.Long("purchase_date");
			d.lastDatetime = r.Long("last_read_date");
			d.isbn = r.Text("isbn");
			d.description = r.Text("description");
			d.fileSize = r.Long("file_size");
			return d;
		}, bookId).FirstOrDefault();
		if (detail != null)
		{
			detail.genreArray = db.Query("SELECT g.* FROM genre g JOIN book b ON b.genre_id = g.genre_id WHERE b.book_id = @p0", ReadGenre, bookId).ToArray();
		}
		return detail;
	}

	private static GenreWrapper ReadGenre(NativeDatabase.Row r) =>
		new GenreWrapper { genreId = r.Int("genre_id"), name = r.Text("name"), nameKana = r.Text("name_kana"), genreCode = r.Text("genre_code") };

	internal static GenreWrapper[] GetGenreArray(IntPtr lib) => Db(lib).Query("SELECT * FROM genre ORDER BY name_kana, name", ReadGenre).ToArray();

	internal static int GetBookIdByFilePath(IntPtr lib, string path)
	{
		object id = Db(lib).Scalar("SELECT book_id FROM book_file WHERE path = @p0 LIMIT 1", path);
		return id == null ? -1 : Convert.ToInt32(id);
	}

	internal static int HasBookWithUrl(IntPtr lib, string url) => (int)Db(lib).Long("SELECT COUNT(*) FROM book_file WHERE url = @p0", url);

	internal static bool UpdateDownloadUrl(IntPtr lib, int bookId, string url, bool sample)
	{
		NativeDatabase db = Db(lib);
		if (db.Execute("UPDATE book_file SET url = @p1, sample = @p2 WHERE attribute_id = (SELECT MIN(attribute_id) FROM book_file WHERE book_id = @p0)", bookId, url, sample ? 1 : 0) > 0)
		{
			return true;
		}
		return db.Long("SELECT COUNT(*) FROM book WHERE book_id = @p0", bookId) > 0 &&
			db.Execute("INSERT INTO book_file (book_id, url, sample) VALUES (@p0, @p1, @p2)", bookId, url, sample ? 1 : 0) > 0;
	}

	internal static bool UpdateEvaluation(IntPtr lib, int bookId, int point, string comment, int forceResend) =>
		Db(lib).Execute("UPDATE book SET rate = @p1, review_comment = @p2, review_resend = @p3, server_update = 1 WHERE book_id = @p0", bookId, point, comment, forceResend) > 0;

	internal static PreferenceLibraryInformationWrapper GetPreferenceLibraryInformation(IntPtr lib)
	{
		NativeDatabase db = Db(lib);
		return new PreferenceLibraryInformationWrapper
		{
			bougtBookCount = (int)db.Long("SELECT COUNT(*) FROM book WHERE purchase_device IN (1, 2, 3)"),
			importedBookCount = (int)db.Long("SELECT COUNT(*) FROM book WHERE purchase_device = @p0", (int)CLI_LOCAL_PURCHASE_TYPE.PURCHASE_TYPE_OWN),
			preinstalledBookCount = (int)db.Long("SELECT COUNT(*) FROM book WHERE purchase_device = @p0", (int)CLI_LOCAL_PURCHASE_TYPE.PURCHASE_TYPE_PREIN),
			totalBookCount = (int)db.Long("SELECT COUNT(*) FROM book"),
			totalFileSize = hpa(lib),
		};
	}

	internal static BookDetail4AllWrapper[] GetBookDetailAll(IntPtr lib) =>
		Db(lib).Query(BookSelect + BookOrder, r => new BookDetail4AllWrapper
		{
			bookId = r.Int("book_id"),
			title = r.Text("title"),
			filePath = r.Text("path"),
			thumbnailPath = r.Text("thumbnail_path"),
			purchaseDevice = (CLI_LOCAL_PURCHASE_TYPE)r.Int("purchase_device"),
			fileSize = r.Long("file_size"),
		}).ToArray();

	internal static string CreateSeriesShelfName(IntPtr lib, int seriesId) =>
		Db(lib).Text("SELECT series FROM book WHERE series_id = @p0 AND series IS NOT NULL ORDER BY title_no LIMIT 1", seriesId);

	/// <summary>Adds a shelf for a series and gathers the books of that series (by name) onto it.</summary>
	internal static bool CreateSeriesShelf(IntPtr lib, int bookShelfId, int unnecessaryFlag, int shelfPosition, string shelfName)
	{
		NativeDatabase db = Db(lib);
		int shelfId = RegistShelfBase(lib, bookShelfId, shelfPosition, shelfName);
		if (shelfId <= 0)
		{
			return false;
		}
		long seriesId = db.Long("SELECT series_id FROM book WHERE series = @p0 LIMIT 1", shelfName);
		db.Execute("UPDATE shelf SET series_id = @p1 WHERE shelf_id = @p0", shelfId, seriesId);
		Renumber(db, shelfId, db.Query("SELECT book_id FROM book WHERE series = @p0 ORDER BY title_no, book_id", r => r.Int("book_id"), shelfName));
		return true;
	}
}
