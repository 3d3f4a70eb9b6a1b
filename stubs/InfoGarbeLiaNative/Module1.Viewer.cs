// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia): the entry points behind the viewer,
// common, licence, metadata and updater wrappers, on the SQLite file of NativeDatabase (an annotation's
// graffiti as JSON of GraffitiAnnotationWrapper). Written from the callers in 016, 017 and 021.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Info.GarbeLia.Database;

internal partial class Module1
{
	// ---- viewer database: annotations, bookmarks, reading state ----

	private static AnnotationWrapper ReadAnnotation(NativeDatabase.Row r) => new AnnotationWrapper
	{
		annotationId = r.Int("annotation_id"),
		bookId = r.Int("book_id"),
		markType = (CLI_ANNOTATION_TYPE)r.Int("mark_type"),
		startIndex = r.Long("start_index"),
		endIndex = r.Long("end_index"),
		body = r.Text("body"),
		comment = r.Text("comment"),
		markColor = r.Text("mark_color"),
		updateDate = r.Text("update_date"),
		graffiti = FromJson<GraffitiAnnotationWrapper>(r.Text("graffiti")),
	};

	internal static AnnotationWrapper[] GetAnnotations(IntPtr db, int bookId, bool bookmarks) =>
		Db(db).Query("SELECT * FROM annotation WHERE book_id = @p0 AND (mark_type = @p1) = @p2 ORDER BY start_index, annotation_id", ReadAnnotation,
			bookId, (int)CLI_ANNOTATION_TYPE.BOOKMARK, bookmarks ? 1 : 0).ToArray();

	internal static AnnotationWrapper GetAnnotation(IntPtr db, int annotationId) =>
		Db(db).Query("SELECT * FROM annotation WHERE annotation_id = @p0", ReadAnnotation, annotationId).FirstOrDefault();

	internal static bool DeleteAnnotation(IntPtr db, int annotationId) =>
		Db(db).Execute("DELETE FROM annotation WHERE annotation_id = @p0", annotationId) > 0;

	internal static int InsertAnnotation(IntPtr db, AnnotationWrapper a) =>
		(int)Db(db).Insert("INSERT INTO annotation (book_id, mark_type, start_index, end_index, body, comment, mark_color, update_date, graffiti, server_update) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 1)",
			a.bookId, (int)a.markType, a.startIndex, a.endIndex, a.body, a.comment, a.markColor, a.updateDate, ToJson(a.graffiti));

	/// <summary>Updates the annotation with a's id, or inserts a when there is none; returns its id.</summary>
	internal static int SaveAnnotation(IntPtr db, AnnotationWrapper a) =>
		Db(db).Execute("UPDATE annotation SET book_id = @p1, mark_type = @p2, start_index = @p3, end_index = @p4, body = @p5, comment = @p6, mark_color = @p7, update_date = @p8, graffiti = @p9, server_update = 1 WHERE annotation_id = @p0",
			a.annotationId, a.bookId, (int)a.markType, a.startIndex, a.endIndex, a.body, a.comment, a.markColor, a.updateDate, ToJson(a.graffiti)) > 0
			? a.annotationId
			: InsertAnnotation(db, a);

	internal static bool UpdateAnnotation(IntPtr db, int annotationId, string body, long endIndex, string updateDate) =>
		Db(db).Execute("UPDATE annotation SET body = @p1, end_index = @p2, update_date = @p3, server_update = 1 WHERE annotation_id = @p0", annotationId, body, endIndex, updateDate) > 0;

	internal static string[] GetFilePath(IntPtr db, int bookId) =>
		Db(db).Query("SELECT path FROM book_file WHERE book_id = @p0 AND path IS NOT NULL ORDER BY attribute_id", r => r.Text("path"), bookId).ToArray();

	/// <summary>A book of the library has its reading state from the start: one not read yet is at position 0.</summary>
	internal static ReadingWrapper GetReadingInfo(IntPtr db, int bookId) =>
		Db(db).Query("SELECT b.book_id, r.font_size, r.last_index, r.last_date_time, r.last_turning FROM book b LEFT JOIN reading r ON r.book_id = b.book_id WHERE b.book_id = @p0", r => new ReadingWrapper
		{
			readingId = r.Int("book_id"),
			bookId = r.Int("book_id"),
			fontSize = r.Double("font_size"),
			lastIndex = r.Long("last_index"),
			lastDateTime = r.Long("last_date_time"),
			lastTurning = (CLI_VIEWER_TURNING_TYPE)r.Int("last_turning"),
		}, bookId).FirstOrDefault();

