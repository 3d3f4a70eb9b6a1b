/// <summary>
/// Trace texts of the book-guide remoting server.
/// </summary>
internal static class GarbeLiaResID_Object
{
    /// <summary>
    /// Each value is the remote server's class name and a member name joined by a dot, so a trace
    /// line names the call that wrote it.
    /// </summary>
    public const string msg_GarbeLiaRemoteServer_downloadEbook = "GarbeLiaRemoteServer.downloadEbook";
    public const string msg_GarbeLiaRemoteServer_registCloudBook = "GarbeLiaRemoteServer.registCloudBook";
    public const string msg_GarbeLiaRemoteServer_setRate = "GarbeLiaRemoteServer.setRate";
    public const string msg_GarbeLiaRemoteServer_bookid = "GarbeLiaRemoteServer.bookid";
}
