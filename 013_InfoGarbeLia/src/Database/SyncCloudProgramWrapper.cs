namespace Info.GarbeLia.Database
{
	/// <summary>
	/// The member's synced book list as the sync service returns it.
	/// </summary>
	public class SyncCloudProgramWrapper : CCommonWrapper
	{
	}
}
