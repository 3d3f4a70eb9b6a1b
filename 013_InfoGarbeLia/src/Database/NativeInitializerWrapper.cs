/*
 * Holds replaceable callbacks for configuration strings, preset smart shelves, background data,
 * layouts, a delete pattern and two flags, as public static delegate fields. Each field starts
 * bound to a private method on one shared defaults instance. Those methods return an empty string,
 * an empty array, a new background object, the list layout, the delete-all pattern or false.
 * Initialize copies only the delete-permit directory into Module1.deletePermitDir, and
 * OverwriteDeletePermitDir can set that value directly at any time.
 */
using System.Runtime.InteropServices;

namespace Info.GarbeLia.Database
{
	public class NativeInitializerWrapper
	{
		/// <summary>
		/// Static field initializers run in textual order, so this field must stay above the
		/// delegate fields. Moved below them, defaults would still be null when they bind its
		/// methods, and the type initializer would throw.
		/// </summary>
		private static NativeInitializerWrapper defaults = new NativeInitializerWrapper();

		/// <summary>
		/// This is a method-group conversion, so every delegate type bound to Default must take no
		/// parameters and return string. Assigning the field later changes what every later reader
		/// receives.
		/// </summary>
		public static DelegateGetWallpaperUrlDomain getWallpaperUrlDomain = defaults.Default;

		public static DelegateGetWallpaperUrlPath getWallpaperUrlPath = defaults.Default;

		/// <summary>
		/// The default yields a new zero-length array, never null, so readers can loop over it
		/// without a null check.
		/// </summary>
		public static DelegateGetPresetSmartBookShelf_LIST getPresetSmartBookShelf_LIST = defaults.retZeroArrayOfSBSPresets;

		/// <summary>
		/// Each call builds a new BookShelfBackgroundDataWrapper. Changing one result, as
		/// cleanBackgroundURL does to backgroundUrl, therefore leaves later defaults untouched.
		/// </summary>
		public static DelegateGetDefaultBookShelfCreateBackground getDefaultBookShelfCreateBackground = defaults.DefaultBSBkgrndData;

		public static DelegateGetNormalBookShelfCreateBackground getNormalBookShelfCreateBackground = defaults.DefaultBSBkgrndData;

		public static DelegateGetSmartBookShelfCreateBackground getSmartBookShelfCreateBackground = defaults.DefaultBSBkgrndData;

		/// <summary>
		/// All three layout delegates default to BOOKSHELF_DISPLAY_LIST.
		/// </summary>
		public static DelegateGetDefaultBookShelfCreateLayout getDefaultBookShelfCreateLayout = defaults.DefaultBackgroundLayout;

		public static DelegateGetNormalBookShelfCreateLayout getNormalBookShelfCreateLayout = defaults.DefaultBackgroundLayout;

		public static DelegateGetSmartBookShelfCreateLayout getSmartBookShelfCreateLayout = defaults.DefaultBackgroundLayout;

		public static DelegateGetThumbDirName getThumbDirName = defaults.Default;

		public static DelegateGetThumbCachesDirName getThumbCachesDirName = defaults.Default;

		public static DelegateGetShelfNameTemplate getShelfNameTemplate = defaults.Default;

		public static DelegateGetBookShelfNameTemplate getBookShelfNameTemplate = defaults.Default;

		public static DelegateGetTemplateString getTemplateString = defaults.Default;

		public static DelegateGetDefaultBookShelfName getDefaultBookShelfName = defaults.Default;

		public static DelegateGetDefaultBookShelfSyncId getDefaultBookShelfSyncId = defaults.Default;

		public static DelegateGetSmartShelfSectionNotRead getSmartShelfSectionNotRead = defaults.Default;

		public static DelegateGetSmartShelfSectionToday getSmartShelfSectionToday = defaults.Default;

		public static DelegateGetSmartShelfSectionWeek getSmartShelfSectionWeek = defaults.Default;

		public static DelegateGetSmartShelfSectionMonth getSmartShelfSectionMonth = defaults.Default;

		public static DelegateGetSmartShelfYearMonth getSmartShelfYearMonth = defaults.Default;

		public static DelegateGetSmartShelfSectionUnknown getSmartShelfSectionUnknown = defaults.Default;

		public static DelegateGetSmartShelfTitleNameAthor getSmartShelfTitleNameAthor = defaults.Default;

		public static DelegateGetTitleIndexAlpA getTitleIndexAlpA = defaults.Default;

		public static DelegateGetTitleIndexAlpB getTitleIndexAlpB = defaults.Default;

		public static DelegateGetTitleIndexAlpC getTitleIndexAlpC = defaults.Default;

		public static DelegateGetTitleIndexAlpD getTitleIndexAlpD = defaults.Default;

		public static DelegateGetTitleIndexAlpE getTitleIndexAlpE = defaults.Default;

		public static DelegateGetTitleIndexAlpF getTitleIndexAlpF = defaults.Default;

		public static DelegateGetTitleIndexAlpG getTitleIndexAlpG = defaults.Default;

		public static DelegateGetTitleIndexAlpH getTitleIndexAlpH = defaults.Default;

		public static DelegateGetTitleIndexAlpI getTitleIndexAlpI = defaults.Default;

		public static DelegateGetTitleIndexAlpJ getTitleIndexAlpJ = defaults.Default;

		public static DelegateGetTitleIndexAlpK getTitleIndexAlpK = defaults.Default;

		public static DelegateGetTitleIndexAlpL getTitleIndexAlpL = defaults.Default;

