/*
 * Explicit-layout struct that holds only a CGSize at offset 0.
 */
using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct Context
	{
		[FieldOffset(0)]
		public CGSize size;
	}
}
