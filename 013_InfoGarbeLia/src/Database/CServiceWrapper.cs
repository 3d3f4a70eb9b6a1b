namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Base of the service wrappers: each keeps the error code and message of its own last call to
	/// the store's servers, and getLastError hands them back.
	/// </summary>
	public class CServiceWrapper : CCommonWrapper
	{
		internal CLI_API_ERRORCODE lastError;

		internal string lastMessage = string.Empty;

		public CLI_API_ERRORCODE getLastError(ref string message)
		{
			message = lastMessage;
			return lastError;
		}
	}
}
