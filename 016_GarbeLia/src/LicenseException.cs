/*
 * Raised when license decryption fails; LicenseCipher and DecryptingStream wrap
 * CryptographicException in it with a resource message.
 */
using System;

internal sealed class LicenseException : Exception
{
    public LicenseException()
    {
    }

    public LicenseException(string message) : base(message)
    {
    }

    public LicenseException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