	/// <summary>Sets one column of a book's reading row, making the row when it is missing.</summary>
	internal static bool SetReading(IntPtr db, int bookId, string column, object value)
	{
		NativeDatabase d = Db(db);
		if (d.Long("SELECT COUNT(*) FROM book WHERE book_id = @p0", bookId) == 0)
		{
			return false;
		}
		d.Execute("INSERT OR IGNORE INTO reading (book_id) VALUES (@p0)", bookId);
		return d.Execute("UPDATE reading SET " + column + " = @p1, server_update = 1 WHERE book_id = @p0", bookId, value) > 0;
	}

	/// <summary>The book was read at time: the reading row and the library's last-read order follow.</summary>
	internal static bool SetLastRead(IntPtr db, int bookId, long time) =>
		SetReading(db, bookId, "last_date_time", time) &&
		Db(db).Execute("UPDATE book SET last_read_date = @p1 WHERE book_id = @p0", bookId, time) > 0;

	internal static bool SaveReading(IntPtr db, ReadingWrapper r) =>
		SetReading(db, r.bookId, "font_size", r.fontSize) && SetReading(db, r.bookId, "last_index", r.lastIndex) &&
		SetReading(db, r.bookId, "last_turning", (int)r.lastTurning) && SetLastRead(db, r.bookId, r.lastDateTime > 0 ? r.lastDateTime : Now());

	internal static LeftMenuThumbnailWrapper[] GetLeftMenuThumbnailArray(IntPtr db) =>
		Db(db).Query(BookSelect + "WHERE b.last_read_date > 0 ORDER BY b.last_read_date DESC", r => new LeftMenuThumbnailWrapper
		{
			bookId = r.Int("book_id"),
			thunbnailPath = r.Text("thumbnail_path"),
			filePath = r.Text("path"),
			title = r.Text("title"),
		}).ToArray();

	internal static bool UpdateRevision(IntPtr db, string contentsId, int revision) =>
		Db(db).Execute("INSERT OR REPLACE INTO revision (contents_id, revision) VALUES (@p0, @p1)", contentsId, revision) > 0;

	internal static BookAuthorAndPublisherWrapper GetBookAuthorAndPublisher(IntPtr db, int bookId) =>
		Db(db).Query("SELECT title, author, publisher FROM book WHERE book_id = @p0",
			r => new BookAuthorAndPublisherWrapper { title = r.Text("title"), author = r.Text("author"), publisher = r.Text("publisher") }, bookId).FirstOrDefault();

	/// <summary>
	/// The neighbour (step +1 or -1) of a book in its series: EXIST when it is here and downloaded,
	/// NOT_DOWNLOADED when it is here without its file, else NOT_EXIST with the series and number to look for.
	/// </summary>
	internal static CheckNextTitleDataWrapper CheckNeighbourTitle(IntPtr db, int bookId, int step)
	{
		NativeDatabase d = Db(db);
		CheckNextTitleDataWrapper result = new CheckNextTitleDataWrapper { status = CLI_CHECK_NEXT_TITLE.NOT_EXIST, bookIdNext = -1 };
		BookWrapper book = GetBookInformation(db, bookId);
		if (book == null)
		{
			result.status = CLI_CHECK_NEXT_TITLE.ERROR;
			return result;
		}
		string titleId = d.Text("SELECT title_id FROM book WHERE book_id = @p0", bookId);
		result.titleIdNext = titleId;
		result.titleNoNext = book.titleNo + step;
		List<int> ids = d.Query("SELECT book_id FROM book WHERE title_id = @p0 AND title_no = @p1 AND book_id <> @p2", r => r.Int("book_id"), titleId, result.titleNoNext, bookId);
		BookWrapper next = ids.Count == 0 || string.IsNullOrEmpty(titleId) ? null : GetBookInformation(db, ids[0]);
		if (next != null)
		{
			result.status = next.downloaded ? CLI_CHECK_NEXT_TITLE.EXIST : CLI_CHECK_NEXT_TITLE.NOT_DOWNLOADED;
			result.bookIdNext = next.bookId;
			result.titleNext = next.title;
			result.nextTitleThumbnailPath = next.thumbnailPath;
			result.nextTitlePath = GetFilePath(db, next.bookId).FirstOrDefault();
			result.downloadURL = next.download_url;
			result.programId = next.productId;
			result.itemId = next.salesId;
		}
		return result;
	}

	// ---- common database: programs bought or imported, their files ----

