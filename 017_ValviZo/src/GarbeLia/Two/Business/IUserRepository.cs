/*
 * Declares storage for the account, the login state and the viewer settings. Credentials travel as
 * a UserProfile together with a SecureString password. Settings come in three shapes: Set methods
 * paired with get-only properties, get/set properties, and Read or Try methods that put the value
 * in an out parameter.
 */
using System.Security;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// DB操作用インタフェース
    /// </summary>
    public interface IUserRepository
    {
        /// <summary>
        /// The profile is the return value and the password comes back through the out parameter,
        /// so the result has the same shape as the pair that SaveAccount takes.
        /// </summary>
        SessionHost.UserProfile LoadAccount(out SecureString password);

        void SaveAccount(SessionHost.UserProfile credential, SecureString password);

        void SetUserName(string userName);

        void SetServerAddress(string address);

        void SetAuthToken(string token);

        void SetAutoLogin(bool autoLogin);

        void SetAutoSync(bool value);

        void SetRememberMe(bool value);

        /// <summary>
        /// Paired settings are properties: the getter reads the value and the setter writes it.
        /// </summary>
        bool IsNotificationEnabled { get; set; }

        bool IsAutoSyncEnabled { get; set; }

        bool IsOfflineReadingEnabled { get; set; }

        bool IsTrialModeEnabled { get; set; }

        /// <summary>
        /// The bool result is a separate thing from the out flag, so a caller has to check both and
        /// must not treat one as the other.
        /// </summary>
        bool ReadLoginState(out int userId, out bool value);

        void SaveLoginState(int userId, bool value);

        /// <summary>
        /// Unlike the other Read methods, this one returns an int and also hands back userId
        /// through out.
        /// </summary>
        int ReadUserId(out int userId);

        void SetUserId(int userId);

        bool ReadStoredFlag(out bool value);

        void SetFontSmoothing(bool value);

        bool ReadPageTurnFlag(out bool value);

        void SetPageTurnAnimation(bool value);

        /// <summary>
        /// No setter is declared for this property, so writes go through SetFontSmoothing; the same
        /// holds for the other get-only flags that have a matching Set method.
        /// </summary>
        bool FontSmoothing { get; }

        bool PageTurnAnimation { get; }

        void SetShowProgressBar(bool value);

        /// <summary>
        /// This is the only Visible_ flag with a setter; the other Visible_ flags are get-only.
        /// </summary>
        bool Visible_publisher { get; set; }

        bool ShowProgressBar { get; }

        bool Visible_newArrival { get; }

        void SetVerticalText(bool value);

        bool Visible_purchaseDate { get; }

        void SetAutoBookmark(bool value);

        bool VerticalText { get; }

        void SetKeepScreenOn(bool value);

        bool AutoBookmark { get; }

        void SetConfirmOnExit(bool value);

        bool KeepScreenOn { get; }

        void SetShowToolbar(bool value);

        bool ConfirmOnExit { get; }

        void SetLandscapeLock(bool value);

        bool ReadAuthFlag(out bool value);

        void SaveIsUsePinch(bool value);

        bool TryReadNotification(out bool value);

        /// <summary>
        /// Returns void and takes the value to store, so it works as a setter, not as a query.
        /// </summary>
        void IsUseUserLocked(bool value);

        /// <summary>
        /// The key comes after the out parameter, which reverses the order used by the other
        /// lookups.
        /// </summary>
        bool ReadBoolWithKey(out bool value, string key);

        void SetPinCode(string pinCode);

        /// <summary>
        /// The user name and the SecureString password come back together; SavePassword takes the
        /// same pair.
        /// </summary>
        void ReadPassword(out string userName, out SecureString password);

        void SavePassword(string userName, SecureString password);

        string GetAppPath();
    }
}
