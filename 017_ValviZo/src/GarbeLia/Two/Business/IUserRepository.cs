using System.Security;

namespace GarbeLia.Two.Business
{
    /// <summary>
    /// DB操作用インタフェース
    /// </summary>
    public interface IUserRepository
    {
        /// <summary>
        /// The account and its password are loaded together; the password comes back through the
        /// out parameter as a SecureString.
        /// </summary>
        Auth.Credential LoadAccount(out SecureString password);

        void SaveAccount(Auth.Credential credential, SecureString password);

        void SetUserName(string userName);

        void SetServerAddress(string address);

        void SetAuthToken(string token);

        void SetAutoLogin(bool autoLogin);

        void SetAutoSync(bool value);

        void SetRememberMe(bool value);

        /// <summary>
        /// Paired members share a name: the overload without arguments reads the value and the one
        /// with a bool writes it.
        /// </summary>
        bool IsNotificationEnabled();

        void IsNotificationEnabled(bool value);

        bool IsAutoSyncEnabled();

        void IsAutoSyncEnabled(bool value);

        bool IsOfflineReadingEnabled();

        void IsOfflineReadingEnabled(bool value);

        bool IsTrialModeEnabled();

        void IsTrialModeEnabled(bool value);

        /// <summary>
        /// Read methods return a bool separately from the values passed out.
        /// </summary>
        bool ReadLoginState(out int userId, out bool value);

        void SaveLoginState(int userId, bool value);

        int ReadUserId(out int userId);

        void SetUserId(int userId);

        bool ReadStoredFlag(out bool value);

        void SetFontSmoothing(bool value);

        bool ReadPageTurnFlag(out bool value);

        void SetPageTurnAnimation(bool value);

        bool FontSmoothing();

        void SetHighlightColumn(bool value);

        bool PageTurnAnimation();

        void SetShowProgressBar(bool value);

        bool HighlightColumn();

        void SetUseParallelProcessing(bool value);

        bool ShowProgressBar();

        void SetHighlightSelection(bool value);

        bool UseParallelProcessing();

        void SetVerticalText(bool value);

        bool HighlightSelection();

        void SetAutoBookmark(bool value);

        bool VerticalText();

        void SetKeepScreenOn(bool value);

        bool AutoBookmark();

        void SetConfirmOnExit(bool value);

        bool KeepScreenOn();

        void SetShowToolbar(bool value);

        bool ConfirmOnExit();

        void SetLandscapeLock(bool value);

        bool ReadAuthFlag(out bool value);

        void SetSupportWanImage(bool value);

        bool TryReadNotification(out bool value);

        void SetExplainFlag(bool value);

        bool ReadBoolWithKey(out bool value, string key);

        void SetPinCode(string pinCode);

        void ReadPassword(out string userName, out SecureString password);

        void SavePassword(string userName, SecureString password);
    }
}
