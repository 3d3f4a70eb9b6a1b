/// <summary>
/// Gives every call a new LicenseKeyProvider, so providers share no per-instance state.
/// </summary>
internal sealed class LicenseKeyProviderFactory : ISecureSessionFactory
{
    public LicenseKeyProviderFactory()
    {
    }

    public ISecureStringProvider CreateSecureSession(string licenseId, string bookCode)
    {
        return new LicenseKeyProvider(licenseId, bookCode);
    }
}
