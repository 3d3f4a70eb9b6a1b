/*
 * Two private helpers turn null-terminated strings into UTF-8 by first decoding them into a
 * temporary UTF-16 buffer; the wrapper classes derive from this type.
 */
using System;
using System.Security;

namespace Info.GarbeLia.Database
{
	public class CCommonWrapper
	{
		private static unsafe void SJisToUTF8(sbyte* @out, uint length, sbyte* sjis)
		{
			sbyte* ptr = sjis;
			if (*sjis != 0)
			{
				do
				{
					ptr = (sbyte*)((nint)ptr + 1);
				}
				while (*ptr != 0);
			}
			uint num2;
			// The scan gives the length without the terminator; "abc" makes (3+1)*3 = 12 UTF-16
			// units and a 24-byte buffer, and a doubled size past the uint range is capped at
			// uint.MaxValue.
			uint num = (uint)(int)(((nint)ptr - (nint)sjis + 1) * 3);
			if (num <= 2147483647u) {
				num2 = num * 2u;
			}
			else
			{
				num2 = uint.MaxValue;
			}
			char* intPtr = (char*)Module1._malloc(num2);
			// Code page 0 is the system ANSI page, not fixed Shift-JIS; at most length bytes of
			// UTF-8 reach @out.
			Module1.MultiByteToWideChar(0u, 0u, sjis, -1, intPtr, (int)num);
			Module1.WideCharToMultiByte(65001u, 0u, intPtr, -1, @out, (int)length, null, null);
			Module1._free((void*)intPtr);
		}

		private static unsafe void UTF16ToUTF8(sbyte** pOut, char* wch)
		{
			// With no output buffer this call returns the needed byte count, terminator included.
			uint num = (uint)Module1.WideCharToMultiByte(65001u, 0u, wch, -1, null, 0, null, null);
			uint num3;
			num3 = num + 1u;
			// The extra byte is spare room; the buffer is not freed here and passes to the caller
			// through pOut.
			void* ptr = Module1._malloc(num3);
			*pOut = (sbyte*)ptr;
			Module1.WideCharToMultiByte(65001u, 0u, wch, -1, (sbyte*)ptr, (int)num, null, null);
		}
	}
}
