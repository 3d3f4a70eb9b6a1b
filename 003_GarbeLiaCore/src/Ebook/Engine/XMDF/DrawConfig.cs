using System.Runtime.InteropServices;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
	[StructLayout(LayoutKind.Explicit)]
	unsafe struct DrawConfig
	{
		/// <summary>
		/// destSize is placed at offset 0 and clipSize at 16.
		/// </summary>
		[FieldOffset(0)]
		public CGRect destSize;

		[FieldOffset(16)]
		public CGRect clipSize;

		/// <summary>
		/// flowId and vertical follow clipSize, which ends at 32.
		/// </summary>
		[FieldOffset(32)]
		public int flowId;

		[FieldOffset(36)]
		public int vertical;
	}
}
