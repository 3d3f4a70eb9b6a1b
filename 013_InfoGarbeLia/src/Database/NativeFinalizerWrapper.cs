/*
 * A single static entry point that forwards to Module1.hni, taking no arguments and returning
 * nothing.
 */
namespace Info.GarbeLia.Database
{
	public class NativeFinalizerWrapper
	{
		public static void PrepareFinalize()
		{
			Module1.hni();
		}
	}
}
