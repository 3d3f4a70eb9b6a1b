using System;
using System.Security;

/// <summary>
/// Stand-in for the content key service of protected books (the key is the store's, and no
/// licence server is here): it always refuses, so a protected book gets no key and does not open.
/// </summary>
internal sealed class KeyMaterialProvider
{
    public KeyMaterialProvider(string password, string filePath)
    {
    }

    public SecureString GetSecureKey()
    {
        throw new KeyMaterialException(GarbeLia.Properties.Resources.LicenseNotFound);
    }
}

internal sealed class KeyMaterialException : Exception
{
    public KeyMaterialException(string message) : base(message)
    {
    }
}
