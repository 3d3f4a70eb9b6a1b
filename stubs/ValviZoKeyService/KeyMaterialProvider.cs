// Stand-in for the content key service that 017_ValviZo asks for the key of a protected book: the
// key is the store's and no licence server is here, so it always refuses; a protected book gets no
// key and does not open.
using System;
using System.Security;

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
