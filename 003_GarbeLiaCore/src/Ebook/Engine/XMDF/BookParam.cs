/*
 * Explicit-layout struct with an int binding at offset 0, then four IntPtr fields set 4 bytes
 * apart, and a UInt32 thumbnail size at offset 20.
 */
using System;
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct BookParam
	{
		[FieldOffset(0)]
		public int binding;

		[FieldOffset(4)]
		public IntPtr title;

		[FieldOffset(8)]
		public IntPtr authur;

		[FieldOffset(12)]
		public IntPtr publisher;

		[FieldOffset(16)]
		public IntPtr thumbnail;

		[FieldOffset(20)]
		public UInt32 thumbnailSize;
	}
}
