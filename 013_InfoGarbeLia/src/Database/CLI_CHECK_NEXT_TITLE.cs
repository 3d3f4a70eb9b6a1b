namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Outcome of the next-title check; the viewers name the same outcomes differently (016, 017 and
	/// 021 run the same check, so their names for each step share one value).
	/// </summary>
	public enum CLI_CHECK_NEXT_TITLE
	{
		ERROR = -1,
		API_FAILED = ERROR,
		ERROR_SERVER = -2,
		NOT_EXIST = 0,
		NO_EXISTS = NOT_EXIST,
		NEXT_TITLE_NOT_SUPPORTED = NOT_EXIST,
		EXIST = 1,
		TITLE_EXISTS = EXIST,
		IN_HOUSE_DOWNLOADED = EXIST,
		NOT_DOWNLOADED = 2,
		NOT_DOWNLOAD = NOT_DOWNLOADED,
		IN_HOUSE_NOT_DOWNLOADED = NOT_DOWNLOADED,
		TITLE_NOT_EXISTS = NOT_DOWNLOADED,
		JUST_REGIST = 3,
		OK = JUST_REGIST,
		GET_NEXT_CONTENTS = JUST_REGIST,
		IN_STORE_DOWNLOADED = JUST_REGIST,
		NOT_BOUGHT = 4,
		HAVE_NO_BUY = NOT_BOUGHT,
		IN_STORE_UNBOUGHT = NOT_BOUGHT,
		GET_NEXT_CONTENTS_FAILED = NOT_BOUGHT,
	}
}