	/// <summary>
	/// Registers a program with its items and files (or refreshes the one with the same program id).
	/// shelfId -1 puts a new book at the end of the default bookshelf's first shelf.
	/// </summary>
	internal static bool InsertProgram(IntPtr db, ProgramDetailWrapper p)
	{
		NativeDatabase d = Db(db);
		ItemDetailWrapper item = p.itemDetailArray == null ? null : p.itemDetailArray.FirstOrDefault();
		string author = p.authorArray == null ? p.author : string.Join(", ", p.authorArray.Where(a => a != null).Select(a => a.name));
		string authorKana = p.authorArray == null ? null : string.Join(", ", p.authorArray.Where(a => a != null).Select(a => a.nameKana));
		long genreId = 0;
		if (p.genre != null && !string.IsNullOrEmpty(p.genre.name ?? p.genre.genreCode))
		{
			d.Execute("INSERT OR IGNORE INTO genre (name, name_kana, genre_code) VALUES (@p0, @p1, @p2)", p.genre.name, p.genre.nameKana, p.genre.genreCode ?? p.genre.name);
			genreId = d.Long("SELECT genre_id FROM genre WHERE genre_code = @p0", p.genre.genreCode ?? p.genre.name);
		}
		long bookId = string.IsNullOrEmpty(p.programId) ? 0 : d.Long("SELECT book_id FROM book WHERE program_id = @p0", p.programId);
		if (bookId == 0)
		{
			long shelfId = p.shelfId > 0 ? p.shelfId : d.Long("SELECT s.shelf_id FROM shelf s JOIN bookshelf b ON b.bookshelf_id = s.bookshelf_id WHERE b.default_flag = 1 AND b.is_smart = 0 ORDER BY s.shelf_index LIMIT 1");
			bookId = d.Insert("INSERT INTO book (shelf_id, shelf_position, program_id) VALUES (@p0, (SELECT COALESCE(MAX(shelf_position) + 1, 0) FROM book WHERE shelf_id = @p0), @p1)",
				shelfId == 0 ? null : (object)shelfId, p.programId);
		}
		d.Execute("UPDATE book SET item_id = @p1, order_id = @p2, sync_id = @p3, title_id = @p4, title = @p5, title_kana = @p6, author = @p7, author_kana = @p8, " +
			"publisher = @p9, publisher_kana = @p10, description = @p11, series = @p12, title_no = @p13, isbn = @p14, pub_date = @p15, genre_id = @p16, program_type = @p17, " +
			"thumbnail_path = @p18, thumbnail_url = @p19, purchase_device = @p20, purchase_date = @p21, reading_limit = @p22, reading_notification_date = @p23, " +
			"redownload_limit = @p24, redownload_notification_date = @p25, rental_flag = @p26, " +
			"series_id = COALESCE((SELECT MIN(book_id) FROM book WHERE series = @p12 AND @p12 IS NOT NULL AND @p12 <> ''), 0) WHERE book_id = @p0",
			bookId, item?.itemId, item?.orderId, p.syncId, p.series, p.title, p.titleKana, author, authorKana,
			p.publisher?.name ?? p.publisherStr, p.publisher?.nameKana, p.description, p.series, p.titleNo, p.baseIsbn, p.pubDateString, genreId, (int)p.programType,
			p.thumbnailPath, p.thumbnailUrl, item?.purchaseDeviceType ?? 0, p.purchaseDate, p.readingLimit, p.readingNotificationDate,
			p.redownloadLimit, p.redownloadNotificationDate, p.rentalFlag ? 1 : 0);
		if (item != null && item.fileArray != null)
		{
			d.Execute("DELETE FROM book_file WHERE book_id = @p0", bookId);
			foreach (FileInformationWrapper f in item.fileArray.Where(f => f != null))
			{
				d.Execute("INSERT INTO book_file (book_id, path, url, format, format_version, file_size, download_status) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
					bookId, f.path, f.urlArray == null ? null : f.urlArray.FirstOrDefault(), f.formatId, f.formatVersion, f.fileSize, f.downloadStatus);
			}
		}
		p.bookId = (int)bookId;
		return true;
	}

	internal static BookAttributeWrapper GetBookAttribute(IntPtr db, int bookId)
	{
		BookAttributeWrapper attribute = Db(db).Query("SELECT * FROM book_file WHERE book_id = @p0 ORDER BY attribute_id LIMIT 1",
			r => new BookAttributeWrapper { attributeId = r.Int("attribute_id"), bookId = r.Int("book_id"), path = r.Text("path"), format = r.Int("format") }, bookId).FirstOrDefault();
		if (attribute != null)
		{
			attribute.downloadUrlArray = Db(db).Query("SELECT url FROM book_file WHERE book_id = @p0 AND url IS NOT NULL ORDER BY attribute_id", r => r.Text("url"), bookId).ToArray();
		}
		return attribute;
	}

