/*
 * Keeps one process-wide account session. The first read of Instance builds it and loads the
 * stored user name, session key, password and device ID from the user repository. Every change of
 * the user name recomputes a lowercase MD5 hex hash of it, which LicenseKeyProvider checks to tell
 * a known user from none. The reference count changes only through AcquireReference and
 * ReleaseReference under a shared lock. Static events let other code react to count and
 * content-key changes. CreateCredentials copies the current values into a detached
 * AccountCredentials object.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;

public sealed class AccountSession
{
    private static AccountSession instance;
    private string userName;
    private string deviceId;
    private string sessionKey;
    private SecureString password;
    private string productKey;
    private string contentKey;
    private string userNameHash;
    private int referenceCount;
    private static event EventHandler loggedIn;
    private static event EventHandler loggedOut;
    private static event EventHandler referenceCountChanged;
    private static event EventHandler contentKeyChanged;
    /// <summary>
    /// Lock for the read-modify-write of the reference count; it belongs to the singleton, so every
    /// caller contends on this one object.
    /// </summary>
    private object syncRoot = new object();

    /// <summary>
    /// Runs LoadStoredAccount, so the first access to Instance already reads the user repository
    /// through ViewModelLocator.
    /// </summary>
    private AccountSession()
    {
        LoadStoredAccount();
    }

    public static AccountSession Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AccountSession();
            }
            return instance;
        }
    }

    /// <summary>
    /// Each assignment runs UpdateUserNameHash, so the hash always follows the name; null or
    /// whitespace clears it.
    /// </summary>
    private string UserName
    {
        get { return userName; }
        set
        {
            userName = value;
            UpdateUserNameHash(userName);
        }
    }

    public string DeviceId
    {
        get { return deviceId; }
        set { deviceId = value; }
    }

    public string SessionKey
    {
        get { return sessionKey; }
        private set { sessionKey = value; }
    }

    public SecureString Password
    {
        get { return password; }
        set { password = value; }
    }

    public string ProductKey
    {
        get { return productKey; }
        set { productKey = value; }
    }

    public string ContentKey
    {
        get { return contentKey; }
        set
        {
            contentKey = value;
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread in between cannot cause a null call; the event fires even when the
            // value is unchanged.
            EventHandler handler = contentKeyChanged;
            if (handler != null)
            {
                handler(Instance, EventArgs.Empty);
            }
        }
    }

    public string UserNameHash
    {
        get { return userNameHash; }
        set { userNameHash = value; }
    }

    /// <summary>
    /// The setter raises referenceCountChanged on every assignment; AcquireReference and
    /// ReleaseReference assign inside the lock, so handlers run while syncRoot is held.
    /// </summary>
    private int ReferenceCount
    {
        get { return referenceCount; }
        set
        {
            referenceCount = value;
            EventHandler handler = referenceCountChanged;
            if (handler != null)
            {
                handler(Instance, EventArgs.Empty);
            }
        }
    }

    public static void SubscribeLoggedIn(EventHandler handler)
    {
        loggedIn += handler;
    }

    public static void UnsubscribeLoggedIn(EventHandler handler)
    {
        loggedIn -= handler;
    }

    public static void SubscribeLoggedOut(EventHandler handler)
    {
        loggedOut += handler;
    }

    public static void UnsubscribeLoggedOut(EventHandler handler)
    {
        loggedOut -= handler;
    }

    public static void SubscribeReferenceCountChanged(EventHandler handler)
    {
        referenceCountChanged += handler;
    }

    public static void UnsubscribeReferenceCountChanged(EventHandler handler)
    {
        referenceCountChanged -= handler;
    }

    public static void SubscribeContentKeyChanged(EventHandler handler)
    {
        contentKeyChanged += handler;
    }

    public static void UnsubscribeContentKeyChanged(EventHandler handler)
    {
        contentKeyChanged -= handler;
    }

    /// <summary>
    /// Adds one under the lock, e.g. 2 becomes 3 and the change event fires; the result is always
    /// true.
    /// </summary>
    public static bool AcquireReference()
    {
        lock (Instance.syncRoot)
        {
            AccountSession session = Instance;
            int count = session.ReferenceCount;
            session.ReferenceCount = count + 1;
        }
        return true;
    }

    /// <summary>
    /// Subtracts one under the same lock, e.g. 3 becomes 2; the result is always true.
    /// </summary>
    public static bool ReleaseReference()
    {
        lock (Instance.syncRoot)
        {
            AccountSession session = Instance;
            int count = session.ReferenceCount;
            session.ReferenceCount = count - 1;
        }
        return true;
    }

    public bool HasDeviceId()
    {
        return !string.IsNullOrWhiteSpace(this.DeviceId);
    }

    /// <summary>
    /// True only when AttemptLogin reports SUCCESS. Exceptions from it are not caught here;
    /// LicenseKeyProvider catches them to tell authentication failures from network failures.
    /// </summary>
    public bool LoginWithPassword()
    {
        return ViewModelLocator.GetMainViewModel().AttemptLogin(false, Instance.Password) == CLI_LOGIN_STATUS.SUCCESS;
    }

    public bool HasUserNameHash()
    {
        return !string.IsNullOrWhiteSpace(this.UserNameHash);
    }

    /// <summary>
    /// The password arrives through the out parameter even when no credentials object comes back.
    /// With null credentials the name, session key and device ID become null, which also clears the
    /// hash. ProductKey is not loaded here.
    /// </summary>
    private void LoadStoredAccount()
    {
        SecureString storedPassword = null;
        AccountCredentials credentials = ViewModelLocator.GetUserRepository().GetCredential(out storedPassword);
        this.UserName = credentials == null ? null : credentials.UserName;
        this.SessionKey = credentials == null ? null : credentials.SessionKey;
        this.Password = storedPassword;
        this.DeviceId = credentials == null ? null : credentials.DeviceId;
    }

    private static void ClearAccount()
    {
        Instance.UserName = null;
        Instance.SessionKey = null;
        Instance.Password = null;
        Instance.DeviceId = null;
        Instance.UserNameHash = null;
        Instance.ProductKey = null;
    }

    /// <summary>
    /// A blank name gives a null hash. Otherwise the 16 MD5 bytes of the UTF-8 text become a
    /// 47-character hyphenated hex string from BitConverter. That string is lowercased, and then
    /// every occurrence of the table string is removed from it.
    /// </summary>
    private void UpdateUserNameHash(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            this.UserNameHash = null;
            return;
        }
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(name));
        this.UserNameHash = BitConverter.ToString(hash).ToLower().Replace(StringTable.Get(1605468634), string.Empty);
    }

    /// <summary>
    /// The result is a snapshot that later session changes do not reach; the password and the
    /// content key are not copied.
    /// </summary>
    public static AccountCredentials CreateCredentials()
    {
        AccountCredentials credentials = new AccountCredentials();
        credentials.UserName = Instance.UserName;
        credentials.DeviceId = Instance.DeviceId;
        credentials.SessionKey = Instance.SessionKey;
        credentials.ProductKey = Instance.ProductKey;
        credentials.UserNameHash = Instance.UserNameHash;
        return credentials;
    }

    public sealed class AccountCredentials
    {
        private string userName;
        private string deviceId;
        private string sessionKey;
        private string productKey;
        private string userNameHash;

        public AccountCredentials()
        {
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        public string SessionKey
        {
            get { return sessionKey; }
            set { sessionKey = value; }
        }

        public string ProductKey
        {
            get { return productKey; }
            set { productKey = value; }
        }

        public string UserNameHash
        {
            get { return userNameHash; }
            set { userNameHash = value; }
        }
    }
}
