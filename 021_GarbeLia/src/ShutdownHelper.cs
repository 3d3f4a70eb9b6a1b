using Info.GarbeLia.Database;

internal sealed class ShutdownHelper
{
    /// <summary>
    /// Prepares the native core for its finalization at exit.
    /// </summary>
    public static void Release()
    {
        NativeFinalizerWrapper.PrepareFinalize();
    }
}
