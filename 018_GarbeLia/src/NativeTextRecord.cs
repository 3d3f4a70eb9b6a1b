/*
 * Groups four strings, marshalled as pointers to null-terminated wide-character strings, with
 * doubles and ints; the field order fixes the marshalled layout.
 */
using System.Runtime.InteropServices;

internal struct NativeTextRecord
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Text1;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Text2;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Text3;
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Text4;
    /// <summary>
    /// The doubles and ints after the strings are plain value fields with no marshalling
    /// attributes.
    /// </summary>
    public double Number1;
    public double Number2;
    public int Size1;
    public int Size2;
    public int Size3;
    public int Size4;
    public double Number3;
    public double Number4;
    public int Count1;
    public int Count2;
}
