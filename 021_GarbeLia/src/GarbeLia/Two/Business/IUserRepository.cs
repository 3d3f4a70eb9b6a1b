/*
 * Declares the current user's stored account state: credentials with a SecureString password, user
 * id and name, and many boolean preferences and flags. Most preferences pair a setter with a
 * reader, and readers come in two forms. Some are plain bool methods. The Get and TryGet forms
 * return a bool and also fill an out value.
 */
using System.Security;

namespace GarbeLia.Two.Business
{
	public interface IUserRepository
	{
		/// <summary>
		/// The password comes back through the out parameter, and SetCredential is the matching
		/// write.
		/// </summary>
		AccountSession.AccountCredentials GetCredential(out SecureString password);
		void SetCredential(AccountSession.AccountCredentials credentials, SecureString password);
		void SetUserName(string userName);
		void RegisterUserName(string userName);
		void RemoveUser(string userName);
		void SetAutoLogin(bool autoLogin);
		void SetStatusFlag(bool status);
		void SetDeleteFlag(bool deleteFlag);
		bool IsEnabled();
		void SetEnabled(bool enabled);
		bool NeverShowConfirmUpdateApp { get; set; }
		bool IsVerified();
		void SetVerified(bool verified);
		bool IsSubscribed();
		void SetSubscribed(bool subscribed);
		bool GetUserSetting(out int userID, out bool value);
		void SetUserSetting(int userID, bool value);
		/// <summary>
		/// Returns an int and also fills userID, so callers receive the id value through two
		/// channels.
		/// </summary>
		int GetUserId(out int userID);
		void SetUserId(int userID);
		bool GetAutoLogin(out bool autoLogin);
		void SetShowHints(bool showHints);
		bool GetStatusFlag(out bool status);
		void SetShowTutorial(bool showTutorial);
		bool ShowHints();
		void SetShowNotice(bool showNotice);
		bool ShowTutorial();
		void SetUseDarkTheme(bool useDarkTheme);
		bool ShowNotice();
		void SetUseLargeFont(bool useLargeFont);
		bool UseDarkTheme();
		void SetAllowPush(bool allowPush);
		bool UseLargeFont();
		void SetAllowSharing(bool allowSharing);
		bool AllowPush();
		void SetShowPageNumber(bool showPageNumber);
		bool AllowSharing();
		void SetLastDatetimeVisible(bool extraOption);
		bool ShowPageNumber();
		void SetEnableBookmarks(bool enableBookmarks);
		bool FileSizeVisible { get; }
		void SetEnableAnnotations(bool enableAnnotations);
		bool EnableBookmarks();
		void SetSyncEnabled(bool syncEnabled);
		bool GetDeleteFlag(out bool deleteFlag);
		void SetMailNotice(bool mailNotice);
		bool TryGetEnabled(out bool enabled);
		void SetHistoryEnabled(bool historyEnabled);
		/// <summary>
		/// Unlike GetAutoLogin, this reader also takes a user directory argument.
		/// </summary>
		bool TryGetAutoLogin(out bool autoLogin, string userDirectory);
		void SetDisplayName(string displayName);
		/// <summary>
		/// Gives back id and password together, and SetPassword writes the same pair.
		/// </summary>
		void GetLoginInfo(out string id, out SecureString password);
		void SetPassword(string id, SecureString password);
		string DownloadDirectory { get; }
	}
}
