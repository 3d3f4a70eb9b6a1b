// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia): declarations of the C runtime and
// Win32 text-conversion entry points that CCommonWrapper calls. No behaviour of its own.
using System.Runtime.InteropServices;

internal partial class Module1
{
	[DllImport("msvcrt.dll", EntryPoint = "malloc")]
	internal static extern unsafe void* _malloc(uint size);

	[DllImport("msvcrt.dll", EntryPoint = "free")]
	internal static extern unsafe void _free(void* p);

	[DllImport("kernel32.dll")]
	internal static extern unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* src, int srcLen, char* dst, int dstLen);

	[DllImport("kernel32.dll")]
	internal static extern unsafe int WideCharToMultiByte(uint codePage, uint flags, char* src, int srcLen, sbyte* dst, int dstLen, sbyte* defaultChar, int* usedDefault);
}