		public static DelegateGetTitleIndexAlpM getTitleIndexAlpM = defaults.Default;

		public static DelegateGetTitleIndexAlpN getTitleIndexAlpN = defaults.Default;

		public static DelegateGetTitleIndexAlpO getTitleIndexAlpO = defaults.Default;

		public static DelegateGetTitleIndexAlpP getTitleIndexAlpP = defaults.Default;

		public static DelegateGetTitleIndexAlpQ getTitleIndexAlpQ = defaults.Default;

		public static DelegateGetTitleIndexAlpR getTitleIndexAlpR = defaults.Default;

		public static DelegateGetTitleIndexAlpS getTitleIndexAlpS = defaults.Default;

		public static DelegateGetTitleIndexAlpT getTitleIndexAlpT = defaults.Default;

		public static DelegateGetTitleIndexAlpU getTitleIndexAlpU = defaults.Default;

		public static DelegateGetTitleIndexAlpV getTitleIndexAlpV = defaults.Default;

		public static DelegateGetTitleIndexAlpW getTitleIndexAlpW = defaults.Default;

		public static DelegateGetTitleIndexAlpX getTitleIndexAlpX = defaults.Default;

		public static DelegateGetTitleIndexAlpY getTitleIndexAlpY = defaults.Default;

		public static DelegateGetTitleIndexAlpZ getTitleIndexAlpZ = defaults.Default;

		public static DelegateGetTitleIndexKanaA getTitleIndexKanaA = defaults.Default;

		public static DelegateGetTitleIndexKanaKa getTitleIndexKanaKa = defaults.Default;

		public static DelegateGetTitleIndexKanaSa getTitleIndexKanaSa = defaults.Default;

		public static DelegateGetTitleIndexKanaTa getTitleIndexKanaTa = defaults.Default;

		public static DelegateGetTitleIndexKanaNa getTitleIndexKanaNa = defaults.Default;

		public static DelegateGetTitleIndexKanaHa getTitleIndexKanaHa = defaults.Default;

		public static DelegateGetTitleIndexKanaMa getTitleIndexKanaMa = defaults.Default;

		public static DelegateGetTitleIndexKanaYa getTitleIndexKanaYa = defaults.Default;

		public static DelegateGetTitleIndexKanaRa getTitleIndexKanaRa = defaults.Default;

		public static DelegateGetTitleIndexKanaWa getTitleIndexKanaWa = defaults.Default;

		public static DelegateGetTitleIndexAthor getTitleIndexAthor = defaults.Default;

		/// <summary>
		/// Defaults to SYNC_DELETEFILE_ALL.
		/// </summary>
		public static DelegateGetSyncDeleteFilePattern getSyncDeleteFilePattern = defaults.DefaultSyncDeletefilePattern;

		/// <summary>
		/// Initialize stores this delegate's result in Module1.deletePermitDir, so a replacement
		/// must be assigned before Initialize runs.
		/// </summary>
		public static DelegateGetDeletePermitDir getdeletePermitDir = defaults.Default;

		public static DelegateGetSmartShelfSectionAuthorUnknown getSmartShelfSectionAuthorUnknown = defaults.Default;

		/// <summary>
		/// Both boolean delegates default to false.
		/// </summary>
		public static DelegateGetIsUseGraffiti getIsUseGraffiti = defaults.DefaultIsUseGraffiti;

		public static DelegateGetAnnotationDir getAnnotationDir = defaults.Default;

		public static DelegateGetIsSyncSecret getIsSyncSecret = defaults.DefaultIsSyncSecret;

		/// <summary>
		/// Hands the settings above to the native core; the delegates are read from here whenever it needs one.
		/// </summary>
		public static void Initialize()
		{
			// getdeletePermitDir is evaluated once, at this call. Replacing that delegate
			// afterwards leaves Module1.deletePermitDir unchanged until Initialize or
			// OverwriteDeletePermitDir runs again.
			OverwriteDeletePermitDir(getdeletePermitDir());
		}

		/// <summary>
		/// The folder inside which synced deletions may remove files (SYNC_DELETEFILE_PERMITDIR).
		/// </summary>
		public static void OverwriteDeletePermitDir(string dir)
		{
			// Assigns directly, so it overrides whatever Initialize stored, and a null dir is
			// stored as null.
			Module1.deletePermitDir = dir;
		}

		/// <summary>
		/// Shared by every string-returning delegate above, so each of them yields an empty string
		/// until it is replaced.
		/// </summary>
		private string Default()
		{
			return "";
		}

		private PresetSmartBookShelfWrapper[] retZeroArrayOfSBSPresets()
		{
			// Builds a new empty array on each call rather than sharing one instance.
			return new PresetSmartBookShelfWrapper[0];
		}

		private BookShelfBackgroundDataWrapper DefaultBSBkgrndData()
		{
			return new BookShelfBackgroundDataWrapper();
		}

		private CLI_BOOKSHELF_DISPLAY_TYPE DefaultBackgroundLayout()
		{
			return CLI_BOOKSHELF_DISPLAY_TYPE.BOOKSHELF_DISPLAY_LIST;
		}

		private CLI_SYNC_DELETEFILE_PATTERN DefaultSyncDeletefilePattern()
		{
			return CLI_SYNC_DELETEFILE_PATTERN.SYNC_DELETEFILE_ALL;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool DefaultIsUseGraffiti()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool DefaultIsSyncSecret()
		{
			return false;
		}
	}
}
