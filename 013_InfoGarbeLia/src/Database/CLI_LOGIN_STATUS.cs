/*
 * Login states, where zero means logged in and negative values mean not logged in or a network
 * error; the alias names reuse these three values, so SUCCESS equals STATUS_LOGIN and UNAUTHORIZED
 * equals CLI_LOGIN_STATUS_LOGOUT.
 */
namespace Info.GarbeLia.Database
{
    public enum CLI_LOGIN_STATUS
    {
        STATUS_LOGIN = 0,  // ログイン状態
        STATUS_NOT_LOGIN = -1, // 未ログイン状態
        STATUS_LOGIN_NETERROR = -2,	// ログインネットワーク接続エラー
        SUCCESS = STATUS_LOGIN, CLI_LOGIN_STATUS_LOGOUT = STATUS_NOT_LOGIN, UNAUTHORIZED = STATUS_NOT_LOGIN, ERROR = STATUS_LOGIN_NETERROR
    }
}
