using System.Security;
using System.Collections.Generic;
using GarbeLia.Core.App.Store;

namespace GarbeLia.Core.App.DataAccess.Service
{
	/// <summary>
	/// ログインサービスのインターフェース
	/// </summary>
	public interface ILoginService
	{
		/// <summary>
		/// assertionコードから認証する
		/// </summary>
		/// <param name="assertionCode">message.interrigue.xmlの取得に必要な情報 </param>
		/// <param name="memberId">会員ID</param>
		/// <param name="password">パスワード</param>
		/// <returns>システム利用可能=true、不許可=false</returns>
		bool AuthAssertion(string assertionCode, out string memberId, out SecureString password);
		
		/// <summary>
		/// ストアのログイン情報から認証する
		/// </summary>
		/// <param name="loginId">ログインID</param>
		/// <param name="loginPassword">ログインパスワード</param>
		/// <param name="memberId">会員ID</param>
		/// <param name="password">パスワード</param>
		/// <returns>システム利用可能=true、不許可=false</returns>
		bool AuthStore(string loginId, SecureString loginPassword, out string memberId, out SecureString password);
		
		/// <summary>
		/// ログインを行なう<br />
		/// 
		/// </summary>
		/// <param name="loginId">ログインアカウントID</param>
		/// <param name="password">パスワード</param>
		/// <param name="account">アカウント文字列</param>
		/// <param name="sessionId">セッションID</param>
		/// <returns>ログイン成功ならtrue、失敗ならfalse</returns>
		bool Login(string loginId, SecureString password, out string account, out string sessionId);
	
		/// <summary>
		/// ログイン状態確認を行なう
		/// </summary>
		/// <returns>ログイン中ならtrue、ログアウト状態ならfalse</returns>
		bool LoginCheck();
		
		/// <summary>
		/// ログアウトを行なう
		/// </summary>
		/// <returns>ログアウト成功ならtrue、失敗ならfalse</returns>
		bool Logout();
		
		/// <summary>
		/// Returns the account and session in the same shape as Login.
		/// </summary>
		bool GetAccountId(string loginId, SecureString password, out string account, out string sessionId);
		
		/// <summary>
		/// The sessionId comes from Login or GetAccountId.
		/// </summary>
		IEnumerable<IMachine> GetRegisteredMachines(string memberId, string sessionId);

		/// <summary>
		/// Removing a machine frees a slot when RegisteredMachiesLimitException is thrown.
		/// </summary>
		void UnregisterMachine(string memberId, string sessionId, string machineId);
	}
}
