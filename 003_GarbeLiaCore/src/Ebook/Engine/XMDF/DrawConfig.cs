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
		/// flowId and vertical start inside clipSize's offset range, so writing one field changes
		/// the other.
		/// </summary>
		[FieldOffset(20)]
		public int flowId;

		[FieldOffset(24)]
		public int vertical;
	}
}
