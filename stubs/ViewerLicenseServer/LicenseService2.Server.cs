// Stand-in for the licence server that the viewer's LicenseService2 (021_GarbeLia) asks, the half of
// that class the tree does not hold. No licence server can be reached, so it always refuses: no
// content counts as downloadable and no licence is granted.
using System.Net;

internal sealed partial class LicenseService2
{
    private bool CheckDownloadable(string contentId, bool sample)
    {
        return false;
    }

    private string GetGrantUrl()
    {
        return this.serviceUrl;
    }

    /// <summary>Answers without a licence.</summary>
    private string RequestLicense(string url, string contentId, string deviceId)
    {
        return null;
    }

    private bool ShouldRetryOnline(WebException ex)
    {
        return false;
    }

    private string RequestLicenseOffline(string contentId, string deviceId)
    {
        throw new WebException("No licence server.", WebExceptionStatus.ConnectFailure);
    }

    private void OnLicenseGranted(string contentId, string deviceId)
    {
    }
}
