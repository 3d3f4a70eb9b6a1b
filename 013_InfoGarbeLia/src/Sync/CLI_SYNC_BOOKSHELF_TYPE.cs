/*
 * Two bookshelf kinds, normal at 0 and smart at 1, and each alias names one of them.
 */
namespace Info.GarbeLia.Sync
{
	public enum CLI_SYNC_BOOKSHELF_TYPE
	{
		BOOKSHELF_TYPE_NORMAL,	// 通常書籍本棚
		BOOKSHELF_TYPE_SMART,	// スマート本棚
		CLI_SYNC_BOOKSHELF_TYPE_PERSONAL = BOOKSHELF_TYPE_NORMAL, CLI_SYNC_BOOKSHELF_TYPE_SMART = BOOKSHELF_TYPE_SMART
	}
}
