/*
 * Static pass-through that forwards finalize preparation to
 * NativeFinalizerWrapper.PrepareFinalize.
 */
using Info.GarbeLia.Database;

// ReSharper disable once CheckNamespace
internal sealed class NativeFinalizerHelper
{
    public static void PrepareNativeFinalize()
    {
        NativeFinalizerWrapper.PrepareFinalize();
    }
}
