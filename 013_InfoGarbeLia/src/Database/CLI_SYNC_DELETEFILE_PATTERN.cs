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
    }
}
