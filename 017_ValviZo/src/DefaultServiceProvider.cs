using System;
using GarbeLia.Core.App.DataAccess.Service;

/// <summary>
/// An implementation of IServiceProvider
/// used because some methods called by the viewer require a IServiceProvider as parameter
/// </summary>
internal sealed class DefaultServiceProvider : GarbeLia.Core.App.DataAccess.Service.IServiceProvider
{
    private ILicenseService _licenseService;

    /// <summary>
    /// Returns the ILicenseService
    /// </summary>
    public ILicenseService LicenseService
    {
        // The license service is created on first access and reused afterwards.
        get { return _licenseService ?? (_licenseService = new LicenseService()); }
    }

    /// <summary>
    /// The viewer uses the license service only; it has no login, rights or update-check service.
    /// </summary>
    public ILoginService LoginService { get { return null; } }

    public IRightsService RightsService { get { return null; } }

    public IUpdateCheckService UpdateCheckService { get { return null; } }
}
