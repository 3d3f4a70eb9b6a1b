/// <summary>
/// Cloud sync service with no state of its own.
/// </summary>
internal sealed class StandardSettings : ICloudSyncService
{
    public StandardSettings()
    {
    }

    // The sync host syncs through IpcSyncHost's repository; the account's sync starts, stops and
    // request ids need nothing here.
    public void __nad0fd13af57432a15ef282d2(string accountId, bool force)
    {
    }

    public void __nad0fd13af57432a15ef282d2(bool clear, bool cancel)
    {
    }

    public void __nad0fd13af57432a15ef282d2(string requestId)
    {
    }

    public void __ncd01d1308c6e5588fc665193()
    {
    }
}
