/*
 * Keeps the network settings as process-wide static auto-properties. Each one starts at its type's
 * default (null, 0 or false) and holds whatever was last assigned, with no check, conversion or
 * change notice. Because the class is static and has no instance state, every reader in the
 * process sees the same values. An assignment made after requests have started reaches only code
 * that reads the property afterwards. Nothing ties the properties together, so a partly filled
 * configuration is accepted here as it stands.
 */
namespace Info.GarbeLia.Service
{
	/// <summary>
	/// Settings of the native core's network half, set once by each program at start: app and OS
	/// names sent with each request, the store's host, scheme and paths, the version of each API, the
	/// machine, the search filters, and the CA file and freehand folder.
	/// </summary>
	public static class NetConfigWrapper
	{
		/// <summary>
		/// The string properties have no fallback here, so any one left unassigned reads as null
		/// rather than as an empty string.
		/// </summary>
		public static string AppName { get; set; }
		public static string AppVerison { get; set; }
		public static string OsName { get; set; }
		public static string OsVersion { get; set; }
		/// <summary>
		/// AppSettings has getters of the same names, Host and DownloadHost, that answer null when
		/// their configuration key is absent.
		/// </summary>
		public static string Host { get; set; }
		public static string DownloadHost { get; set; }
		public static string Scheme { get; set; }
		public static string StoreCommonPath { get; set; }
		public static string LibraryCommonPath { get; set; }
		public static string LibraryBackgroundPath { get; set; }
		public static string DeviceHeaderName { get; set; }
		public static string ExtHeaderName { get; set; }
		public static string ExtHeaderValue { get; set; }
		public static string UserAgent { get; set; }
		public static string AppControlPath { get; set; }
		/// <summary>
		/// An int, so it reads as 0 until assigned; AppSettings.DefaultDeviceType also gives 0 when
		/// its key is missing.
		/// </summary>
		public static int DeviceType { get; set; }
		/// <summary>
		/// Each API version is its own property with no shared default, so assigning one leaves all
		/// the others as they were; AppSettings reads each from the configuration key of the same
		/// name.
		/// </summary>
		public static string ApiVersionLogin { get; set; }
		public static string ApiVersionLogout { get; set; }
		public static string ApiVersionLoginCheck { get; set; }
		public static string ApiVersionGetMachines { get; set; }
		public static string ApiVersionGetRegisteredMachines { get; set; }
		public static string ApiVersionGetDRMServerURL { get; set; }
		public static string ApiVersionGetDevice { get; set; }
		public static string ApiVersionRegisterDevice { get; set; }
		public static string ApiVersionGetSequelPublished { get; set; }
		public static string ApiVersionUpdateSequelPublished { get; set; }
		public static string ApiVersionUpdateDigitalized { get; set; }
		public static string ApiVersionGetNotificationBookList { get; set; }
		public static string ApiVersionSearchBooks { get; set; }
		public static string ApiVersionSampleFile { get; set; }
		public static string ApiVersionRegisterRequest { get; set; }
		public static string ApiVersionGetMenuList { get; set; }
		public static string ApiVersiongetListConditions { get; set; }
		public static string ApiVersionGetRanking { get; set; }
		public static string ApiVersionGetWishList { get; set; }
		public static string ApiVersionGetRecommendBooks { get; set; }
		public static string ApiVersionGetFeaturedBooks { get; set; }
		public static string ApiVersionRegisterBookRating { get; set; }
		public static string ApiVersionGetBookRating { get; set; }
		public static string ApiVersionAuthStore { get; set; }
		public static string ApiVersionAuthAssertion { get; set; }
		public static string ApiVersionCheckContentDownloadable { get; set; }
		public static string ApiVersionGetStoreItemDetailUrl { get; set; }
		public static string ApiVersionRegisterDummyMember { get; set; }
		public static string ApiVersionGetShelf { get; set; }
		public static string ApiVersionUpdateShelf { get; set; }
		public static string ApiVersionDeleteShelf { get; set; }
		public static string ApiVersionGetDeletedShelf { get; set; }
		public static string ApiVersionGetBook { get; set; }
		public static string ApiVersionUpdateBook { get; set; }
		public static string ApiVersionDeleteBook { get; set; }
		public static string ApiVersionGetDeletedBook { get; set; }
		public static string ApiVersionGetBookmark { get; set; }
		public static string ApiVersionUpdateBookmark { get; set; }
		public static string ApiVersionDeleteBookmark { get; set; }
		public static string ApiVersionGetDeletedBookmark { get; set; }
		public static string ApiVersionGetAnnotation { get; set; }
		public static string ApiVersionUpdateAnnotation { get; set; }
		public static string ApiVersionDeleteAnnotation { get; set; }
		public static string ApiVersionGetDeletedAnnotation { get; set; }
		public static string ApiVersionGetSyncRevision { get; set; }
		public static string ApiVersionUploadThumbnail { get; set; }
		public static string ApiVersionCheckThumbnailUpload { get; set; }
		public static string ApiVersionGetBookList { get; set; }
		public static string ApiVersionGetBibliography { get; set; }
		public static string ApiVersionGetAnnotationDeleted { get; set; }
		public static string ApiVersionGetAuthToken { get; set; }
		public static string ApiVersionReservePurchaseInBulk { get; set; }
		public static string ApiVersionRegisterPurchaseHistoryIAPInBulk { get; set; }
		public static string ApiVersionGetSyncThumbnailUrl { get; set; }
		public static string ApiVersionGetStoreThumbnailUrl { get; set; }
		public static string ApiVersionSendSecretBookshelfResetMail { get; set; }
		public static string ApiVersionGetBookWebCartUrl { get; set; }
		public static string ApiVersionCancelPreorder { get; set; }
		/// <summary>
		/// Machine identity values; unlike DeviceType they are strings and stay null until
		/// assigned.
		/// </summary>
		public static string MachineId { get; set; }
		public static string MachineName { get; set; }
		public static string DeviceCode { get; set; }
		public static string StoreId { get; set; }
		public static string Locale { get; set; }
		public static string LoginUrl { get; set; }
		/// <summary>
		/// A full path, while AppSettings.GetCaFileName gives only the bare file name cacert.pem,
		/// so the two values are not interchangeable.
		/// </summary>
		public static string curlCainfoPath { get; set; }
		public static string freehandDirPath { get; set; }
		/// <summary>
		/// The four switches are plain bools and stay false until assigned;
		/// AppSettings.DefaultPreorderFlag reads its key as true only for the text true in any
		/// letter case.
		/// </summary>
		public static bool SafeSearch { get; set; }
		public static bool IapFilter { get; set; }
		public static bool ReaderFilter { get; set; }
		public static bool PreorderFlag { get; set; }
		/// <summary>
		/// An int; AppSettings.GetSyncType parses its key with int.Parse and gives 0 when the key
		/// is absent.
		/// </summary>
		public static int SyncType { get; set; }
	}
}
