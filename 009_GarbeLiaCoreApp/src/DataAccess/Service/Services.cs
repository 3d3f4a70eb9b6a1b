/*
 * Holds book-service status codes and a static access point to the store's service provider. The
 * provider exposes the login, license, rights and update-check services to the rest of the app.
 */
namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ステータスコード
	/// </summary>
	public static class BookServiceStatus
	{
		/// <summary>
		/// Numeric status codes for the book service. Values 24 and 25 are not defined here, so the
		/// list jumps from DISCOUNT_FAILED at 23 to 26.
		/// </summary>
		public const int SUCCESS					= 0;
		public const int INVALID_PARAMETER			= 1;
		public const int INTERNAL_SERVER_ERROR		= 2;
		public const int DATA_NOT_FOUND				= 3;
		public const int AUTHORIZATION_REQUIRED		= 4;
		public const int AUTHENTICATION_ERROR		= 5;
		public const int DUPLICATION				= 6;
		public const int FORBIDDEN					= 7;
		public const int NOT_SUPPORTED_METHOD		= 8;
		public const int NOT_SUPPORTED_OPERATION	= 9;
		public const int SESSION_EXPIRED			= 10;
		public const int DUPLICATE_REQUESTID		= 11;
		public const int BEFORE_BUY					= 12;
		public const int UNKNOWN_USER				= 13;
		public const int CREDIT_CARD_ERROR			= 14;
		public const int POINT_ERROR				= 15;
		public const int CART_ERROR					= 16;
		public const int EXECUTION_FAILED			= 17;
		public const int SYNCHRONIZING				= 18;
		public const int OLD_VERSION_REQUESTED		= 19;
		public const int DB_FAILED					= 20;
		public const int XML_FAILED					= 21;
		public const int ALREADY_PURCHASE			= 22;
		public const int DISCOUNT_FAILED			= 23;
        public const int REGISTERED_MACHIES_LIMIT	= 26;
	}
	
	/// <summary>
	/// ブックストア提供サービスプロバイダ
	/// </summary>
	public interface IServiceProvider
	{
		/// <summary>
		/// ログインサービスを取得
		/// </summary>
		ILoginService LoginService { get; }

		/// <summary>
		/// ライセンスサービスを取得
		/// </summary>
		ILicenseService LicenseService { get; }

		/// <summary>
		/// ドキュメント取得可能数サービスを取得
		/// </summary>
		IRightsService RightsService { get; }

		/// <summary>
		/// 更新確認サービス
		/// </summary>
        IUpdateCheckService UpdateCheckService { get; }
	}

	/// <summary>
	/// ブックストア提供サービス利用のクラス
	/// </summary>
	public class Services
	{
		/// <summary>
		/// Must run before Provider is read; until then Provider is null.
		/// </summary>
		public static void Init(IServiceProvider provider)
		{
			Provider = provider;
		}
		/// <summary>
		/// Unlike Repositories.Provider, this setter is public, so code can replace the provider
		/// without calling Init.
		/// </summary>
		public static IServiceProvider Provider { get; set;}
	}
}
