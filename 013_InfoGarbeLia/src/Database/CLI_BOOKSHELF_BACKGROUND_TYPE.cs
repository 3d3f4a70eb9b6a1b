/*
 * Bookshelf background kinds stored in backgroundType; value 3 has no name.
 */
namespace Info.GarbeLia.Database
{
	public enum CLI_BOOKSHELF_BACKGROUND_TYPE
	{
		NORMAL = 0,
		PALETTE = 1,
		DESIGN = 2,
		TYPE4 = 4,
		TYPE5 = 5,
	}
}
