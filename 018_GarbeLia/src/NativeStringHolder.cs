using System.Runtime.InteropServices;

/// <summary>
/// One page label as ViewerCore.dll passes it.
/// </summary>
internal struct NativeStringHolder
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Value;
}
