/*
 * Declares a cloud program sync that takes nine positional parameters, and an error-code query
 * that returns its message through out.
 */
using Info.GarbeLia.Database;

public interface ICloudSyncService
{
    SyncCloudProgramWrapper SyncCloudProgram(int first, int second, int third, bool flag1, int fourth, int fifth, bool flag2, bool flag3, string text);

    CLI_API_ERRORCODE GetSyncError(out string message);
}
