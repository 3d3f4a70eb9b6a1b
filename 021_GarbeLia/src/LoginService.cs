/*
 * Adapts a login wrapper to IAccountService. Account calls go to one LoginServiceWrapper instance,
 * while the assertion id, member id, member type and clearing use its static methods. Each
 * SecureString headed for the wrapper is first turned into base64 AES text by
 * SecureStringCrypto.Encrypt, and the two credential getters run the wrapper's stored values back
 * through SecureStringCrypto.Decrypt. GetAppControls fetches the app control list and keeps only
 * entries that match this OS, OS version, app version and the current time, raising flags for
 * update and account-lock entries. Static helpers turn an error code into a message or exception,
 * and say whether a code is a communication error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Dalneto.Controls.Utils;
using Dalneto.Utils.Diagnostics;
using SOD = GarbeLia.Core.App.DataAccess.Service;

internal sealed class LoginService : IAccountService
{
    /// <summary>
    /// ログインサービスインスタンス
    /// </summary>
    private LoginServiceWrapper mLoginObj;

    public LoginService()
    {
        this.mLoginObj = new LoginServiceWrapper();
    }

    #region AssertionId system
    /// <summary>
    /// 認証キー取得
    /// </summary>
    /// <returns>認証キー</returns>
    public String GetAssertionId()
    {
        // This is a static call on LoginServiceWrapper that bypasses mLoginObj, so the value is
        // not tied to this instance; the three getters below work the same way.
        return LoginServiceWrapper.getAssertionId();
    }
    #endregion

    #region member_id
    /// <summary>
    /// メンバーid取得
    /// </summary>
    /// <returns>メンバーid</returns>
    public String GetUserName()
    {
        return LoginServiceWrapper.getMemberId();
    }
    #endregion

    #region member_type
    /// <summary>
    /// メンバー種類取得
    /// </summary>
    /// <returns>メンバー種類</returns>
    public int GetMemberType()
    {
        return LoginServiceWrapper.getMemberType();
    }
    #endregion

    #region ClearAssertionId
    /// <summary>
    /// 認証キー削除
    /// </summary>
    public void ClearAssertionId()
    {
        LoginServiceWrapper.clearAssertionId();
    }
    #endregion

    #region login
    /// <summary>
    /// 最後のエラーコード、メッセージ取得
    /// </summary>
    /// <param name="errMessage">エラーメッセージ</param>
    /// <returns>最後のエラーコード</returns>
    public CLI_API_ERRORCODE GetLastError(out string errMessage)
    {
        string err = string.Empty;
        // err starts empty and is filled through ref, so errMessage is empty when the wrapper
        // leaves it unchanged.
        CLI_API_ERRORCODE status = mLoginObj.getLastError(ref err);
        errMessage = err;

        return status;
    }

    /// <summary>
    /// ログイン実行
    /// </summary>
    /// <param name="mail">メールアドレス</param>
    /// <param name="pass">パスワード</param>
    /// <param name="keepMe">継続フラグ</param>
    /// <returns>ログイン処理が成功した場合はtrue</returns>
    public bool LoginWithFlag(string mail, SecureString pass, bool keepMe)
    {
        // A null email or password returns false without calling the wrapper. An empty password is
        // still sent, because Encrypt turns it into an empty string.
        if(mail == null || pass == null) return false;

        // The password reaches the wrapper only as base64 AES text from
        // SecureStringCrypto.Encrypt; every SecureString this class hands to mLoginObj gets the
        // same conversion.
        return mLoginObj.login(mail, SecureStringCrypto.Encrypt(pass), keepMe);
    }

    /// <summary>
    /// 自動ログイン実行
    /// </summary>
    /// <param name="memberId">メンバーID</param>
    /// <param name="sessionId">セッションID</param>
    /// <param name="memberType">メンバー種類</param>
    /// <returns>ログイン処理が成功した場合はtrue</returns>
    public bool LoginWithIndex(string memberId, SecureString sessionId, int memberType)
    {
        return mLoginObj.autoLogin(memberId, SecureStringCrypto.Encrypt(sessionId), memberType);
    }

    /// <summary>
    /// ログアウト
    /// </summary>
    /// <param name="memberId">認証ID</param>
    /// <returns>ログアウト処理が成功した場合はtrue</returns>
    public bool Logout(string memberId)
    {
        return mLoginObj.logout(memberId);
    }

    /// <summary>
    /// ログイン状態確認
    /// </summary>
    /// <param name="refresh">有効期間更新要求</param>
    /// <param name="sessionId">セッションID</param>
    /// <returns>ログイン状態</returns>
    public CLI_LOGIN_STATUS AttemptLogin(bool refresh, SecureString sessionId)
    {
        if(sessionId == null)
        {
            // A null session id is reported as logged out without asking the wrapper.
            return CLI_LOGIN_STATUS.CLI_LOGIN_STATUS_LOGOUT;
        }

        return mLoginObj.checkLogin(refresh, SecureStringCrypto.Encrypt(sessionId));
    }

    /// <summary>
    /// デバイス登録情報取得
    /// </summary>
    /// <param name="sessionId">セッションID</param>
    public RegisteredMachineWrapper[] GetRegisteredMachines(string memberId, SecureString sessionId)
    {
        return mLoginObj.getRegisteredMachines(memberId, SecureStringCrypto.Encrypt(sessionId));
    }

    /// <summary>
    /// デバイス登録解除処理
    /// </summary>
    /// <param name="sessionId">セッションID</param>
    public bool ChangePassword(string memberId, string machine_id, SecureString sessionId)
    {
        // Passes the machine id and the encrypted session id to unregistMachine and returns its
        // result.
        return mLoginObj.unregistMachine(memberId, machine_id, SecureStringCrypto.Encrypt(sessionId));
    }

    /// <summary>
    /// コントロール情報取得
    /// </summary>
    /// <returns>コントロール情報</returns>
    public AppControlsWrapper GetAppControls(out bool fLimitAppUpdate,out bool fLimitAccountLock)
    {
        // Both flags start false and stay false on the early null return or when no control
        // survives the filters.
        fLimitAppUpdate = false;
        fLimitAccountLock = false;
        var reqOsName = GarbeLia.AppInfo.getOsName();

        // OS names are compared without regard to case by lowering both sides.
        reqOsName = reqOsName.ToLower();

        var controls = new List<AppControlWrapper>();
        var all = GetAppControl();

        // Returns null, not an empty wrapper, when the fetch yields nothing or has no control
        // array.
        if ( all == null || all.controls == null )
            return null;

        foreach( var c in all.controls )
        {
            // A control with a blank os applies to every OS and skips the OS version checks
            // entirely. When os is set, the name must match and the optional version range must
            // hold.
            if ( !string.IsNullOrWhiteSpace(c.os) )
            {
                var os = c.os.ToLower();

                if ( os != reqOsName)
                    continue;

                var osVer = Environment.OSVersion.Version;

                Version osMaxVer = null;
                // Bounds are inclusive, and a blank or unparsable bound is ignored.
                // Version.CompareTo ranks a missing component below any present one, so an
                // osMaxVer of "10.0" excludes an OS that reports 10.0.19045.0.
                if ( !string.IsNullOrWhiteSpace(c.osMaxVer) && Version.TryParse(c.osMaxVer, out osMaxVer) )
                {
                    if ( osVer.CompareTo(osMaxVer) > 0 )
                        continue;
                }

                Version osMinVer = null;
                if ( !string.IsNullOrWhiteSpace(c.osMinVer) && Version.TryParse(c.osMinVer, out osMinVer) )
                {
                    if ( osVer.CompareTo(osMinVer) < 0 )
                        continue;
                }
            }

            // The application version is the executing assembly's version, checked against the
            // same kind of optional, inclusive range.
            var appVer = Assembly.GetExecutingAssembly().GetName().Version;

            Version appMaxVer = null;
            if ( !string.IsNullOrWhiteSpace(c.appMaxVer) && Version.TryParse(c.appMaxVer, out appMaxVer) )
            {
                if ( appVer.CompareTo(appMaxVer) > 0 )
                    continue;
            }
            Version appMinVer = null;
            if ( !string.IsNullOrWhiteSpace(c.appMinVer) && Version.TryParse(c.appMinVer, out appMinVer) )
            {
                if ( appVer.CompareTo(appMinVer) < 0 )
                    continue;
            }


            // The time window uses Unix times. A value of 0 or less leaves that side open, and
            // both ends are inclusive.
            var now = DateTime.Now;
            var notBefore = UnixTimeDateTimeConverter.FromUnixTime(c.notBefore);
            if ( c.notBefore > 0 )
            {
                if ( now.CompareTo(notBefore) < 0 )
                    continue;
            }

            var notAfter = UnixTimeDateTimeConverter.FromUnixTime(c.notAfter);
            if ( c.notAfter > 0 )
            {
                if ( now.CompareTo(notAfter) > 0 )
                    continue;
            }

            // Any surviving control of these two types raises its flag; controls of other types
            // are kept in the result without setting a flag.
            if ( c.type == CLI_APP_CONTROL_TYPE.CLI_APP_CONTROL_TYPE_APP_UPDATE )
            {
                fLimitAppUpdate = true;
            }
            else if ( c.type == CLI_APP_CONTROL_TYPE.CLI_APP_CONTROL_TYPE_ACCOUNT_LOCK )
            {
                fLimitAccountLock = true;
            }

            controls.Add(c);
        }

        // The result keeps the fetched version and lastModified, but holds only the controls that
        // passed every filter, in their original order.
        return new AppControlsWrapper
        {
            version = all.version,
            lastModified = all.lastModified,
            controls = controls.ToArray()
        };
    }

    private AppControlsWrapper GetAppControl()
    {
        return this.mLoginObj.getAppControl(); 
    }
    #endregion

    public int LoginWithAssertionCode( string AssertionCode )
    {
        return mLoginObj.loginWithAssertionCode(AssertionCode);
    }

    public bool LoginGarbeLia( string memberId, SecureString sessionId )
    {
        // The session id is encrypted the same way as in the other login calls.
        return mLoginObj.loginGarbeLia(memberId, SecureStringCrypto.Encrypt(sessionId));
    }

    public bool ValidateUser(string nick_name)
    {
        return mLoginObj.getDummyAccount(nick_name);
    }

    public string GetServerUrl()
    {
        string strDecrypted;
        SecureString secStr;
        // Decrypt starts its outputs empty and its bool result is not used here, so a blank value
        // or a CryptographicException yields an empty string.
        SecureStringCrypto.Decrypt(mLoginObj.getGarbeLiaMemberId(), false, out strDecrypted, out secStr);
        return strDecrypted;
    }

    public SecureString GetGarbeLiaPassword()
    {
        string strDecrypted;
        SecureString secStr;
        // With returnSecureString true only secStr is filled; on failure it is an empty
        // SecureString, not null.
        SecureStringCrypto.Decrypt(mLoginObj.getGarbeLiaPassword(), true, out strDecrypted, out secStr);
        return secStr;
    }

    #region public#ResolveErrorMessage
    /// <summary>
    /// API共通の例外処理
    /// </summary>
    public static string ResolveErrorMessage( CLI_API_ERRORCODE errorcode, string message )
    {
        return ResolveErrorMessage(errorcode, message, null);
    }
    public static string ResolveErrorMessage( CLI_API_ERRORCODE errorcode, string message, string logPickup, bool invokeException = false )
    {
        // Success returns the message unchanged, with no logging and no exception.
        if(CLI_API_ERRORCODE.CLI_API_SUCCESS == errorcode) return message;
        // The error code is logged with the given pickup text only when one is supplied.
        if ( !string.IsNullOrWhiteSpace(logPickup) )
            Dalneto.Utils.Diagnostics.Report.Info(7000, logPickup, (int)errorcode);

        switch ( (CLI_API_ERRORCODE)errorcode )
        {
            // 問題のエラーコード
            case CLI_API_ERRORCODE.CLI_API_ERROR_NOT_AUTHORIZED:        // 認証キーが存在しない場合
                // With invokeException false, every case falls through to return the message. With
                // it true, each code throws its own exception type.
                if (invokeException) throw new SOD.AuthorizationRequiredException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_AUTHENTICATION:        // 認証に失敗した場合
                if (invokeException) throw new SOD.AuthenticationErrorException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_SESSION_EXPIRED:       // セッションの有効期限が切れた場合(サーバ上のセッション情報が更新されていない)
                if (invokeException) throw new SOD.SessionExpiredException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_LIST_OVER:             // デバイス数が上限に達している場合
                if (invokeException) throw new SOD.RegisteredMachiesLimitException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_INTERNAL:              // サーバ内部例外
                // Server internal errors always replace the message with the formatted
                // protocol-error resource, even when a message was given.
                message = string.Format(GarbeLia.Properties.Resources.WebErrorProtocolError, (int)errorcode);

                if (invokeException) throw new SOD.BookServiceException(message);
                break;

            // クライアント内部の例外
            case CLI_API_ERRORCODE.CLI_API_ERROR_TIMEOUT:               // ウェブ通信が最大待機時間を超過した場合
                // From here on the message is replaced only when empty. message must not be null
                // for these codes, because its Length is read.
                if (message.Length <= 0) message = GarbeLia.Properties.Resources.WebErrorTimeout;

                if (invokeException) throw new SOD.BookServiceNetworkTimeoutException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_ACCESS:                // 該当URLが存在しない
            case CLI_API_ERRORCODE.CLI_API_ERROR_SERVER_RESPONSE:       // サーバ応答エラー
                if (message.Length <= 0) message = GarbeLia.Properties.Resources.WebErrorConnectionFailed;

                if (invokeException) throw new SOD.BookServiceNetworkErrorException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_HTTP:                  // HTTPエラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_HTTPS:                 // HTTPSエラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_RECIVE:                // データ受信エラー
                if (message.Length <= 0) message = string.Format(GarbeLia.Properties.Resources.WebErrorProtocolError, (int)errorcode);

                if (invokeException) throw new SOD.BookServiceNetworkErrorException(message);
                break;
            case CLI_API_ERRORCODE.CLI_API_ERROR_ALLOC:                 // メモリ確保エラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_SRVLIST_DOWNLOAD:      // サーバ一覧ファイルのダウンロードに失敗した場合
                if (message.Length <= 0) message = string.Format(GarbeLia.Properties.Resources.WebErrorCannotAccess, (int)errorcode);

                if (invokeException) throw new SOD.BookServiceNetworkErrorException(message);
                break;

            // その他共通の例外
            default:
                // Any code not listed above throws the generic BookServiceException when an
                // exception is requested.
                if (invokeException) throw new SOD.BookServiceException(message);
                break;
        }

        return message;
    }

    /// <summary>
    /// エラーコードから、通信に関わる例外かどうかを調べます。
    /// </summary>
    /// <param name="errorcode"></param>
    /// <returns>通信関係の例外ならtrue、それ以外はfalse</returns>
    public static bool IsRetryableError(CLI_API_ERRORCODE errorcode)
    {
        // Returns true for exactly the codes grouped as client-side errors in ResolveErrorMessage:
        // timeout, access, server response, server-list download, HTTP, HTTPS, receive and
        // allocation. Keep the two lists in step when adding codes.
        bool isNetworkException = false;

        switch ((CLI_API_ERRORCODE)errorcode)
        {
            // クライアント内部の例外
            case CLI_API_ERRORCODE.CLI_API_ERROR_TIMEOUT:               // ウェブ通信が最大待機時間を超過した場合
            case CLI_API_ERRORCODE.CLI_API_ERROR_ACCESS:                // 該当URLが存在しない
            case CLI_API_ERRORCODE.CLI_API_ERROR_SERVER_RESPONSE:       // サーバ応答エラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_SRVLIST_DOWNLOAD:      // サーバ一覧ファイルのダウンロードに失敗した場合
            case CLI_API_ERRORCODE.CLI_API_ERROR_HTTP:                  // HTTPエラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_HTTPS:                 // HTTPSエラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_RECIVE:                // データ受信エラー
            case CLI_API_ERRORCODE.CLI_API_ERROR_ALLOC:                 // メモリ確保エラー
                isNetworkException = true;

                break;

            default:
                break;
        }

        return isNetworkException;
    }
    #endregion

}
