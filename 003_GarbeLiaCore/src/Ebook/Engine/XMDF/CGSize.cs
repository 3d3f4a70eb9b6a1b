/*
 * Explicit-layout pair of floats, with width at offset 0 and height at offset 4.
 */
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct CGSize
	{
		[FieldOffset(0)]
		public float width;

		[FieldOffset(4)]
		public float height;
	}
}
