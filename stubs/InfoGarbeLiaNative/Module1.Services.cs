// Stand-in for the native core's service and network half under 013_InfoGarbeLia (Info.GarbeLia), which is not in
// the tree: its calls to the store's servers (login and sign-in, member, store search and ratings, sync, thumbnail and
// DRM licence URLs, password mail, download auth tokens) and its synchronizer. Those servers can't be had, so every
// server call answers as an unreachable server does: no data, and CLIAPIERR_NETWORK_CONNECTION_FAILED with an empty
// message as the calling service's last error, which the callers already handle as a network failure. The licence
// server is refused the same way. No host is contacted; a sync ends at once, reporting that its host was not found.
using Info.GarbeLia.Database;

internal partial class Module1
{
	/// <summary>The login session, one per process.</summary>
	internal static class Session
	{
		internal static string AssertionId;
		internal static string MemberId;
		internal static int MemberType;
		internal static string GarbeLiaMemberId = string.Empty;
		internal static string GarbeLiaPassword = string.Empty;
	}

	internal static class Synchronizer
	{
		internal static string GraffitiLockFolder;
	}

	/// <summary>One call from service to the store's servers: the server is not reachable.</summary>
	internal static T CallServer<T>(CServiceWrapper service)
	{
		service.lastError = CLI_API_ERRORCODE.CLIAPIERR_NETWORK_CONNECTION_FAILED;
		service.lastMessage = string.Empty;
		return default(T);
	}

	/// <summary>
	/// The sync server is not reachable: the sync starts and ends at once with SYNC_ERR_HOST_NOT_FOUND,
	/// reported on a worker thread through the SyncCallbackCLI methods, as the synchronizer's thread does.
	/// </summary>
	internal static void StartSync(int waitSeconds)
	{
		System.Threading.Tasks.Task.Run(() =>
		{
			unsafe
			{
				OnSyncStart(null, (int)CLI_SYNC_TYPE.SYNC_TYPE_BOOKSHELF);
				OnSyncCompleted(null, (int)CLI_SYNC_TYPE.SYNC_TYPE_BOOKSHELF, (int)CLI_API_ERRORCODE.SYNC_ERR_HOST_NOT_FOUND);
			}
		});
	}

	/// <summary>A sync ends as soon as it starts, so there is none to cancel.</summary>
	internal static void CancelSync()
	{
	}
}
