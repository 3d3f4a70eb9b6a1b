/*
 * Viewer feature switches, each of which always returns false.
 */
namespace GarbeLia.Core.Viewer
{
	internal class ViewerCustomInfo
	{
		public static bool CanUseSentenceCopy
		{
			get { return false; }
		}

		public static bool CanIgnoreOMFCapability
		{
			get { return false; }
		}
	}
}
