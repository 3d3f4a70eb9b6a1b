/*
 * Handles account work through a login service wrapper: logging in and out, login checks,
 * registered machines, single sign-on, stored credentials and app-control entries. Every
 * SecureString password is sent as CryptoHelper.Encrypt's Base64 text, and stored credentials come
 * back through CryptoHelper.Decrypt. Several overloads share the name Login but do different jobs,
 * chosen by their parameters. Static helpers turn an error code into a message, optionally logging
 * it and throwing a matching exception, and classify codes as network failures.
 */
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;

using Dalneto.Utils.Diagnostics;

using System;
using System.Collections.Generic;
using System.Security;

using Dalneto.Controls.Utils;
using GarbeLia.Properties;
using GarbeLia.Core.App.DataAccess.Service;

// ライセンス認証ユーティリティクラス.
internal sealed class LoginGateway : IAccountService
{
	#region ローカル変数

	/// <summary>
	/// There is one service wrapper per gateway, and instance methods go through it. The
	/// assertion-ID, member-ID, member-type and clear calls use LoginServiceWrapper's static
	/// methods instead.
	/// </summary>
	private LoginServiceWrapper _loginService;   // ログインサービスラッパー

	#endregion

	#region パブリックメソッド

	// コンストラクタ.
	public LoginGateway()
	{
		this._loginService = new LoginServiceWrapper();
	}

	// アサーションIDを取得します。
	public String GetAssertionID()
	{
		return LoginServiceWrapper.getAssertionId();
	}

	// メンバーIDを取得します。
	public String GetAccountName()
	{
		return LoginServiceWrapper.getMemberId();
	}

	/// <summary>
	/// メンバータイプを取得する.
	/// </summary>
	/// <returns></returns>
	public int GetMemberType()
	{
		return LoginServiceWrapper.getMemberType();
	}

	// 認証情報をクリアする.
	public void ClearAssertionId()
	{
		LoginServiceWrapper.clearAssertionId();
	}

	// 最終処理結果を取得します.
	public CLI_API_ERRORCODE Login(out String dError)
	{
		// パラメタ設定.
		String strDetailError = string.Empty;
		// 処理実行.
		CLI_API_ERRORCODE errRes = this._loginService.getLastError(ref strDetailError);
		// The detail string starts empty and is copied out after the call, so the caller gets an
		// empty detail if the service leaves the ref value untouched.
		dError = strDetailError;
		return errRes;
	}

	/// <summary>
	/// ログインする
	/// </summary>
	/// <param name="userId">ユーザーID</param>
	/// <param name="password">パスワード</param>
	/// <param name="isSslUse">HTTPS通信を行うか</param>
	/// <returns>成功/失敗</returns>
	public Boolean Login(String userId, SecureString password, Boolean isSslUse)
	{
		// パラメタチェック.
		if (userId == null || password == null)
		{
			// A null user ID or password returns false before anything is encrypted or sent.
			return false;
		}
		// The password leaves only as CryptoHelper.Encrypt's Base64 text, and an empty password is
		// sent as an empty string.
		return this._loginService.login(userId, CryptoHelper.Encrypt(password), isSslUse);
	}

	/// <summary>
	/// 自動ログインする.
	/// </summary>
	/// <param name="userId"></param>
	/// <param name="password"></param>
	/// <param name="memberTypeId"></param>
	/// <returns></returns>
	public Boolean Login(String userId, SecureString password, int memberTypeId)
	{

		// Auto-login sends the same encrypted form together with the member type ID.
		return this._loginService.autoLogin(userId, CryptoHelper.Encrypt(password), memberTypeId);
	}

	/// <summary>
	/// ログアウトする.
	/// </summary>
	/// <param name="userId"></param>
	/// <returns></returns>
	public Boolean Logout(String userId)
	{
		return this._loginService.logout(userId);
	}

	/// <summary>
	/// ログインチェックを行う.
	/// </summary>
	/// <param name="isCheckMemberStatus"></param>
	/// <param name="password"></param>
	/// <returns></returns>
	public CLI_LOGIN_STATUS Login(Boolean isCheckMemberStatus, SecureString password)
	{
		// パラメタチェック.
		if (password == null)
		{
			// A null password reports ERROR without calling the service.
			return CLI_LOGIN_STATUS.ERROR;
		}
		return this._loginService.checkLogin(isCheckMemberStatus, CryptoHelper.Encrypt(password));
	}

	// 端末一覧を取得する.
	public RegisteredMachineWrapper[] GetRegisteredMachines(String userId, SecureString password)
	{
		return this._loginService.getRegisteredMachines(userId, CryptoHelper.Encrypt(password));
	}

