using System.Runtime.InteropServices;

/// <summary>
/// One bookmark or annotation record as ViewerCore.dll passes it, in the order the bridge fills
/// it: ids and character range, type, title and comment, page, colour and mark, then the
/// graffiti header. Any graffiti line data follows the record in the same block.
/// </summary>
internal struct NativeExtendedRecord
{
    public int Size;
    public long CreationTime;
    public long LastWriteTime;
    public short Attributes;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string FileName;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string AlternateName;
    public int Width;
    public int Height;
    public int Depth;
    public int Stride;
    public int Format;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Summary;
    public long Offset;
    public int Count;
    public double Ratio;
    public int Index;
}
