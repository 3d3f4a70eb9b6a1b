/*
 * Explicit-layout record that pairs a UInt32 unicode value at offset 0 with a float width at
 * offset 4.
 */
using System;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct FontWidth
	{
		[FieldOffset(0)]
		public UInt32 unicode;

		[FieldOffset(4)]
		public float width;
	}
}
