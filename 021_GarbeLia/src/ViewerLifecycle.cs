/// <summary>
/// The viewer's IPC client channel to the sync host: opened before the services that talk to the
/// host are created, closed at exit.
/// </summary>
internal sealed class ViewerLifecycle
{
    public static void Start()
    {
        IpcRemotingClient.EnsureChannelRegistered();
    }

    public static void Stop()
    {
        IpcRemotingClient.ShutdownChannel();
    }
}
