/*
 * Implements IAccountService with fixed answers that contact nothing: getters return empty
 * strings, -1 or a new empty SecureString, and most Login overloads and checks report success.
 * GetRegisteredMachines and the flag-returning Login return null. Two static helpers serve callers
 * after a failed service call: ThrowForErrorCode turns an error code into a typed exception, and
 * IsRetryableError classifies the same codes as network-level or not.
 */
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.Book;
using GarbeLia.Properties;
using GarbeLia.Two.Business;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Dalneto.Utils.Diagnostics;
using System;
using System.Runtime.Remoting;
using System.Security;

internal sealed class StubBookService : IAccountService
{
  public String GetMailAddress()
  {
    return string.Empty;
  }

  public String SessionToken()
  {
    return string.Empty;
  }

  public string GetDefaultName()
  {
    return string.Empty;
  }

  public int GetAccountId()
  {
    return -1;
  }

  public void Logout()
  {
  }

  public CLI_API_ERRORCODE Login(out String errorMessage)
  {
    errorMessage = string.Empty;
    return CLI_API_ERRORCODE.SUCCESS;
  }

  public bool GetIsJoin()
  {
    return false;
  }

  public String GetDeviceId()
  {
    return string.Empty;
  }

  public SecureString GetPassword()
  {
    return new SecureString();
  }

  public bool Login(String mail, SecureString ss, bool expirationRefresh)
  {
    return true;
  }

  public bool Login(String mail, SecureString ss, int ttl)
  {
    return true;
  }

  public bool ValidateMail(String mail)
  {
    return true;
  }

  /// <summary>
  /// Unlike the other Login overloads, this one reports UNAUTHORIZED, so a caller relying on it
  /// never sees a logged-in state.
  /// </summary>
  public CLI_LOGIN_STATUS Login(bool refresh, SecureString ss)
  {
    return CLI_LOGIN_STATUS.UNAUTHORIZED;
  }

  public RegisteredMachineWrapper[] GetRegisteredMachines(String mail, SecureString ss)
  {
    return null;
  }

  public bool Login(String mail, String deviceToken, SecureString ss)
  {
    return true;
  }

  /// <summary>
  /// Returns null with both flags false; callers must null-check before using the controls.
  /// </summary>
  public AppControlsWrapper Login(out bool withdrawnFlag, out bool canUpdateFlag)
  {
    withdrawnFlag = false;
    canUpdateFlag = false;
    return null;
  }

  public int GetBookState(String bookId)
  {
    return 0;
  }

  public bool AuthorizeContents(String contentsId, SecureString ss)
  {
    return true;
  }

  public bool SessionToken(String signature)
  {
    return true;
  }

  /// <summary>
  /// SUCCESS returns silently, and every other code, listed or not, ends in a throw. Callers can
  /// therefore place this before their own failure handling and fall through only on success.
  /// </summary>
  public static void ThrowForErrorCode(CLI_API_ERRORCODE err, String msg, String debugLog)
  {
    if (err == CLI_API_ERRORCODE.SUCCESS) return;

    // Tracing happens only when debugLog has text, and the error's numeric value is logged with
    // it.
    if (!string.IsNullOrWhiteSpace(debugLog))
    {
      Trace.Info(7000, debugLog, (int) err);
    }

    switch (err)
    {
      case CLI_API_ERRORCODE.BOOKSERVICE_UNAUTHORIZED:
        throw new AuthorizationRequiredException(msg);
      case CLI_API_ERRORCODE.BOOKSERVICE_UNAUTHENTICATED:
        throw new AuthenticationErrorException(msg);
      case CLI_API_ERRORCODE.SYNCSERVICE_SESSION_TIMEOUT:
        throw new SessionExpiredException(msg);
      case CLI_API_ERRORCODE.SYNCSERVICE_REGISTERED_UP_TO_MAX_DEVICE:
        throw new RegisteredMachiesLimitException(msg);
      case CLI_API_ERRORCODE.SYNC_ERR_TIMEOUT:
        // An empty msg is replaced by localized resource text; a non-empty msg is kept as given.
        if (msg.Length <= 0) msg = Resources.WebErrorTimeout;
        throw new BookServiceNetworkTimeoutException(msg);
      case CLI_API_ERRORCODE.SYNC_ERR_HOST_NOT_FOUND:
      case CLI_API_ERRORCODE.SYNC_ERR_SEND_FAILED:
        if (msg.Length <= 0) msg = Resources.WebErrorConnectionFailed;
        throw new BookServiceNetworkErrorException(msg);
      case CLI_API_ERRORCODE.SYNC_ERR_RESPONSE_CODE_4XX:
      case CLI_API_ERRORCODE.SYNC_ERR_RESPONSE_CODE_5XX:
      case CLI_API_ERRORCODE.SYNC_ERR_PROTOCOL_ERROR:
        // For example, SYNC_ERR_RESPONSE_CODE_5XX with an empty msg throws a network error whose
        // text is WebErrorProtocolError formatted with the code's integer value.
        if (msg.Length <= 0) msg = string.Format(Resources.WebErrorProtocolError, (int) err);
        throw new BookServiceNetworkErrorException(msg);
      case CLI_API_ERRORCODE.SYNC_ERR_AUTHENTICATION:
      case CLI_API_ERRORCODE.SYNC_ERR_COMMON:
        if (msg.Length <= 0) msg = string.Format(Resources.WebErrorCannotAccess, (int) err);
        throw new BookServiceNetworkErrorException(msg);
      // Includes SYNCSERVICE_NETWORK_ERROR, which throws the generic BookServiceException rather
      // than a network exception.
      default:
        throw new BookServiceException(msg);
    }
  }

  /// <summary>
  /// エラーが通信系のエラーの場合のみTrueを返す
  /// </summary>
  /// <param name="errorCode">エラーコード</param>
  /// <returns>通信系のエラー</returns>
  public static bool IsRetryableError(CLI_API_ERRORCODE errorCode)
  {
    // The eight codes marked true are exactly those that ThrowForErrorCode maps to network
    // exceptions; SYNCSERVICE_NETWORK_ERROR and any unlisted code are not retryable.
    var res = false;

    switch (errorCode)
    {
      case CLI_API_ERRORCODE.SYNC_ERR_TIMEOUT:
      case CLI_API_ERRORCODE.SYNC_ERR_HOST_NOT_FOUND:
      case CLI_API_ERRORCODE.SYNC_ERR_SEND_FAILED:
      case CLI_API_ERRORCODE.SYNC_ERR_RESPONSE_CODE_4XX:
      case CLI_API_ERRORCODE.SYNC_ERR_RESPONSE_CODE_5XX:
      case CLI_API_ERRORCODE.SYNC_ERR_PROTOCOL_ERROR:
      case CLI_API_ERRORCODE.SYNC_ERR_AUTHENTICATION:
      case CLI_API_ERRORCODE.SYNC_ERR_COMMON:
        res = true;
        break;
      case CLI_API_ERRORCODE.BOOKSERVICE_UNAUTHORIZED:
      case CLI_API_ERRORCODE.BOOKSERVICE_UNAUTHENTICATED:
      case CLI_API_ERRORCODE.SYNCSERVICE_SESSION_TIMEOUT:
      case CLI_API_ERRORCODE.SYNCSERVICE_REGISTERED_UP_TO_MAX_DEVICE:
      case CLI_API_ERRORCODE.SYNCSERVICE_NETWORK_ERROR:
      default:
        break;
    }

    return res;
  }
}
