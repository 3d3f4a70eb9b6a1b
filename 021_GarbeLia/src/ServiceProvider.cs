/*
 * Supplies only the license service, created as LicenseService2 on first access and cached for
 * later calls. Every other service property throws NotSupportedException.
 */
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.App.DataAccess;

sealed class ServiceProvider : IServiceProvider
{
    ILicenseService _LicenseService;

    public ILicenseService LicenseService
    {
        get
        {
            return this._LicenseService ?? (this._LicenseService = new LicenseService2());
        }
    }

    public ILoginService LoginService
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public IRightsService RightsService
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public IUpdateCheckService UpdateCheckService
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }
}
