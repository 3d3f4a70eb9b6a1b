namespace Info.GarbeLia.Database
{
	/// <summary>
	/// One file of a bought item: where it is, where it comes from and its format.
	/// </summary>
	public class FileInformationWrapper : CCommonWrapper
	{
		public string path;
		public string[] urlArray;
		public int formatId;
		public double formatVersion;
		public long fileSize;
		public int downloadStatus;
	}
}
