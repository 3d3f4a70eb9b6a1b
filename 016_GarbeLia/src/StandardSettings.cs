/// <summary>
/// Cloud sync service with no state of its own.
/// </summary>
internal sealed class StandardSettings : ICloudSyncService
{
    public StandardSettings()
    {
    }
}
