/*
 * Sync content kinds are store, preinstalled and other books. The alias members reuse these three
 * values, so names like ALL and E_CONTENT compare equal to SYNC_CONTENT_STORE.
 */
namespace Info.GarbeLia.Database
{
    public enum CLI_SYNC_CONTENT_TYPE
    {
        SYNC_CONTENT_STORE,		// 本棚の通常書籍で同期した本
        SYNC_CONTENT_PREIN,		// プリインストールアプリをDLして、同期した本
        SYNC_CONTENT_OWN,		// それ以外の本
        CLI_STORE_CONTENT = SYNC_CONTENT_STORE, ALL = SYNC_CONTENT_STORE, E_CONTENT = SYNC_CONTENT_STORE, OWN_COVER = SYNC_CONTENT_STORE, _1_DATA = SYNC_CONTENT_STORE,
        CLI_READERSTORE_PDF = SYNC_CONTENT_PREIN, CLI_OTHER_CONTENT = SYNC_CONTENT_OWN,
    }
}
