namespace Info.GarbeLia.Sync
{
	/// <summary>
	/// The native synchronizer. Its callbacks into the host are public static delegates that the
	/// host sets before it constructs the wrapper; Module1's SyncCallbackCLI methods call them.
	/// </summary>
	public class GarbeLiaSyncWrapper
	{
		public static DelegateOnSyncStart onSyncStart;
		public static DelegateOnSyncShelf onSyncShelf;
		public static DelegateOnSyncBook onSyncBook;
		public static DelegateOnSyncReadingInfo onSyncReadingInfo;
		public static DelegateOnSyncAnnotation onSyncAnnotation;
		public static DelegateOnSyncProcess onSyncProcess;
		public static DelegateOnSyncCompleted onSyncCompleted;
		public static DelegateGetDBPath getDBPath;
		public static DelegateGetLatestSyncRevision getLatestSyncRevision;
		public static DelegateSetLatestSyncRevision setLatestSyncRevision;
		public static DelegateGetMemberId getMemberId;
		public static DelegateGetPassword getPassword;
		public static DelegateGetAssertionId getAssertionId;
		public static DelegateDoDownloads doDownloads;
		public static DelegateStartThumbnailsDownload startThumbnailsDownload;
		public static DelegateStartThumbnailUpload startThumbnailUpload;
		public static DelegateCopyPreinContent copyPreinContent;
		public static DelegateMakeTemplateThumbnail makeTemplateThumbnail;
		public static DelegateOnBackgroundChanged onBackgroundChanged;
		public static DelegateOnSyncStartReservationBooksDelivery onSyncStartReservationBooksDelivery;

		/// <summary>
		/// The folder where the synchronizer keeps the lock files of the freehand (graffiti) data.
		/// </summary>
		public static void SetGraffitiLockFolder(string path)
		{
			Module1.Synchronizer.GraffitiLockFolder = path;
		}

		/// <summary>
		/// Starts one sync on the synchronizer's own thread, which waits for the server at most
		/// waitSeconds; it reports through onSyncStart ... onSyncCompleted.
		/// </summary>
		public void sync(int waitSeconds)
		{
			Module1.StartSync(waitSeconds);
		}

		public void cancel()
		{
			Module1.CancelSync();
		}
	}
}
