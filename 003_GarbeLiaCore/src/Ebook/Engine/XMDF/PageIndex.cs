/*
 * Public struct of four ints at fixed offsets 0, 4, 8 and 12, so its layout spans 16 bytes with no
 * gaps.
 */
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe public struct PageIndex
	{
		[FieldOffset(0)]
		public int flowID;

		[FieldOffset(4)]
		public int charIndex;

		[FieldOffset(8)]
		public int secDirStartPos;

		[FieldOffset(12)]
		public int secClippingOffset;
	}
}
