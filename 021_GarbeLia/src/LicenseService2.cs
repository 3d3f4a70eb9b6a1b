/*
 * Requests content licenses from the license service. One special content ID gets a fixed answer
 * without any request. Network failures lead into a bounded retry loop that can switch to an
 * offline request.
 */
using System.Net;
using GarbeLia;
using GarbeLia.Core.App.DataAccess.Service;
using Dalneto.Utils.Diagnostics;

internal sealed partial class LicenseService2 : ILicenseService
{
    private string serviceUrl;
    private string sessionId;
    private string lastResult;

    public LicenseService2()
    {
    }

    public bool CheckContentDownloadable(string contentId)
    {
        return CheckDownloadable(contentId, false);
    }

    public bool CheckSampleContentDownloadable(string contentId)
    {
        // With sample checking disabled, every sample counts as downloadable without a request.
        return !AppInfo.SampleCheckEnabled || CheckDownloadable(contentId, true);
    }

    public string Grant(string contentId, string deviceId)
    {
        ParameterContainer.ValidateArguments(contentId, deviceId);
        string license = null;
        try
        {
            if (contentId == StringTable.Get(1605471528))
            {
                license = StringTable.Get(1605471731);
            }
            else
            {
                license = RequestLicense(GetGrantUrl(), contentId, deviceId);
            }
        }
        catch (WebException ex)
        {
            // After a WebException, the loop retries until a non-blank license arrives. Each
            // further WebException is counted, and the tenth one is rethrown.
            Trace.Warn(1004, ex.Message);
            bool useFallback = false;
            int retryCount = 0;
            while (string.IsNullOrWhiteSpace(license))
            {
                try
                {
                    // ShouldRetryOnline is asked about the first exception only. Once it answers
                    // no, useFallback stays true and all later attempts go offline.
                    if (useFallback || (useFallback = !ShouldRetryOnline(ex)))
                    {
                        license = RequestLicenseOffline(contentId, deviceId);
                    }
                    else
                    {
                        license = RequestLicense(GetGrantUrl(), contentId, deviceId);
                    }
                }
                catch (WebException retryException)
                {
                    Trace.Warn(1004, retryException.Message);
                    retryCount++;
                    if (retryCount >= 10)
                    {
                        throw;
                    }
                }
            }
        }
        // OnLicenseGranted runs only for a non-blank license, including the fixed one.
        if (!string.IsNullOrWhiteSpace(license))
        {
            OnLicenseGranted(contentId, deviceId);
        }
        return license;
    }
}
