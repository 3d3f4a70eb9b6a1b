/*
 * Declares account-name access, validation and session-token retrieval, and Login overloads that
 * differ in parameters and in result type: an error code with an out message, a bool, a login
 * status, or an app-controls wrapper with two out flags.
 */
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using System.Security;

public interface IAccountService
{
    string GetAccountName();

    CLI_API_ERRORCODE Login(out string message);

    string GetSessionToken();

    bool Login(string userName, SecureString password, bool value);

    bool Login(string userName, SecureString password, int value);

    CLI_LOGIN_STATUS Login(bool value, SecureString password);

    bool Login(string userName, string appKey, SecureString password);

    AppControlsWrapper Login(out bool first, out bool second);

    bool ValidateAccountName(string accountName);
}
