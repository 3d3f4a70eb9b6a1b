namespace Info.GarbeLia.Database
{
	/// <summary>
	/// Download state of a book file as the library database keeps it.
	/// </summary>
	public enum CLI_DOWNLOAD_STATUS
	{
		NotDownloaded = 0,
		WaitToDownload = 1,
		WaitToDownloadPreget = 2,
		Downloading = 3,
		START = Downloading,
		PartStop = 4,
		Downloaded = 5,
		COMPLETE = Downloaded,
		DL_DOWNLOAD_FINISHED = Downloaded,
		StorageFree = 6,
	}
}
