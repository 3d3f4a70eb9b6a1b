namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One stored licence key and the id of the key it is encrypted with.
	/// </summary>
	public class LicenseWrapper : CCommonWrapper
	{
		public string key_id;
		public string key;
	}
}
