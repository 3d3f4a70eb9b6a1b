using System;

namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Licence service: the URLs of the DRM licence server.
	/// </summary>
	public class LicenseServiceWrapper : CServiceWrapper, IDisposable
	{
		public DRMServerUrlWrapper getDRMServerUrl() => Module1.CallServer<DRMServerUrlWrapper>(this);

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
