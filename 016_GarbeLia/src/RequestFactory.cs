/// <summary>
/// Returns a new DirectLicenseKeyProvider built from both given strings.
/// </summary>
internal sealed class RequestFactory : ISecureSessionFactory
{
    public ISecureStringProvider CreateSecureSession(string fp, string fType)
    {
        return new DirectLicenseKeyProvider(fp, fType);
    }
}
