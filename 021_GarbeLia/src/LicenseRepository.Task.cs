using System;

internal sealed partial class LicenseRepository
{
    /// <summary>
    /// Runs a change of the licence list under the repository lock, one at a time.
    /// </summary>
    private void Task_CreateKeyFile(Action action)
    {
        lock (obj)
        {
            action();
        }
    }
}
