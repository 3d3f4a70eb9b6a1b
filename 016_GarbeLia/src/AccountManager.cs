/*
 * Holds the signed-in account's state in one lazily created instance and runs sign-in, sign-out
 * and reload through the account service and user repository from ViewModelLocator. A successful
 * login copies the service's key and token into the instance. It then activates that account's
 * database through ShelfInitializer, saves the login info in the repository and raises
 * accountChanged. Logout and RefreshAccount clear or reload the same fields from the repository.
 * Setting the user key recomputes the user hash, and the status and busy-count setters raise their
 * own static events. On a failed call, the login and validation paths read the service's last
 * error and hand it to StubBookService.ThrowForErrorCode.
 */
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Properties;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed partial class AccountManager
{
    /// <summary>
    /// Created on the first GetInstance call; every static method reaches account state through it.
    /// </summary>
    private static AccountManager instance;
    private string userKey;
    private AccountMemberType memberType;
    private string sessionToken;
    private string accountId;
    private SecureString password;
    private string deviceId;
    private string statusMessage;
    private string userHash;
    /// <summary>
    /// Changed only by IncrementBusyCount and DecrementBusyCount under busyLock; IsBusy treats any
    /// value above zero as busy.
    /// </summary>
    private int busyCount;
    /// <summary>
    /// The four static events are plain delegate fields kept by the Add/Remove methods below. Each
    /// raise site copies the field to a local first, so a concurrent removal can't null it between
    /// the check and the call.
    /// </summary>
    private static EventHandler accountChanged;
    private static EventHandler sessionChanged;
    private static EventHandler busyCountChanged;
    private static EventHandler statusChanged;
    /// <summary>
    /// Guards the read-modify-write of busyCount; it is an instance field, so the static callers
    /// lock on GetInstance().busyLock.
    /// </summary>
    private object busyLock = new object();

    /// <summary>
    /// Private, so the instance exists only through GetInstance; it starts out filled from the
    /// stored login info.
    /// </summary>
    private AccountManager()
    {
        this.LoadAccount();
    }

    public static AccountManager GetInstance()
    {
        if (instance == null)
        {
            instance = new AccountManager();
        }
        return instance;
    }

    private string GetUserKey()
    {
        return userKey;
    }

    /// <summary>
    /// Every key assignment recomputes userHash, so the hash follows the key; a null or whitespace
    /// key leaves the hash null.
    /// </summary>
    private void SetUserKey(string value)
    {
        userKey = value;
        this.UpdateUserHash(userKey);
    }

    private AccountMemberType GetMemberType()
    {
        return memberType;
    }

    private void SetMemberType(AccountMemberType value)
    {
        memberType = value;
    }

    public string GetSessionToken()
    {
        return sessionToken;
    }

    public void SetSessionToken(string value)
    {
        sessionToken = value;
    }

    public string GetAccountId()
    {
        return accountId;
    }

    private void SetAccountId(string value)
    {
        accountId = value;
    }

    public SecureString GetPassword()
    {
        return password;
    }

    public void SetPassword(SecureString value)
    {
        password = value;
    }

    public string GetDeviceId()
    {
        return deviceId;
    }

    public void SetDeviceId(string value)
    {
        deviceId = value;
    }

    public string GetStatusMessage()
    {
        return statusMessage;
    }

    /// <summary>
    /// Stores the value before raising statusChanged, so handlers that call GetStatusMessage see
    /// the new message.
    /// </summary>
    public void SetStatusMessage(string value)
    {
        statusMessage = value;
        EventHandler handler = statusChanged;
        if (handler != null)
        {
            handler(GetInstance(), EventArgs.Empty);
        }
        return;
    }

    public string GetUserHash()
    {
        return userHash;
    }

    public void SetUserHash(string value)
    {
        userHash = value;
    }

    private int GetBusyCount()
    {
        return busyCount;
    }

    /// <summary>
    /// Called from inside busyLock, so busyCountChanged handlers run while the lock is held and see
    /// the updated count.
    /// </summary>
    private void SetBusyCount(int value)
    {
        busyCount = value;
        EventHandler handler = busyCountChanged;
        if (handler != null)
        {
            handler(GetInstance(), EventArgs.Empty);
        }
        return;
    }

    /// <summary>
    /// Lock-free subscribe: a combined delegate is built from the value read, and CompareExchange
    /// installs it only if the field still holds that value. Otherwise the loop retries with the
    /// delegate another thread installed. The other five Add/Remove methods use the same loop.
    /// </summary>
    public static void AddAccountChanged(EventHandler value)
    {
        EventHandler handler = accountChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Combine(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref accountChanged, combined, original);
        }
        while (handler != original);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry. Removing an absent handler leaves the field
    /// unchanged, and removing the only one sets it to null.
    /// </summary>
    public static void RemoveAccountChanged(EventHandler value)
    {
        EventHandler handler = accountChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Remove(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref accountChanged, combined, original);
        }
        while (handler != original);
    }

    public static void AddSessionChanged(EventHandler value)
    {
        EventHandler handler = sessionChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Combine(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref sessionChanged, combined, original);
        }
        while (handler != original);
    }

    public static void RemoveSessionChanged(EventHandler value)
    {
        EventHandler handler = sessionChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Remove(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref sessionChanged, combined, original);
        }
        while (handler != original);
    }

    public static void AddBusyCountChanged(EventHandler value)
    {
        EventHandler handler = busyCountChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Combine(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref busyCountChanged, combined, original);
        }
        while (handler != original);
    }

    public static void RemoveBusyCountChanged(EventHandler value)
    {
        EventHandler handler = busyCountChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Remove(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref busyCountChanged, combined, original);
        }
        while (handler != original);
    }

    public static void AddStatusChanged(EventHandler value)
    {
        EventHandler handler = statusChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Combine(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref statusChanged, combined, original);
        }
        while (handler != original);
    }

    public static void RemoveStatusChanged(EventHandler value)
    {
        EventHandler handler = statusChanged;
        EventHandler original;
        do
        {
            original = handler;
            EventHandler combined = (EventHandler)Delegate.Remove(original, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref statusChanged, combined, original);
        }
        while (handler != original);
    }

    /// <summary>
    /// Reading and writing the count inside one lock keeps two concurrent calls from both reading
    /// the same value; always returns true.
    /// </summary>
    public static bool IncrementBusyCount()
    {
        lock (GetInstance().busyLock)
        {
            AccountManager manager = GetInstance();
            int count = manager.GetBusyCount();
            manager.SetBusyCount(count + 1);
        }
        return true;
    }

    /// <summary>
    /// No floor is applied, so an extra call takes the count below zero, which IsBusy reports as
    /// not busy.
    /// </summary>
    public static bool DecrementBusyCount()
    {
        lock (GetInstance().busyLock)
        {
            AccountManager manager = GetInstance();
            int count = manager.GetBusyCount();
            manager.SetBusyCount(count - 1);
        }
        return true;
    }

    public static bool IsBusy()
    {
        lock (GetInstance().busyLock)
        {
            if (GetInstance().GetBusyCount() > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns ShelfInitializer.IsDatabaseMissing for the name directly, with no other check.
    /// </summary>
    public static bool IsValidAccountName(string accountName)
    {
        return ShelfInitializer.IsDatabaseMissing(accountName);
    }

    /// <summary>
    /// Returns false at once when a session token already exists. Otherwise it reads the stored
    /// dummy credentials and registers a new dummy member when they are incomplete. It then logs in
    /// with AppSettings.bai() as the keep-login flag, and only after that saves newly registered
    /// credentials.
    /// </summary>
    public static bool TryAutoLogin()
    {
        bool loginWithDummy;
        if (GetInstance().HasSessionToken())
        {
            return false;
        }
        else
        {
            loginWithDummy = false;
            bool result = false;
            string pcode = string.Empty;
            SecureString pw;
            GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().DummyAccountSetting(out pcode, out pw);
            try
            {
                // A blank code and a missing password each count as incomplete; registration
                // returns the new code and a plain-string password through the ref arguments.
                if ((string.IsNullOrWhiteSpace(pcode)) || (pw == null))
                {
                    string str = string.Empty;
                    Info.GarbeLia.Database.MemberServiceWrapper memberService = new Info.GarbeLia.Database.MemberServiceWrapper();
                    bool rs = memberService.registerDummyMember(ref pcode, ref str);
                    // A registration failure or a blank returned code goes to ThrowForErrorCode;
                    // false is returned only if that call doesn't throw.
                    if ((rs == false) || (string.IsNullOrWhiteSpace(pcode)))
                    {
                        string EMSG = string.Empty;
                        Info.GarbeLia.Database.CLI_API_ERRORCODE errorCode = memberService.getLastError(ref EMSG);
                        string MESSAGE = StringDecoder.GetString(-905201327);
                        StubBookService.ThrowForErrorCode(errorCode, EMSG, MESSAGE);
                        result = false;
                        return result;
                    }
                    // The plain password is copied character by character into a new SecureString
                    // for the login call.
                    pw = new SecureString();
                    foreach (var ch in str)
                    {
                        pw.AppendChar(ch);
                    }
                    loginWithDummy = true;
                }
                result = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(pcode, pw, AppSettings.bai());
                // On failure the token is cleared before the error is read and thrown, so
                // HasSessionToken then reports no session.
                if (!result)
                {
                    GetInstance().SetSessionToken(null);
                    string EMSG = string.Empty;
                    Info.GarbeLia.Database.CLI_API_ERRORCODE rt = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out EMSG);
                    string MESSAGE = StringDecoder.GetString(-905201327);
                    StubBookService.ThrowForErrorCode(rt, EMSG, MESSAGE);
                    result = false;
                    return result;
                }
                // Saved only for a fresh registration and only after the login succeeded, so
                // credentials that never worked are not stored.
                if (loginWithDummy)
                {
                    GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().DummyAccountSetting(pcode, pw);
                }
            }
            catch (Exception)
            {
                // Any exception, including one from ThrowForErrorCode, clears the token before
                // propagating.
                GetInstance().SetSessionToken(null);
                throw;
            }
            return result;
        }
    }

    /// <summary>
    /// An empty name or password returns false without a service call, and a busy manager holding a
    /// different account throws. keepLogin goes to the service unless useDefaultSetting picks
    /// AppSettings.bai() instead. checkRetry lets a retryable error keep the current key and token
    /// rather than throw, and reuseStored skips rewriting stored info that already matches. Returns
    /// true whenever it completes without throwing.
    /// </summary>
    public static bool Login(string accountName, SecureString password, bool keepLogin, bool useDefaultSetting, bool checkRetry, bool reuseStored)
    {
        LoginContext context;
        context = new LoginContext();
        context.accountName = accountName;
        bool result = false;
        if (string.IsNullOrEmpty(context.accountName) || password == null || password.Length == 0)
        {
            return false;
        }
        // Example: while busy with account "a", a request for "b" throws; the same account, or no
        // stored id, proceeds.
        if (IsBusy() && GetInstance().GetAccountId() != null && GetInstance().GetAccountId() != context.accountName)
        {
            throw new AppException(Resources.ErrorLoginDoing);
        }
        try
        {
            if (!useDefaultSetting)
            {
                result = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(context.accountName, password, keepLogin);
            }
            else
            {
                result = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(context.accountName, password, AppSettings.bai());
            }
            bool retryable = false;
            string newUserKey;
            string newSessionToken;
            bool userKeyChanged = false;
            bool sessionTokenChanged = false;
            // Without checkRetry, retryable stays false and every failure is thrown.
            if (!result)
            {
                GetInstance().SetSessionToken(null);
                string EMSG = string.Empty;
                Info.GarbeLia.Database.CLI_API_ERRORCODE RC = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out EMSG);
                if (checkRetry)
                {
                    retryable = StubBookService.IsRetryableError(RC);
                }
                if (!retryable)
                {
                    string MESSAGE = StringDecoder.GetString(-905201327);
                    StubBookService.ThrowForErrorCode(RC, EMSG, MESSAGE);
                }
            }
            // The retry path keeps the existing key and token and also leaves accountId and
            // password unchanged, so both change flags stay false.
            if (retryable)
            {
                newUserKey = GetInstance().GetUserKey();
                newSessionToken = GetInstance().GetSessionToken();
            }
            else
            {
                // The user key comes from the service's SessionToken() call and the session token
                // from its GetDefaultName() call. Change flags are worked out before the
                // setters run, so they compare old values with new ones.
                newUserKey = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().SessionToken();
                newSessionToken = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName();
                // Example: the same key with account "a" replaced by "b" still marks
                // userKeyChanged.
                userKeyChanged = GetInstance().GetUserKey() != newUserKey || GetInstance().GetAccountId() != context.accountName;
                sessionTokenChanged = GetInstance().GetSessionToken() != newSessionToken;
                GetInstance().SetUserKey(newUserKey);
                GetInstance().SetSessionToken(newSessionToken);
                GetInstance().SetAccountId(context.accountName);
                GetInstance().SetPassword(password);
            }
            // The service's int is cast straight to the enum; a value with no named member is kept
            // as it is.
            int memberTypeValue = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetAccountId();
            GetInstance().SetMemberType((AccountMemberType)memberTypeValue);
            // On the retry path this activates the previously stored account id, not
            // context.accountName.
            ShelfInitializer.ActivateDatabase(GetInstance().GetAccountId());
            bool alreadyStored = false;
            // Stored info counts as current only when its qs() equals the new key and its qu()
            // equals the account id.
            if (reuseStored)
            {
                SecureString storedPassword = new SecureString();
                AccountInfo storedInfo = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetLoginInfo(out storedPassword);
                if (storedInfo != null && storedInfo.qs() == newUserKey && storedInfo.qu() == GetInstance().GetAccountId())
                {
                    alreadyStored = true;
                }
            }
            if (alreadyStored)
            {
                GarbeLia.Core.Common.Configs.Application.Config.HasAccount = true;
                // Matching stored info skips the repository write and starts context.qc on the
                // default scheduler without waiting for it.
                Task.Factory.StartNew(context.qc, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            }
            else
            {
                GarbeLia.Two.Business.IUserRepository userRepository = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository();
                AccountInfo info = new AccountInfo();
                info.qs(newUserKey);
                info.qu(GetInstance().GetAccountId());
                // Otherwise a fresh AccountInfo is written along with the password, followed by
                // the cloud sync call with the account name and false.
                userRepository.SetLoginInfo(info, password ?? new SecureString());
                GarbeLia.Core.Common.Configs.Application.Config.HasAccount = true;
                GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(context.accountName, false);
            }
            EventHandler handler = accountChanged;
            if (handler != null)
            {
                // Raised after the state and the repository are updated; the third flag is false
                // for a login.
                handler(GetInstance(), new AccountChangedEventArgs(userKeyChanged, sessionTokenChanged, false));
            }
            return true;
        }
        catch (RegisteredMachiesLimitException)
        {
            GetInstance().SetAccountId(context.accountName);
            GetInstance().SetPassword(password);
            throw;
        }
        catch (BookServiceNetworkTimeoutException)
        {
            throw;
        }
        catch (BookServiceNetworkErrorException)
        {
            throw;
        }
        catch (Exception)
        {
            GetInstance().SetSessionToken(null);
            throw;
        }
    }

    /// <summary>
    /// Keeps the login, skips the retry check and always writes the login info.
    /// </summary>
    public static bool Login(string accountName, SecureString password)
    {
        return Login(accountName, password, true, false, false, false);
    }

    /// <summary>
    /// Logs in again with the stored id and password, taking the keep-login flag from
    /// AppSettings.bai().
    /// </summary>
    public static bool RefreshLogin()
    {
        return Login(GetInstance().GetAccountId(), GetInstance().GetPassword(), false, true, false, false);
    }

    /// <summary>
    /// Same as Login(name, password), but with the stored id and password.
    /// </summary>
    public static bool ValidateSession()
    {
        return Login(GetInstance().GetAccountId(), GetInstance().GetPassword(), true, false, false, false);
    }

    /// <summary>
    /// Uses the stored credentials with retry checking on; reuseStored decides whether matching
    /// stored info is rewritten.
    /// </summary>
    public static bool Login(bool reuseStored)
    {
        return Login(GetInstance().GetAccountId(), GetInstance().GetPassword(), true, false, true, reuseStored);
    }

    /// <summary>
    /// Asks the service for state using the current status message. Zero means success, and the
    /// outputs then come from the service's GetDeviceId and GetPassword. Any other result reads the
    /// last error and throws through ThrowForErrorCode. When that error code is 26, the same
    /// service values are first copied into accountId and password.
    /// </summary>
    public static bool TryLoadCredentials(out string storedAccountId, out SecureString storedPassword)
    {
        storedAccountId = null;
        storedPassword = null;
        IAccountService accountService = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService();
        int loginResult = accountService.GetBookState(GetInstance().GetStatusMessage());
        if (loginResult != 0)
        {
            string errorMessage = string.Empty;
            Info.GarbeLia.Database.CLI_API_ERRORCODE errorCode = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out errorMessage);
            if ((Info.GarbeLia.Database.CLI_API_ERRORCODE)26 == errorCode)
            {
                GetInstance().SetAccountId(accountService.GetDeviceId());
                GetInstance().SetPassword(accountService.GetPassword());
            }
            string message = StringDecoder.GetString(-905201346);
            StubBookService.ThrowForErrorCode(errorCode, errorMessage, message);
            return false;
        }
        storedAccountId = accountService.GetDeviceId();
        storedPassword = accountService.GetPassword();
        return true;
    }

    /// <summary>
    /// Authorizes through AuthorizeContents. On success, N and O receive the service's device id
    /// and password, and the instance takes the new key, token, id and password. The database is
    /// then activated, login info saved, cloud sync called and accountChanged raised. On failure
    /// the token is cleared. A non-retryable error throws, after code 26 first loads the service's
    /// values; a retryable one returns false with N empty and O an empty SecureString.
    /// </summary>
    public static bool TryLogin(string accountName, SecureString accountPassword, out string N, out SecureString O)
    {
        IAccountService accountService = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService();
        string EMSG;
        Info.GarbeLia.Database.CLI_API_ERRORCODE RC;
        if (accountService.AuthorizeContents(accountName, accountPassword))
        {
            N = accountService.GetDeviceId();
            O = accountService.GetPassword();
            string newSessionToken = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName();
            // The change flags read the old values, so they must be computed before the setters
            // below.
            bool userKeyChanged = GetInstance().GetUserKey() != N || GetInstance().GetAccountId() != accountName;
            bool sessionTokenChanged = GetInstance().GetSessionToken() != newSessionToken;
            GetInstance().SetUserKey(accountService.SessionToken());
            GetInstance().SetSessionToken(newSessionToken);
            GetInstance().SetAccountId(accountService.GetDeviceId());
            GetInstance().SetPassword(O);
            ShelfInitializer.ActivateDatabase(GetInstance().GetAccountId());
            GarbeLia.Two.Business.IUserRepository userRepository = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository();
            AccountInfo info = new AccountInfo();
            info.qs(GetInstance().GetUserKey());
            info.qu(GetInstance().GetAccountId());
            userRepository.SetLoginInfo(info, O ?? new SecureString());
            GarbeLia.Core.Common.Configs.Application.Config.HasAccount = true;
            GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(GetInstance().GetAccountId(), false);
            EventHandler handler = accountChanged;
            if (handler != null)
            {
                handler(GetInstance(), new AccountChangedEventArgs(userKeyChanged, sessionTokenChanged, false));
            }
            return true;
        }
        else
        {
            GetInstance().SetSessionToken(null);
            EMSG = string.Empty;
            RC = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out EMSG);
            if (!StubBookService.IsRetryableError(RC))
            {
                if ((Info.GarbeLia.Database.CLI_API_ERRORCODE)26 == RC)
                {
                    GetInstance().SetUserKey(accountService.SessionToken());
                    GetInstance().SetSessionToken(GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName());
                    GetInstance().SetAccountId(accountService.GetDeviceId());
                    GetInstance().SetPassword(accountService.GetPassword());
                }
                string MESSAGE = StringDecoder.GetString(-905201327);
                StubBookService.ThrowForErrorCode(RC, EMSG, MESSAGE);
            }
            N = string.Empty;
            O = new SecureString();
            return false;
        }
    }

    /// <summary>
    /// With a stored password, the service status is checked first: a nonzero status is traced, and
    /// status -2 without force returns false with all state kept. The service session is then
    /// ended. A BookServiceException from any of that is swallowed so the local cleanup still runs;
    /// other exceptions propagate and skip it. Cleanup empties the repository, calls
    /// SetupDatabase(true, false), clears HasAccount and the fields, and raises accountChanged with
    /// every flag true.
    /// </summary>
    public static bool Logout(bool force)
    {
        EventHandler handler;
        try
        {
            string rid;
            if (GetInstance().GetPassword() != null)
            {
                Info.GarbeLia.Database.CLI_LOGIN_STATUS status = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(true, GetInstance().GetPassword());
                if (status != 0)
                {
                    string EMSG = string.Empty;
                    Info.GarbeLia.Database.CLI_API_ERRORCODE errorCode = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out EMSG);
                    Dalneto.Utils.Diagnostics.Trace.Info(7000, StringDecoder.GetString(-905201384) + EMSG, (int)errorCode);
                    if (!force && -2 == (int)status)
                    {
                        return false;
                    }
                }
            }
            GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__ncd01d1308c6e5588fc665193();
            IAccountService accountService = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService();
            // A request id made from the service's current session token is handed back to the
            // service before Logout, and a new one goes to cloud sync afterwards.
            rid = Info.GarbeLia.Service.NetUtilityWrapper.makeRequestId(accountService.SessionToken());
            accountService.SessionToken(rid);
            accountService.Logout();
            RefreshRequestId();
            Dalneto.Utils.Diagnostics.Trace.Info(7000, StringDecoder.GetString(-905199893));
        }
        catch (BookServiceException)
        {
        }
        GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().Clear();
        GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(true, true);
        Dalneto.Utils.Diagnostics.Trace.Info(7000, StringDecoder.GetString(-905199936));
        ShelfInitializer.SetupDatabase(true, false);
        GarbeLia.Core.Common.Configs.Application.Config.HasAccount = false;
        ClearAccount();
        handler = accountChanged;
        if (handler != null)
        {
            handler(
                GetInstance(),
                new AccountChangedEventArgs(true, true, true)
            );
        }
        return true;
    }

    /// <summary>
    /// The request id is built from whatever session token the service holds at call time.
    /// </summary>
    public static void RefreshRequestId()
    {
        string rid = Info.GarbeLia.Service.NetUtilityWrapper.makeRequestId(GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().SessionToken());
        GarbeLia.Two.ViewModel.ViewModelLocator.GetCloudSyncService().__nad0fd13af57432a15ef282d2(rid);
    }

    /// <summary>
    /// The flag is captured in a context object whose qe runs on the thread-pool scheduler; the
    /// task is returned, not awaited.
    /// </summary>
    public static Task<List<MachineInfo>> LoadBooksAsync(bool forceRefresh)
    {
        BookListContext context;
        context = new BookListContext();
        context.forceRefresh = forceRefresh;
        return Task<List<MachineInfo>>.Factory.StartNew(context.qe, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// Same pattern: requestValue is captured and context.qg starts on the default scheduler.
    /// </summary>
    public static Task RunAsync(string requestValue)
    {
        RunContext context;
        context = new RunContext();
        context.requestValue = requestValue;
        return Task.Factory.StartNew(context.qg, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
    }

    /// <summary>
    /// A whitespace-only token counts as absent.
    /// </summary>
    public bool HasSessionToken()
    {
        return !string.IsNullOrWhiteSpace(this.GetSessionToken());
    }

    /// <summary>
    /// Without a token, a stored account id or user key still counts as logged in, so the state
    /// loaded by the constructor reports true before any service call.
    /// </summary>
    public bool IsLoggedIn()
    {
        if (!string.IsNullOrWhiteSpace(this.GetSessionToken()))
        {
            return true;
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(GetInstance().GetAccountId()) || !string.IsNullOrWhiteSpace(GetInstance().GetUserKey()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// When the service has no default name, Login(false) runs with the stored credentials, and the
    /// token is then filled from the service if still empty. Otherwise a status check with the
    /// stored password must return 0, and it copies the default name into the token. Any other
    /// outcome throws from the service's last error; false is returned only if ThrowForErrorCode
    /// returns.
    /// </summary>
    public bool ValidateAccount()
    {
        if (string.IsNullOrEmpty(GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName()))
        {
            if (Login(false))
            {
                if (string.IsNullOrEmpty(GetInstance().GetSessionToken()))
                {
                    GetInstance().SetSessionToken(GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName());
                }
                return true;
            }
        }
        else
        {
            Info.GarbeLia.Database.CLI_LOGIN_STATUS status = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(true, GetInstance().GetPassword());
            if (status == 0)
            {
                GetInstance().SetSessionToken(GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().GetDefaultName());
                return true;
            }
        }
        string ERRORMSG = string.Empty;
        Info.GarbeLia.Database.CLI_API_ERRORCODE errorCode = GarbeLia.Two.ViewModel.ViewModelLocator.GetAccountService().Login(out ERRORMSG);
        string MESSAGE = StringDecoder.GetString(-905200000);
        StubBookService.ThrowForErrorCode(errorCode, ERRORMSG, MESSAGE);
        return false;
    }

    public bool HasUserHash()
    {
        return !string.IsNullOrWhiteSpace(this.GetUserHash());
    }

    /// <summary>
    /// True only when a user hash exists, AppSettings.kc() is on and the member type is
    /// TYPE_VERIFICATION.
    /// </summary>
    public bool IsVerificationRequired()
    {
        if (!this.HasUserHash())
        {
            return false;
        }
        else
        {
            if (!AppSettings.kc())
            {
                return false;
            }
            if (this.GetMemberType() == AccountMemberType.TYPE_VERIFICATION)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A null info leaves the key and id null through the ?. operators; SetUserKey also sets the
    /// hash from the stored key.
    /// </summary>
    private void LoadAccount()
    {
        SecureString storedPassword;
        AccountInfo info = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetLoginInfo(out storedPassword);
        SetUserKey(info?.qs());
        SetAccountId(info?.qu());
        SetPassword(storedPassword);
    }

    /// <summary>
    /// Calls SetupDatabase(false, false) first, then reloads the stored login info. change is false
    /// when either the stored key or the stored id equals the current one, and two nulls compare
    /// equal. So only both differing counts as a change; for example, key "a" against "b" with id
    /// "x" on both sides gives no change.
    /// </summary>
    public static void RefreshAccount(bool logoutOnChange)
    {
        ShelfInitializer.SetupDatabase(false, false);
        SecureString secureString;
        AccountInfo info = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetLoginInfo(out secureString);
        string userEmail = info?.qs();
        string userCode = info?.qu();
        string userPhone = info?.qt();
        bool change = true;
        if (string.Compare(userEmail, GetInstance().GetUserKey()) == 0 || string.Compare(userCode, GetInstance().GetAccountId()) == 0)
        {
            change = false;
        }
        // Without logoutOnChange, or with no change, the fields are cleared and fully reloaded,
        // including the token from qt(). A change with logoutOnChange runs Logout(true), which
        // raises accountChanged, then restores key, id and password but leaves the token null.
        if (!logoutOnChange || !change)
        {
            ClearAccount();
            GetInstance().SetUserKey(userEmail);
            GetInstance().SetAccountId(userCode);
            GetInstance().SetPassword(secureString);
            GetInstance().SetSessionToken(userPhone);
        }
        else
        {
            Logout(true);
            change = true;
            GetInstance().SetUserKey(userEmail);
            GetInstance().SetAccountId(userCode);
            GetInstance().SetPassword(secureString);
        }
        EventHandler handler = sessionChanged;
        // sessionChanged fires only for a detected change.
        if ((handler != null) && change)
        {
            handler(GetInstance(), EventArgs.Empty);
        }
    }

    /// <summary>
    /// memberType, statusMessage and busyCount are not reset.
    /// </summary>
    public static void ClearAccount()
    {
        GetInstance().SetUserKey(null);
        GetInstance().SetAccountId(null);
        GetInstance().SetPassword(null);
        GetInstance().SetSessionToken(null);
        GetInstance().SetUserHash(null);
        GetInstance().SetDeviceId(null);
    }

    /// <summary>
    /// Applies the same busy guard as Login, then brackets the updates with the busy counter so
    /// IsBusy reads true while they run. Key, token, hash and device id are cleared so none from an
    /// earlier login stays paired with the new id.
    /// </summary>
    public static void SetAccount(string newAccountId, SecureString newPassword)
    {
        if (IsBusy() && GetInstance().GetAccountId() != null && GetInstance().GetAccountId() != newAccountId)
        {
            throw new AppException(
                Resources.ErrorLoginDoing
            );
        }
        AccountManager.IncrementBusyCount();
        GetInstance().SetAccountId(newAccountId);
        GetInstance().SetPassword(newPassword);
        GetInstance().SetUserKey(null);
        GetInstance().SetSessionToken(null);
        GetInstance().SetUserHash(null);
        GetInstance().SetDeviceId(null);
        AccountManager.DecrementBusyCount();
    }

    /// <summary>
    /// Takes the MD5 of the key's UTF-8 bytes. BitConverter.ToString gives uppercase hyphen-joined
    /// pairs, which are lowercased and stripped of every occurrence of a decoded string. A blank
    /// key clears the hash instead.
    /// </summary>
    private void UpdateUserHash(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            this.SetUserHash(null);
        }
        else
        {
            MD5CryptoServiceProvider md5;
            md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            this.SetUserHash(BitConverter.ToString(hash).ToLower().Replace(StringDecoder.GetString(-905204451), string.Empty));
        }
    }

    /// <summary>
    /// Copies five fields into a new AccountInfo; memberType and password are not included.
    /// </summary>
    public static AccountInfo GetAccountInfo()
    {
        AccountInfo info;
        info = new AccountInfo();
        info.qs(GetInstance().GetUserKey());
        info.qt(GetInstance().GetSessionToken());
        info.qu(GetInstance().GetAccountId());
        info.qv(GetInstance().GetDeviceId());
        info.qw(GetInstance().GetUserHash());
        return info;
    }

    private sealed partial class LoginContext
    {
        /// <summary>
        /// Set by Login before context.qc may run on another thread.
        /// </summary>
        public string accountName;
    }

    private sealed partial class BookListContext
    {
        /// <summary>
        /// Read by context.qe on the thread started by LoadBooksAsync.
        /// </summary>
        public bool forceRefresh;
    }

    private sealed partial class RunContext
    {
        /// <summary>
        /// Read by context.qg on the thread started by RunAsync.
        /// </summary>
        public string requestValue;
    }

    public sealed partial class AccountChangedEventArgs : EventArgs
    {
        private bool qh;
        private bool qi;
        private bool qj;

        /// <summary>
        /// Login and TryLogin pass their computed flags with cleared false; Logout passes true for
        /// all three.
        /// </summary>
        public AccountChangedEventArgs(bool userKeyChanged, bool sessionTokenChanged, bool cleared)
        {
            qk(userKeyChanged);
            ql(sessionTokenChanged);
            qm(cleared);
        }
    }

    public sealed partial class AccountInfo
    {
        private string qn;
        private string qo;
        private string qp;
        private string qq;
        private string qr;
    }

    /// <summary>
    /// The values are explicit and 3 and 4 have no name; only TYPE_VERIFICATION is tested in this
    /// class.
    /// </summary>
    private enum AccountMemberType: int
    {
        TYPE_INVALID = -1,
        TYPE_DOMESTIC = 0,
        TYPE_INTERNATIONAL = 1,
        TYPE_VERIFICATION = 2,
        TYPE_DUMMY = 5
    }
}
