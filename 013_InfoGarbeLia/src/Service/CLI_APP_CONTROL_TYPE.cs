/*
 * App control kinds numbered 1 to 5: message, cache, update, update notification and account lock.
 */
namespace Info.GarbeLia.Service
{
    /// <summary>アプリ制御管理情報の制御種別</summary>
    public enum CLI_APP_CONTROL_TYPE
    {
        APP_CONTROL_MESSAGE = 1,

        APP_CONTROL_CACHE = 2,

        APP_CONTROL_UPDATE = 3,

        APP_CONTROL_UPDATE_NOTIFY = 4,

        /// <summary>
        /// UPDATE equals 3, the update value. LOGOUT equals 5, the account lock value.
        /// </summary>
        CLI_APP_CONTROL_TYPE_APP_UPDATE = APP_CONTROL_UPDATE, UPDATE = APP_CONTROL_UPDATE, CLI_APP_CONTROL_TYPE_ACCOUNT_LOCK = 5, LOGOUT = CLI_APP_CONTROL_TYPE_ACCOUNT_LOCK,
    }
}
