using System;

namespace Info.GarbeLia.Service
{
	public class NetUtilityWrapper
	{
		/// <summary>
		/// A new id for one request made with the given session token: the token, then a part
		/// that no other request shares.
		/// </summary>
		public static string makeRequestId(string token)
		{
			return (token ?? string.Empty) + "-" + Guid.NewGuid().ToString("N");
		}
	}
}
