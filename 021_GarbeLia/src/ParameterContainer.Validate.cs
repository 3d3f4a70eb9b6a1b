using System;

internal sealed partial class ParameterContainer
{
    /// <summary>
    /// A request needs its content id; the device id may be null, for a grant without an account.
    /// </summary>
    public static void ValidateArguments(string contentId, string deviceId)
    {
        if (string.IsNullOrWhiteSpace(contentId))
        {
            throw new ArgumentNullException(nameof(contentId));
        }
    }
}
