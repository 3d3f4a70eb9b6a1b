// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia): smart bookshelves, whose books are
// the library's books that match a stored search condition (JSON of SmartSearchConditionWrapper), grouped
// into sections by title, purchase month, reading month or author. Written from the callers in 016 and 017.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Info.GarbeLia.Database;

internal partial class Module1
{
	private static SmartBookShelfWrapper ReadSmart(NativeDatabase.Row r) => new SmartBookShelfWrapper
	{
		bookShelfId = r.Int("bookshelf_id"),
		name = r.Text("name"),
		displayOrder = r.Int("display_order"),
		displayType = (CLI_BOOKSHELF_DISPLAY_TYPE)r.Int("display_type"),
		backgroundData = FromJson<BookShelfBackgroundDataWrapper>(r.Text("background")) ?? new BookShelfBackgroundDataWrapper(),
		searchCondition = r.Text("search_condition"),
		lastSectionType = r.Int("last_section_type"),
		lastSectionIndex = r.Int("last_section_index"),
		lastSectionOrder = r.Int("last_section_order"),
		lastBookId = r.Int("last_book_id"),
	};

	internal static SmartBookShelfWrapper[] GetSmartBookShelfArray(IntPtr lib)
	{
		SmartBookShelfWrapper[] shelves = Db(lib).Query("SELECT * FROM bookshelf WHERE is_smart = 1 ORDER BY display_order, bookshelf_id", ReadSmart).ToArray();
		foreach (SmartBookShelfWrapper shelf in shelves)
		{
			shelf.bookCount = Match(lib, FromJson<SmartSearchConditionWrapper>(shelf.searchCondition)).Length;
		}
		return shelves;
	}

	internal static string GetSearchConditionJson(IntPtr lib, int bookShelfId) =>
		Db(lib).Text("SELECT search_condition FROM bookshelf WHERE bookshelf_id = @p0", bookShelfId);

	internal static int RegistSmartBookShelfBase(IntPtr lib, SmartSearchConditionWrapper condition, string name, BookShelfBackgroundDataWrapper background, bool isDefault)
	{
		NativeDatabase db = Db(lib);
		return (int)db.Insert("INSERT INTO bookshelf (name, display_order, display_type, background, is_smart, search_condition, default_flag) VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p5)",
			name, NextBookShelfOrder(db), (int)NativeInitializerWrapper.getSmartBookShelfCreateLayout(), ToJson(background), ToJson(condition), isDefault ? 1 : 0);
	}

	internal static bool UpdateSmartBookShelf(IntPtr lib, int bookShelfId, SmartSearchConditionWrapper condition) =>
		Db(lib).Execute("UPDATE bookshelf SET search_condition = @p1, server_update = 1 WHERE bookshelf_id = @p0 AND is_smart = 1", bookShelfId, ToJson(condition)) > 0;

	internal static bool UpdateSmartBookShelfName(IntPtr lib, int bookShelfId, string name) =>
		Db(lib).Execute("UPDATE bookshelf SET name = @p1, server_update = 1 WHERE bookshelf_id = @p0 AND is_smart = 1", bookShelfId, name) > 0;

	/// <summary>The library's books that a condition selects; no condition or no types selects all.</summary>
	internal static BookWrapper[] Match(IntPtr lib, SmartSearchConditionWrapper condition)
	{
		BookWrapper[] books = Books(lib, "WHERE 1 = 1");
		if (condition == null || condition.typeList == null || condition.typeList.Length == 0)
		{
			return books;
		}
		NativeDatabase db = Db(lib);
		Dictionary<int, string> shelfNames = db.Query("SELECT shelf_id, name FROM shelf", r => new KeyValuePair<int, string>(r.Int("shelf_id"), r.Text("name"))).ToDictionary(p => p.Key, p => p.Value);
		Dictionary<int, string> shelfSyncIds = db.Query("SELECT s.shelf_id, b.sync_id FROM shelf s JOIN bookshelf b ON b.bookshelf_id = s.bookshelf_id", r => new KeyValuePair<int, string>(r.Int("shelf_id"), r.Text("sync_id"))).ToDictionary(p => p.Key, p => p.Value);
		Dictionary<string, string> genreNames = db.Query("SELECT genre_id, name FROM genre", r => new KeyValuePair<string, string>(r.Text("genre_id"), r.Text("name"))).ToDictionary(p => p.Key, p => p.Value);
		SmartSearchConditionDetailWrapper c = condition.condition ?? new SmartSearchConditionDetailWrapper();
		return books.Where(b =>
		{
			string shelfName, shelfSyncId, genreName;
			shelfNames.TryGetValue(b.shelfId, out shelfName);
			shelfSyncIds.TryGetValue(b.shelfId, out shelfSyncId);
			genreNames.TryGetValue(b.genreOrderIndex ?? "", out genreName);
			Func<CLI_SMART_SEARCH_CONDITION, bool> test = t => Test(t, c, b, shelfName, shelfSyncId, genreName);
			return condition.isOrFlag ? condition.typeList.Any(test) : condition.typeList.All(test);
		}).ToArray();
	}

	private static bool Within(long time, int count, int unitDays) => count <= 0 || (time > 0 && time >= Now() - (long)count * unitDays * 86400);

