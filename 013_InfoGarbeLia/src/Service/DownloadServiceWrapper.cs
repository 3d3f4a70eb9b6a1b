using Info.GarbeLia.Database;

namespace Info.GarbeLia.Service
{
	/// <summary>
	/// Download service: the auth token cookie for a download server URL, valid until expire (Unix
	/// time).
	/// </summary>
	public class DownloadServiceWrapper : CServiceWrapper
	{
		public string cookieVal;

		public long expire;

		public bool getAuthToken(string url) => Module1.CallServer<bool>(this);
	}
}