	// アプリ端末登録を解除する.
	public bool Login(String userId, String machineId, SecureString password)
	{
		// This overload asks the service to unregister machineId for the user, sending the
		// encrypted password.
		return this._loginService.unregistMachine(userId, machineId, CryptoHelper.Encrypt(password));
	}

	// アプリ利用可否情報取得.
	public AppControlsWrapper Login(out Boolean isDispAppControl, out Boolean isExpiredAssertionId)
	{
		// Both flags start false and can only be set to true, by a surviving control of the
		// matching type.
		isDispAppControl = false;
		isExpiredAssertionId = false;
		List<AppControlWrapper> listControlWrapper = new List<AppControlWrapper>();
		String strOS = AppConstants.GetOsPid();
		strOS.ToLower();

		// アプリ利用可否情報取得.
		AppControlsWrapper appControlInfoWrapper = this.GetAppControl2();
		// A missing response or control array returns null, with both flags still false.
		if (appControlInfoWrapper == null || appControlInfoWrapper.controls == null)
		{
			return null;
		}

		// A control is kept only if it passes the OS, app-version and period checks in that order,
		// and any failed check skips it with continue.
		foreach (AppControlWrapper controlInfo in appControlInfoWrapper.controls)
		{
			// OS情報判定.
			{
				// A control with a blank os applies to every OS, and its OS version bounds are
				// then not checked at all.
				if (!String.IsNullOrWhiteSpace(controlInfo.os))
				{
					controlInfo.os.ToLower();
					if (controlInfo.os != strOS)
					{
						continue;
					}
					// Both bounds are inclusive, and a blank or unparseable bound is ignored.
					// Version treats missing parts as smaller, so a system at 6.1.7601 compares
					// above an osMaxVer of 6.1 and the control is skipped.
					Version verSys = System.Environment.OSVersion.Version;
					Version verMax;
					if (!String.IsNullOrWhiteSpace(controlInfo.osMaxVer) &&
						Version.TryParse(controlInfo.osMaxVer, out verMax))
					{
						if (0 < verSys.CompareTo(verMax))
						{
							continue;
						}
					}
					Version verMin;
					if (!String.IsNullOrWhiteSpace(controlInfo.osMinVer) &&
						Version.TryParse(controlInfo.osMinVer, out verMin))
					{
						if (0 > verSys.CompareTo(verMin))
						{
							continue;
						}
					}
				}
			}
			// アプリ情報判定.
			{
				// The app range uses the executing assembly's version with the same inclusive,
				// ignore-if-unparseable rules, whether or not an os was given.
				Version verApp = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				Version verMax;
				if (!String.IsNullOrWhiteSpace(controlInfo.appMaxVer) &&
					Version.TryParse(controlInfo.appMaxVer, out verMax))
				{
					if (0 < verApp.CompareTo(verMax))
					{
						continue;
					}
				}
				Version verMin;
				if (!String.IsNullOrWhiteSpace(controlInfo.appMinVer) &&
					Version.TryParse(controlInfo.appMinVer, out verMin))
				{
					if (0 > verApp.CompareTo(verMin))
					{
						continue;
					}
				}
			}
			// 期間判定.
			{
				// Compares the local current time with the Unix-time bounds, and a notBefore or
				// notAfter of zero or less disables that bound.
				DateTime dtNow = DateTime.Now;
				DateTime dtNotBefore = UnixTimeDateTimeConverter.FromUnixTime(controlInfo.notBefore);
				if (0 < controlInfo.notBefore && 0 > dtNow.CompareTo(dtNotBefore))
				{
					continue;
				}
				DateTime dtNotAfter = UnixTimeDateTimeConverter.FromUnixTime(controlInfo.notAfter);
				if (0 < controlInfo.notAfter && 0 < dtNow.CompareTo(dtNotAfter))
				{
					continue;
				}
			}
			// UPDATE and LOGOUT controls raise their flags, and controls of other types are still
			// added to the list.
			if (CLI_APP_CONTROL_TYPE.UPDATE == controlInfo.type)
			{
				isDispAppControl = true;
			}
			else if (CLI_APP_CONTROL_TYPE.LOGOUT == controlInfo.type)
			{
				isExpiredAssertionId = true;
			}
			// リストに追加. 
			listControlWrapper.Add(controlInfo);
		}

		// The result keeps the server's version and lastModified but holds only the surviving
		// controls, which is an empty array if none survive.
		AppControlsWrapper appControlInfo = new AppControlsWrapper()
		{
			version = appControlInfoWrapper.version,
			lastModified = appControlInfoWrapper.lastModified,
			controls = listControlWrapper.ToArray()
		};

		return appControlInfo;
	}