	private static bool Contains(string value, string[] words) =>
		words == null || words.Length == 0 || (value != null && words.Any(w => value.IndexOf(w ?? "", StringComparison.OrdinalIgnoreCase) >= 0));

	private static bool Test(CLI_SMART_SEARCH_CONDITION type, SmartSearchConditionDetailWrapper c, BookWrapper b, string shelfName, string shelfSyncId, string genreName)
	{
		long bought = b.addOrderIndex, read = b.readingOrderIndex;
		switch (type)
		{
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASE: return bought >= c.purchase;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASEA: return c.purchaseA == 0 || bought <= c.purchaseA;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASEY: return Within(bought, c.purchaseY, 365);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASEM: return Within(bought, c.purchaseM, 30);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASEW: return Within(bought, c.purchaseW, 7);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PURCHASED: return Within(bought, c.purchaseD, 1);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READING: return read >= c.reading;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGA: return c.readingA == 0 || read <= c.readingA;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGY: return Within(read, c.readingY, 365);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGM: return Within(read, c.readingM, 30);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGW: return Within(read, c.readingW, 7);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGD: return Within(read, c.readingD, 1);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_READINGN: return read == 0;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_AUTHOR: return Contains(b.author, c.author);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_TITLE: return Contains(b.title, c.title);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PUBLISHER: return Contains(b.publisher, c.publisher);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_SHELF: return Contains(shelfName, c.shelf);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_SHELF_SYNCID: return Contains(shelfSyncId, c.shelf);
			// The library keeps no tags and no download dates: a book meets such a condition only when it names none.
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_TAG: return Contains(null, c.tag);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOAD: return c.download <= 0;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADA: return c.downloadA <= 0;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADY: return Within(0, c.downloadY, 365);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADM: return Within(0, c.downloadM, 30);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADW: return Within(0, c.downloadW, 7);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADD: return Within(0, c.downloadD, 1);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_GENRE: return Contains(genreName, c.genre);
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_TYPE: return b.format == c.type;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_DOWNLOADED: return b.downloaded == c.downloaded;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_PREORDER: return b.reservationFlag;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_RATING: return b.rate == c.evaluation;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_EVAL_GT: return b.rate > c.evalGT;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_EVAL_LT: return b.rate < c.evalLT;
			case CLI_SMART_SEARCH_CONDITION.SMART_SEARCH_ONLIMITALL: return b.readingLimit > 0 || b.redownloadLimit > 0;
			default: return true;
		}
	}

	/// <summary>The section a book falls in for a smart bookshelf's grouping, and the order of sections.</summary>
	private static string SectionOf(CLI_SMART_SECTION section, BookWrapper b)
	{
		switch (section)
		{
			case CLI_SMART_SECTION.SMART_REGIST_SECTION:
				return MonthOf(b.addOrderIndex, NativeInitializerWrapper.getSmartShelfSectionUnknown());
			case CLI_SMART_SECTION.SAMART_READING_SECTION:
				return MonthOf(b.readingOrderIndex, NativeInitializerWrapper.getSmartShelfSectionNotRead());
			case CLI_SMART_SECTION.SMART_AUTHOR_SECTION:
				return string.IsNullOrEmpty(b.author) ? NativeInitializerWrapper.getSmartShelfSectionAuthorUnknown() : b.author;
			default:
				string title = string.IsNullOrEmpty(b.titleKana) ? b.title : b.titleKana;
				return string.IsNullOrEmpty(title) ? NativeInitializerWrapper.getSmartShelfSectionUnknown() : title.Substring(0, 1).ToUpperInvariant();
		}
	}

	private static string MonthOf(long time, string none)
	{
		if (time <= 0)
		{
			return none;
		}
		string format = NativeInitializerWrapper.getSmartShelfYearMonth();
		return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.ToString(string.IsNullOrEmpty(format) ? "yyyy/MM" : format, CultureInfo.InvariantCulture);
	}

	private static List<IGrouping<string, BookWrapper>> Sections(IntPtr lib, int bookShelfId, CLI_SMART_SECTION section)
	{
		IEnumerable<IGrouping<string, BookWrapper>> groups = Match(lib, FromJson<SmartSearchConditionWrapper>(GetSearchConditionJson(lib, bookShelfId)))
			.GroupBy(b => SectionOf(section, b) ?? "");
		bool newestFirst = section == CLI_SMART_SECTION.SMART_REGIST_SECTION || section == CLI_SMART_SECTION.SAMART_READING_SECTION;
		return (newestFirst ? groups.OrderByDescending(g => g.Key, StringComparer.Ordinal) : groups.OrderBy(g => g.Key, StringComparer.Ordinal)).ToList();
	}

	internal static ShelfSectionWrapper[] GetSectionArray(IntPtr lib, int bookShelfId, CLI_SMART_SECTION section) =>
		Sections(lib, bookShelfId, section).Select((g, i) => new ShelfSectionWrapper { index = i, name = g.Key, bookCount = g.Count() }).ToArray();

	internal static BookWrapper[] GetSmartBookArrayEx(IntPtr lib, int bookShelfId, CLI_SMART_SECTION section, int sectionIndex)
	{
		List<IGrouping<string, BookWrapper>> sections = Sections(lib, bookShelfId, section);
		return sectionIndex >= 0 && sectionIndex < sections.Count ? sections[sectionIndex].ToArray() : new BookWrapper[0];
	}
}
