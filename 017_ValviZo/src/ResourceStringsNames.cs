using System;

/// <summary>
/// The other names under which the code reads its hidden strings; each forwards to the decoder,
/// ResourceStrings.LoadString.
/// </summary>
internal static partial class ResourceStrings
{
	internal static string us(int id) { return LoadString(id); }

	internal static string Get(int id) { return LoadString(id); }

	internal static string GetString(int id) { return LoadString(id); }

	/// <summary>Who first touched the class, as the static constructor records it.</summary>
	[Flags]
	private enum CallerKind
	{
		SameAssembly = 1,
		OtherAssembly = 2,
		NoCaller = 4,
		Reflection = 8
	}
}

/// <summary>
/// Another name under which the code reads its hidden strings; forwards to the decoder.
/// </summary>
internal static class ResourceLocator
{
	internal static string us(int id) { return ResourceStrings.LoadString(id); }
}
