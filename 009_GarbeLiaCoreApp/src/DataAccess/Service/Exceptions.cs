/*
 * Declares the book service exceptions. Every exception class here derives from
 * BookServiceException, so a caller can catch the base or a specific case. Timeouts derive from
 * the network error, the registered-machine limit derives from the authentication error, and the
 * two license cases share LicenseErrorException, whose constructors all take a status code such as
 * those in LicenceServiceStatus. Because of these chains, a handler for a specific subtype has to
 * come before a handler for its parent.
 */
using System;

namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// コストサーバ関連の例外の基底クラス
	/// </summary>
	public class BookServiceException : Exception
	{
		/// <summary>
		/// A catch of this type handles every service exception in this file.
		/// </summary>
		public BookServiceException()
		{
		}

		public BookServiceException(string message) : base(message)
		{ 
		}
		
		public BookServiceException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// 不正なパラメータによる例外
	/// </summary>
	public class InvalidParameterException : BookServiceException
	{
		/// <summary>
		/// No constructor here takes an inner exception, so a wrapped cause cannot be attached; the
		/// same holds for the authorization, authentication, machine-limit, data-not-found and
		/// session-expired types.
		/// </summary>
		public InvalidParameterException()
		{
		}

		public InvalidParameterException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// プロキシ認証が必要な例外
	/// </summary>
	public class ProxyAuthenticationRequiredException : BookServiceException
	{
		/// <summary>
		/// Carries no status code; the type alone identifies the proxy authentication case.
		/// </summary>
		public ProxyAuthenticationRequiredException()
	    {
	    }
	    
	    public ProxyAuthenticationRequiredException(string message) : base(message)
	    {
	    }

	    public ProxyAuthenticationRequiredException(string message, Exception innerException) : base(message, innerException)
	    {
	    }
	}
	
	/// <summary>
	/// 内部エラー
	/// </summary>
	public class InternalServerErrorException : BookServiceException
	{
		public InternalServerErrorException()
		{
		}
		
		public InternalServerErrorException(string message) : base(message)
		{
		}
		
		public InternalServerErrorException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
	
	/// <summary>
	/// 認証が必要
	/// </summary>
	public class AuthorizationRequiredException : BookServiceException
	{
		public AuthorizationRequiredException()
		{
		}
		
		public AuthorizationRequiredException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// 認証エラー
	/// </summary>
	public class AuthenticationErrorException : BookServiceException
	{
		public AuthenticationErrorException()
		{
		}
		
		public AuthenticationErrorException(string message) : base(message)
		{
		}
	}
	
	/// <summary>
	/// ユーザ認証の登録端末数が限度を超えている
	/// </summary>
	public class RegisteredMachiesLimitException : AuthenticationErrorException
	{
		/// <summary>
		/// A handler for AuthenticationErrorException also receives this case, so it must be caught
		/// first to be treated separately.
		/// </summary>
		public RegisteredMachiesLimitException()
		{
		}

		public RegisteredMachiesLimitException(string message) : base(message)
		{
		}
	}
	
	/// <summary>
	/// データ不足例外
	/// </summary>
	public class DataNotFoundException : BookServiceException
	{
		public DataNotFoundException()
		{
		}

		public DataNotFoundException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// レスポンスが不正だった場合の例外クラス
	/// </summary>
	public class InvalidResponseException : BookServiceException
	{
		public InvalidResponseException()
		{
		}

		public InvalidResponseException(string message) : base(message)
		{
		}

		public InvalidResponseException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// ポイントエラー例外クラス
	/// </summary>
	public class PointErrorException : BookServiceException
	{
		/// <summary>
		/// Used for point failures reported by the service, separate from license and
		/// authentication errors.
		/// </summary>
		public PointErrorException()
		{
		}

		public PointErrorException(string message) : base(message)
		{
		}

		public PointErrorException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// ライセンスシステムのステータスコード
	/// </summary>
	public static class LicenceServiceStatus
	{
		/// <summary>
		/// Status codes of the license system, kept apart from BookServiceStatus even though both
		/// use 0 for success.
		/// </summary>
		public const int SUCCESS		= 0;
		public const int NOT_FOUND		= 102;
		public const int GRANT_LIMIT	= 103;
	}

	/// <summary>
	/// ライセンスシステムの例外クラス群の親クラス
	/// </summary>
	public class LicenseErrorException : BookServiceException
	{
		/// <summary>
		/// Every license exception constructor requires a status code, so none can be created
		/// without one.
		/// </summary>
		public LicenseErrorException(int status)
		{
		}
		
		public LicenseErrorException(int status, string message) : base(message)
		{
		}
		
		public LicenseErrorException(int status, string message, Exception innerException) : base(message, innerException)
		{
		}
	}

    /// <summary>
    /// ライセンスシステムの登録数上限切れ例外クラス
    /// </summary>
    public class LicenseGrantLimitException : LicenseErrorException
    {
		/// <summary>
		/// Passes the status code through to the base license exception constructor.
		/// </summary>
		public LicenseGrantLimitException(int status) : base(status)
		{
		}
		
		public LicenseGrantLimitException(int status, string message) : base(status, message)
		{
		}
		
		public LicenseGrantLimitException(int status, string message, Exception innerException) : base(status, message, innerException)
		{
		}
    }

	/// <summary>
	/// ライセンスシステムでの該当データなし
	/// </summary>
	public class LicenseNotFoundException : LicenseErrorException
	{
		/// <summary>
		/// Shares LicenseErrorException as base with the grant-limit case, so one handler for that
		/// base receives both.
		/// </summary>
		public LicenseNotFoundException(int status) : base(status)
		{
		}
		
		public LicenseNotFoundException(int status, string message) : base(status, message)
		{
		}
		
		public LicenseNotFoundException(int status, string message, Exception innerException) : base(status, message, innerException)
		{
		}
	}

	/// <summary>
	/// BookServerのセッションが切断された場合の例外クラス。
	/// この例外の場合アプリケーションの再起動が必要となります。
	/// </summary>
	public class SessionExpiredException : BookServiceException
	{
		/// <summary>
		/// Derives directly from BookServiceException, not from the network or authentication
		/// types.
		/// </summary>
		public SessionExpiredException()
		{
		}
		
		public SessionExpiredException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// サーバネットワーク接続エラー例外クラス
	/// </summary>
	public class BookServiceNetworkErrorException : BookServiceException
	{
		/// <summary>
		/// Parent of the timeout exception, so catching this type also handles timeouts.
		/// </summary>
		public BookServiceNetworkErrorException()
		{
		}
		
		public BookServiceNetworkErrorException(string message) : base(message)
		{
		}
		
		public BookServiceNetworkErrorException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
	
	/// <summary>
	/// サーバネットワークタイムアウトエラー例外クラス
	/// </summary>
	public class BookServiceNetworkTimeoutException : BookServiceNetworkErrorException
	{
		/// <summary>
		/// To handle timeouts differently from other network errors, catch this type before
		/// BookServiceNetworkErrorException.
		/// </summary>
		public BookServiceNetworkTimeoutException()
		{
		}
		
		public BookServiceNetworkTimeoutException(string message) : base(message)
		{
		}
		
		public BookServiceNetworkTimeoutException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
