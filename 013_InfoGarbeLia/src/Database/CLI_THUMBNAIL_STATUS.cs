namespace Info.GarbeLia.Database
{
    /// <summary>
    /// サムネイルデータステータス
    /// </summary>
    public enum CLI_THUMBNAIL_STATUS
    {
        /// <summary> 初期状態 </summary>
        THUMBNAIL_STATUS_INIT = 0,

        /// <summary> DL待ち </summary>
        THUMBNAIL_STATUS_DLWAIT = 1,

        /// <summary> DL中 </summary>
        THUMBNAIL_STATUS_DLRUNNING = 2,

        /// <summary> DL完了 </summary>
        THUMBNAIL_STATUS_DLCOMPLETED = 3,

        /// <summary> DL失敗 </summary>
        THUMBNAIL_STATUS_DLFAILED = 4,

        /// <summary> DBなし </summary>
        THUMBNAIL_STATUS_NON = 5,

        /// <summary> DBエラー </summary>
        THUMBNAIL_STATUS_DBERROR = 6,

        /// <summary> リサイズエラー </summary>
        THUMBNAIL_STATUS_RESIZEERROR = 7,
    }
}
