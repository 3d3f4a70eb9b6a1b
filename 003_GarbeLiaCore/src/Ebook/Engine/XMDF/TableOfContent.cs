/*
 * Fixed-offset struct with a text pointer, an int page index, an Int64 character index covering
 * offsets 8 to 15, and two image pointers starting at offset 16.
 */
using System;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct TableOfContent
	{
		[FieldOffset(0)]
		public IntPtr text;

		[FieldOffset(4)]
		public int pageIndex;

		[FieldOffset(8)]
		public Int64 charIndex;

		[FieldOffset(16)]
		public IntPtr image;

		[FieldOffset(20)]
		public IntPtr highLightImage;
	}
}
