/// <summary>
/// Fetches a book key from the license service for the stored license id, passing an empty string
/// as the second Grant argument, and returns it as a SecureString.
/// </summary>
internal sealed class DirectLicenseKeyProvider : ISecureStringProvider
{
    private string licenseId;

    private string bookCode;

    public DirectLicenseKeyProvider(string licenseId, string bookCode)
    {
        this.licenseId = licenseId;
        this.bookCode = bookCode;
    }

    public System.Security.SecureString GetSecureString()
    {
        string key = string.Empty;
        System.Security.SecureString secureKey;
        try
        {
            key = GarbeLia.Core.App.DataAccess.Service.Services.Provider.LicenseService.Grant(licenseId, string.Empty);
            // An empty key counts as failure and service errors are rewrapped, so in both cases
            // the caller gets KeyProvideFailedException.
            if (key.Length <= 0)
            {
                throw new GarbeLia.Core.Ebook.KeyProvideFailedException(GarbeLia.Properties.Resources.LicenseErrorCannotProvide);
            }
        }
        catch (GarbeLia.Core.App.DataAccess.Service.BookServiceException ex)
        {
            throw new GarbeLia.Core.Ebook.KeyProvideFailedException(ex.Message, ex);
        }

        secureKey = new System.Security.SecureString();
        // Copied character by character because SecureString has no constructor that takes a
        // string.
        foreach (char character in key.ToCharArray())
        {
            secureKey.AppendChar(character);
        }

        key = null;
        return secureKey;
    }
}
