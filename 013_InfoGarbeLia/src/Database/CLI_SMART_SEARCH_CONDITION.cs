/*
 * Smart bookshelf search conditions, numbered one after another from 0 to 39. The purchase,
 * reading, download and preorder conditions each have a base member followed by lettered variants.
 * Evaluation is split into greater-than and less-than conditions.
 */
namespace Info.GarbeLia.Database
{
	public enum CLI_SMART_SEARCH_CONDITION
	{
		/// <summary>
		/// Every value is explicit, so reordering members keeps each number, and a new member needs
		/// an unused number such as 40.
		/// </summary>
		SMART_SEARCH_PURCHASE = 0,
		SMART_SEARCH_PURCHASEA = 1,
		SMART_SEARCH_PURCHASEY = 2,
		SMART_SEARCH_PURCHASEM = 3,
		SMART_SEARCH_PURCHASEW = 4,
		SMART_SEARCH_PURCHASED = 5,
		SMART_SEARCH_AUTHOR = 6,
		SMART_SEARCH_TITLE = 7,
		SMART_SEARCH_SHELF = 8,
		SMART_SEARCH_TYPE = 9,
		SMART_SEARCH_READING = 10,
		SMART_SEARCH_READINGA = 11,
		SMART_SEARCH_READINGY = 12,
		SMART_SEARCH_READINGM = 13,
		SMART_SEARCH_READINGW = 14,
		SMART_SEARCH_READINGD = 15,
		SMART_SEARCH_READINGN = 16,
		SMART_SEARCH_DOWNLOADED = 17,
		SMART_SEARCH_DOWNLOAD = 18,
		SMART_SEARCH_DOWNLOADA = 19,
		SMART_SEARCH_DOWNLOADY = 20,
		SMART_SEARCH_DOWNLOADM = 21,
		SMART_SEARCH_DOWNLOADW = 22,
		SMART_SEARCH_DOWNLOADD = 23,
		SMART_SEARCH_PREORDER = 24,
		SMART_SEARCH_PREORDERA = 25,
		SMART_SEARCH_PREORDERY = 26,
		SMART_SEARCH_PREORDERM = 27,
		SMART_SEARCH_PREORDERW = 28,
		SMART_SEARCH_PREORDERD = 29,
		SMART_SEARCH_PREORDERN = 30,
		SMART_SEARCH_RATING = 31,
		SMART_SEARCH_EVAL_GT = 32,
		SMART_SEARCH_EVAL_LT = 33,
		SMART_SEARCH_TAG = 34,
		SMART_SEARCH_GENRE = 35,
		SMART_SEARCH_PUBLISHER = 36,
		SMART_SEARCH_ALL = 37,
		SMART_SEARCH_ONLIMITALL = 38,
		SMART_SEARCH_SHELF_SYNCID = 39,
	}
}