	/// <summary>A file has been downloaded to attribute.path (or dropped): its record follows.</summary>
	internal static bool ChangingFileDownload(IntPtr db, BookAttributeWrapper attribute, bool isDownload) =>
		Db(db).Execute("UPDATE book_file SET path = @p1, url = COALESCE(@p2, url), download_status = @p3 WHERE attribute_id = @p0",
			attribute.attributeId, isDownload ? attribute.path : null, attribute.downloadUrlArray == null ? null : attribute.downloadUrlArray.FirstOrDefault(),
			(int)(isDownload ? CLI_DOWNLOAD_STATUS.Downloaded : CLI_DOWNLOAD_STATUS.NotDownloaded)) > 0;

	/// <summary>A book is to be downloaded again from url.</summary>
	internal static bool ChangingFileDownload(IntPtr db, int bookId, string url) =>
		Db(db).Execute("UPDATE book_file SET url = @p1, download_status = @p2 WHERE book_id = @p0", bookId, url, (int)CLI_DOWNLOAD_STATUS.WaitToDownload) > 0;

	internal static bool UpdateAttribute(IntPtr db, int attributeId, string value, bool enabled) =>
		Db(db).Execute("UPDATE book_file SET value = @p1, enabled = @p2 WHERE attribute_id = @p0", attributeId, value, enabled ? 1 : 0) > 0;

	internal static bool SetDownloadStatus(IntPtr db, int bookId, CLI_DOWNLOAD_STATUS status) =>
		Db(db).Execute("UPDATE book_file SET download_status = @p1 WHERE book_id = @p0", bookId, (int)status) > 0;

	internal static void InsertNews(IntPtr db, int newsId, int kind, string title, string body, string url, int purchaseCount, int isDownloaded)
	{
		Db(db).Execute("INSERT OR REPLACE INTO news (news_id, kind, title, body, url, purchase_count, is_downloaded) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
			newsId, kind, title, body, url, purchaseCount, isDownloaded);
	}

	internal static int GetBookIdByProductId(IntPtr db, string programId)
	{
		object id = Db(db).Scalar("SELECT book_id FROM book WHERE program_id = @p0", programId);
		return id == null ? -1 : Convert.ToInt32(id);
	}

	internal static void Vacuum(IntPtr db)
	{
		Db(db).Execute("VACUUM");
	}

	// ---- licence keys and user metadata ----

	internal static LicenseWrapper GetLicense(IntPtr db, string member, string app) =>
		Db(db).Query("SELECT key_id, key FROM license WHERE member = @p0 AND app = @p1", r => new LicenseWrapper { key_id = r.Text("key_id"), key = r.Text("key") }, member, app ?? "").FirstOrDefault();

	internal static void AddLicense(IntPtr db, string member, string app, string keyId, string key)
	{
		Db(db).Execute("INSERT OR REPLACE INTO license (app, member, key_id, key) VALUES (@p0, @p1, @p2, @p3)", app ?? "", member ?? "", keyId, key);
	}

	internal static void RemoveLicense(IntPtr db, string member, string app)
	{
		Db(db).Execute("DELETE FROM license WHERE member = @p0 AND app = @p1", member ?? "", app ?? "");
	}

	internal static string GetMetadata(IntPtr db, string name) => Db(db).Text("SELECT value FROM metadata WHERE name = @p0", name);

	internal static void SetMetadata(IntPtr db, string name, string value)
	{
		Db(db).Execute("INSERT OR REPLACE INTO metadata (name, value) VALUES (@p0, @p1)", name, value);
	}

	// ---- schema update of the database files in a folder ----

	private static IEnumerable<string> DatabaseFiles(string folder)
	{
		byte[] header = System.Text.Encoding.ASCII.GetBytes("SQLite format 3\0");
		foreach (string path in Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0])
		{
			byte[] head = new byte[header.Length];
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				if (stream.Read(head, 0, head.Length) == head.Length && head.SequenceEqual(header))
				{
					yield return path;
				}
			}
		}
	}

	/// <summary>
	/// Brings every database file in folder (the template copied for a new member among them) to the current
	/// schema: missing tables are made, data stays.
	/// </summary>
	internal static bool UpdateAll(string folder, bool resetServerUpdate)
	{
		foreach (string path in DatabaseFiles(folder).ToList())
		{
			using (Microsoft.Data.Sqlite.SqliteConnection connection = NativeDatabase.Open(path))
			{
				NativeDatabase.Apply(connection);
				if (resetServerUpdate)
				{
					using (Microsoft.Data.Sqlite.SqliteCommand command = connection.CreateCommand())
					{
						command.CommandText = "UPDATE bookshelf SET server_update = 0; UPDATE shelf SET server_update = 0; UPDATE book SET server_update = 0; " +
							"UPDATE annotation SET server_update = 0; UPDATE reading SET server_update = 0;";
						command.ExecuteNonQuery();
					}
				}
			}
		}
		return Directory.Exists(folder);
	}
}
