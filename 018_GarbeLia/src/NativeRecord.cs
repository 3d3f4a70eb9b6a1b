using System.Runtime.InteropServices;

/// <summary>
/// One table-of-contents entry as ViewerCore.dll passes it: character index, title, zero-based
/// page, page label and parent entry.
/// </summary>
internal struct NativeRecord
{
    public long Identifier;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Path;
    public int PathFlags;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Description;
    public int DescriptionFlags;
}
