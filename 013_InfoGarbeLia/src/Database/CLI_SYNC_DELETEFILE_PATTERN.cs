/*
 * File deletion patterns used in sync: delete all files, delete unencrypted files, delete
 * encrypted files, or delete nothing. Many alias names map onto the first three values, so
 * different alias names can compare equal.
 */
namespace Info.GarbeLia.Database
{
    /// <summary>
    /// ファイル削除パターン
    /// </summary>
    public enum CLI_SYNC_DELETEFILE_PATTERN
    {
        /// <summary>
        /// 全ファイル削除
        /// </summary>
        SYNC_DELETEFILE_ALL,

        /// <summary>
        /// 暗号化されていないファイルの削除
        /// </summary>
        SYNC_DELETEFILE_PERMITDIR,

        /// <summary>
        /// 暗号化ファイルの削除
        /// </summary>
        SYNC_DELETEFILE_ENCRYPT,
        /// <summary>
        /// Implicitly 3, one past SYNC_DELETEFILE_ENCRYPT. No alias shares this value.
        /// </summary>
        E_SYNC_DELETE_NONE,
        E_SYNC_DELETE_ALL = SYNC_DELETEFILE_ALL, CLI_SYNC_DELETEFILE_DEFAULT = SYNC_DELETEFILE_ALL, SYNCDELETEFILE_FNAME_GUID = SYNC_DELETEFILE_ALL,
        E_SYNC_DELETE_PARTIAL = SYNC_DELETEFILE_PERMITDIR, CLI_SYNC_DELETEFILE_L_RETRY = SYNC_DELETEFILE_PERMITDIR, SYNCDELETEFILE_FULLHOSTPATH = SYNC_DELETEFILE_PERMITDIR,
        CLI_SYNC_DELETEFILE_M_LIMIT = SYNC_DELETEFILE_ENCRYPT, SYNCDELETEFILE_RETERATIVE = SYNC_DELETEFILE_ENCRYPT,
    }
}
