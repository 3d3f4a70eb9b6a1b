/// <summary>
/// Stand-in for the cipher step of the hidden-string decoder (ResourceStrings.LoadString), which
/// the first commit calls and does not hold. It decodes nothing and returns null (see README.md,
/// "Hidden strings").
/// </summary>
internal static class af
{
	internal static byte[] uh(byte[] key, byte[] data)
	{
		return null;
	}
}