	/// <summary>
	/// アプリ利用可否情報取得.
	/// </summary>
	/// <returns></returns>
	private AppControlsWrapper GetAppControl2()
	{
		return this._loginService.getAppControl();
	}

	/// <summary>
	/// シングルサインオン用のログインを行う.
	/// </summary>
	/// <param name="assertionCode"></param>
	/// <returns></returns>
	public Int32 LoginWithAssertionCode(String assertionCode)
	{
		return this._loginService.loginWithAssertionCode(assertionCode);
	}

	/// <summary>
	/// HyBook認証情報を保持してるかどうかを確認する.
	/// </summary>
	/// <returns></returns>
	public Boolean LoginGarbeLia(String garbeLiaId, SecureString garbeLiaPassword)
	{
		return this._loginService.loginGarbeLia(garbeLiaId, CryptoHelper.Encrypt(garbeLiaPassword));
	}

	/// <summary>
	/// ダミーアカウント取得.
	/// </summary>
	/// <param name="garbeLiaId"></param>
	/// <returns></returns>
	public Boolean ValidateAccountName(string garbeLiaId)
	{
		return _loginService.getDummyAccount(garbeLiaId);
	}

	/// <summary>
	/// HyBookに保持してる情報のIDを取得する.
	/// </summary>
	/// <returns></returns>
	public String GetSessionToken()
	{
		String garbeliaId; 
		SecureString garbeliaPassword;

		// Decrypt's success flag is ignored, so a blank or undecryptable stored ID returns an
		// empty string.
		CryptoHelper.Decrypt(_loginService.getGarbeLiaMemberId(), false, out garbeliaId, out garbeliaPassword);
		return garbeliaId;
	}

	/// <summary>
	/// HyBookに保持してるパスワードを取得する.
	/// </summary>
	/// <returns></returns>
	public SecureString GetGarbeLiaPassword()
	{
		String garbeliaId; 
		SecureString garbeliaPassword;

		// In the same way, a failed decrypt returns an empty SecureString rather than null.
		CryptoHelper.Decrypt(_loginService.getGarbeLiaPassword(), true, out garbeliaId, out garbeliaPassword);
		return garbeliaPassword;
	}

	#region Exception送出処理

	/// <i4>
	/// サーバーから受け取ったエラーコードを対応するエラーメッセージに解釈する.
	/// </i4>
	/// <param name="eErrorCode">サーバー通信失敗時のエラーコード</param>
	/// <param name="strMessage">サーバー通信失敗時のエラーメッセージ</param>
	/// <returns>変換処理後のメッセージ</returns>
	public static String FormatError(CLI_API_ERRORCODE eErrorCode, String strMessage)
	{
		// Never throws and logs nothing, because no log key is passed and throwing is off.
		return FormatErrorAndThrow(eErrorCode, strMessage, null, false);
	}

