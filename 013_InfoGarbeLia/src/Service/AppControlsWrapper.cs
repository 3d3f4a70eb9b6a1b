namespace Info.GarbeLia.Service
{
    /// <summary>
    /// App control data as received, tagged with the API version and last modified time of the
    /// fetch.
    /// </summary>
    public class AppControlsWrapper : Database.CCommonWrapper
    {
        /// <summary>
        /// 取得時のAPIバージョン情報
        /// </summary>
        public string version;

        /// <summary>
        /// 最終更新時刻
        /// </summary>
        public long lastModified;

        /// <summary>
        /// アプリ制御情報
        /// </summary>
        public AppControlWrapper[] controls;
    }
}
