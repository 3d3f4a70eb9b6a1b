namespace Info.GarbeLia.Database
{
	/// <summary>
	/// The DRM licence server's grant, re-grant and ensure URLs.
	/// </summary>
	public class DRMServerUrlWrapper : CCommonWrapper
	{
		public string grantUrl;
		public string regrantUrl;
		public string ensureUrl;
	}
}