	/// <i4>
	/// サーバーから受け取ったエラーコードを対応するエラーメッセージに解釈し、指定時は例外を送出する.
	/// </i4>
	/// <param name="eErrorCode">サーバー通信失敗時のエラーコード</param>
	/// <param name="strMessage">サーバー通信失敗時のエラーメッセージ</param>
	/// <param name="strLogKey">ログに出力する際の格納先キー</param>
	/// <param name="isThrowException">例外を送出するか</param>
	/// <returns>変換処理後のメッセージ</returns>
	public static String FormatErrorAndThrow(CLI_API_ERRORCODE eErrorCode, String strMessage, String strLogKey, Boolean isThrowException)
	{
		// NOERROR returns the message untouched, with no logging and no exception.
		if (CLI_API_ERRORCODE.CLIAPIERR_NOERROR == eErrorCode)  // 通常登録(エラー無し)
		{
			return strMessage;
		}
		// 記録.
		if (!String.IsNullOrWhiteSpace(strLogKey))
		{
			// Logs the code as an int under the key, only when a non-blank key is given, and
			// before any exception is thrown.
			Report.Info(7000, strLogKey, (int)eErrorCode);
		}
		switch (eErrorCode)
		{
			// For the authorization, authentication, session and machine-limit codes the message
			// passes through unchanged, and the code only picks the exception type.
			case CLI_API_ERRORCODE.CLIAPIERR_AUTHORIZATION_REQUIRED:                // ログイン失敗(認証エラー)（403）
				if (isThrowException)
				{
					throw new AuthorizationRequiredException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_LOGIN_AUTHENTICATION_ERROR:            // ログイン失敗(ユーザー名 / パスワード認証失敗) （401）
				if (isThrowException)
				{
					throw new AuthenticationErrorException(strMessage);  // 認証エラーメッセージ
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_SESSION_IS_INVALID:                    // セッション期限切れ.
				if (isThrowException)
				{
					throw new SessionExpiredException(strMessage);      // セッション期限切れ.
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_REGISTED_MACHINES_LIMIT:				// 端末登録上限超えのエラー
				if (isThrowException)
				{
					throw new RegisteredMachiesLimitException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_PROTOCOL:                              // プロトコルエラー（400）
				// The 400 protocol code always replaces the message with the resource text
				// formatted with the numeric code, even when a message was given.
				strMessage = String.Format(Resources.WebErrorProtocolError, (int)eErrorCode);  // 接続に失敗しました。（エラー1）
				if (isThrowException)
				{
					throw new BookServiceException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_TIMEOUT:                       // タイムアウト.
				// The network cases from here on substitute a resource message only when the given
				// message is empty.
				if (strMessage.Length <= 0)
				{
					strMessage = Resources.WebErrorTimeout;  // 相手方からの応答がありませんでした。
				}
				if (isThrowException)
				{
					throw new BookServiceNetworkTimeoutException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CONNECTION_FAILED:             // ネットワーク取得エラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_BADRESPONSE:                   // サーバー側エラー.
				if (strMessage.Length <= 0)
				{
					strMessage = Resources.WebErrorConnectionFailed; // 接続に失敗しました。
				}
				if (isThrowException)
				{
					throw new BookServiceNetworkErrorException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_PROTOCOL_ERROR:                        // HTTPプロトコルエラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_DECODE_ERROR:                  // データデコードエラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CERTIFICATE_ERROR:             //  サーバー証明書エラー.
				if (strMessage.Length <= 0)
				{
					// Here the resource text is formatted with the numeric code as its argument,
					// shared by the three codes above.
					strMessage = String.Format(Resources.WebErrorProtocolError, (int)eErrorCode); // 接続に失敗しました。（エラー1）
				}
				if (isThrowException)
				{
					throw new BookServiceNetworkErrorException(strMessage);
				}
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_INTERNET_UNAVAIRABLE:          // ネットワークに接続できません.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_URI_UNAVAIRABLE:               // サーバーに接続できません.
				if (strMessage.Length <= 0)
				{
					strMessage = String.Format(Resources.WebErrorCannotAccess, (int)eErrorCode);
				}
				if (isThrowException)
				{
					throw new BookServiceNetworkErrorException(strMessage);
				}
				break;
			default:
				// Any other code keeps its message and throws the generic BookServiceException
				// when throwing is on.
				if (isThrowException)
				{
					throw new BookServiceException(strMessage);
				}
				break;
		}
		// Reached only when nothing was thrown, and returns the message, possibly replaced.
		return strMessage;
	}

	/// <i4>
	/// エラーコードがネットワーク接続の失敗を示すかどうかを判定する.
	/// </i4>
	/// <param name="eErrorCode">サーバー通信失敗時のエラーコード</param>
	/// <returns>ネットワーク接続の失敗であればtrue</returns>
	public static Boolean IsNetworkError(CLI_API_ERRORCODE eErrorCode)
	{
		// True only for the eight codes from timeout through URI unavailable, the same codes
		// FormatErrorAndThrow maps to network exceptions. The 400 protocol code and the
		// authentication, session and machine-limit codes give false.
		Boolean isNetworkError = false;
		switch (eErrorCode)
		{
			case CLI_API_ERRORCODE.CLIAPIERR_AUTHORIZATION_REQUIRED:                // ログイン失敗(認証エラー)（403）
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_LOGIN_AUTHENTICATION_ERROR:            // ログイン失敗(ユーザー名 / パスワード認証失敗) （401）
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_SESSION_IS_INVALID:                    // セッション期限切れ.
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_REGISTED_MACHINES_LIMIT:               // 端末登録上限超えのエラー
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_PROTOCOL:                              // プロトコルエラー（400）
				break;
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_TIMEOUT:                       // タイムアウト.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CONNECTION_FAILED:             // ネットワーク取得エラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_BADRESPONSE:                   // サーバー側エラー.
			case CLI_API_ERRORCODE.CLIAPIERR_PROTOCOL_ERROR:                        // HTTPプロトコルエラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_DECODE_ERROR:                  // データデコードエラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CERTIFICATE_ERROR:             //  サーバー証明書エラー.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_INTERNET_UNAVAIRABLE:          // ネットワークに接続できません.
			case CLI_API_ERRORCODE.CLIAPIERR_NETWORK_URI_UNAVAIRABLE:               // サーバーに接続できません.
				isNetworkError = true;
				break;
			default:
				break;
		}
		return isNetworkError;
	}

	#endregion

	#endregion
}
