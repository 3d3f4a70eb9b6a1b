using GarbeLia.Two.Business;

/// <summary>
/// The signed-in session of this viewer: the user id that the sync host's login status hands on
/// (NotifyStatus), and whether a network is usable.
/// </summary>
public sealed class SessionHost
{
    private static SessionHost _instance;

    private string _userId;

    public static SessionHost GetInstance()
    {
        return _instance ?? (_instance = new SessionHost());
    }

    public void SetUserId(string userId)
    {
        _userId = userId;
    }

    public string GetUserId()
    {
        return _userId;
    }

    /// <summary>
    /// True while a user id is held; the IPC repository logs in again with it after a restart.
    /// </summary>
    public bool IsHolding()
    {
        return !string.IsNullOrWhiteSpace(_userId);
    }

    public string RefreshToken()
    {
        return _userId;
    }

    /// <summary>
    /// The per-user key that the licence repository appends to its key names.
    /// </summary>
    public string GetViewerPackageFolderPath()
    {
        return _userId;
    }

    public bool IsConnected()
    {
        return UserRepository.HasUsableNetwork();
    }

    /// <summary>
    /// ログイン情報
    /// </summary>
    public sealed class UserProfile
    {
        public string LoginId;

        public string MemberId;

        public string Token;
    }
}
