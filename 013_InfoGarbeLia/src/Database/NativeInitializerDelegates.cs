/*
 * Declares parameterless delegate types whose return values are strings, bookshelf backgrounds,
 * bookshelf layouts, a preset smart-bookshelf array, a delete-file pattern and two flags. Because
 * none of them takes an argument, each callback must answer from state it already holds. Only the
 * two bool delegates set how their return value is marshalled; every other return type is
 * marshalled by default.
 */
using System.Runtime.InteropServices;

namespace Info.GarbeLia.Database
{
	// The callbacks through which the program hands its settings to the native core
	// (NativeInitializerWrapper's fields); each returns what the default bound to it returns.
	public delegate string DelegateGetWallpaperUrlDomain();

	/// <summary>
	/// getLocalWallpaper joins the domain and path values from NativeInitializerWrapper in that
	/// order, domain first.
	/// </summary>
	public delegate string DelegateGetWallpaperUrlPath();

	/// <summary>
	/// This is the only delegate that returns an array; the others return a single value.
	/// </summary>
	public delegate PresetSmartBookShelfWrapper[] DelegateGetPresetSmartBookShelf_LIST();

	/// <summary>
	/// There are three background delegates, one for each bookshelf kind named (default, normal,
	/// smart), and each returns a whole BookShelfBackgroundDataWrapper.
	/// </summary>
	public delegate BookShelfBackgroundDataWrapper DelegateGetDefaultBookShelfCreateBackground();

	public delegate BookShelfBackgroundDataWrapper DelegateGetNormalBookShelfCreateBackground();

	public delegate BookShelfBackgroundDataWrapper DelegateGetSmartBookShelfCreateBackground();

	/// <summary>
	/// These are the layout counterparts of the three background delegates, one for each of the
	/// same three kinds.
	/// </summary>
	public delegate CLI_BOOKSHELF_DISPLAY_TYPE DelegateGetDefaultBookShelfCreateLayout();

	public delegate CLI_BOOKSHELF_DISPLAY_TYPE DelegateGetNormalBookShelfCreateLayout();

	public delegate CLI_BOOKSHELF_DISPLAY_TYPE DelegateGetSmartBookShelfCreateLayout();

	public delegate string DelegateGetThumbDirName();

	public delegate string DelegateGetThumbCachesDirName();

	public delegate string DelegateGetShelfNameTemplate();

	public delegate string DelegateGetBookShelfNameTemplate();

	public delegate string DelegateGetTemplateString();

	public delegate string DelegateGetDefaultBookShelfName();

	public delegate string DelegateGetDefaultBookShelfSyncId();

	public delegate string DelegateGetSmartShelfSectionNotRead();

	public delegate string DelegateGetSmartShelfSectionToday();

	public delegate string DelegateGetSmartShelfSectionWeek();

	public delegate string DelegateGetSmartShelfSectionMonth();

	public delegate string DelegateGetSmartShelfYearMonth();

	public delegate string DelegateGetSmartShelfSectionUnknown();

	public delegate string DelegateGetSmartShelfTitleNameAthor();

	/// <summary>
	/// Twenty-six title-index delegates, A through Z, each returning one string.
	/// </summary>
	public delegate string DelegateGetTitleIndexAlpA();

	public delegate string DelegateGetTitleIndexAlpB();

	public delegate string DelegateGetTitleIndexAlpC();

	public delegate string DelegateGetTitleIndexAlpD();

	public delegate string DelegateGetTitleIndexAlpE();

	public delegate string DelegateGetTitleIndexAlpF();

	public delegate string DelegateGetTitleIndexAlpG();

	public delegate string DelegateGetTitleIndexAlpH();

	public delegate string DelegateGetTitleIndexAlpI();

	public delegate string DelegateGetTitleIndexAlpJ();

	public delegate string DelegateGetTitleIndexAlpK();

	public delegate string DelegateGetTitleIndexAlpL();

	public delegate string DelegateGetTitleIndexAlpM();

	public delegate string DelegateGetTitleIndexAlpN();

	public delegate string DelegateGetTitleIndexAlpO();

	public delegate string DelegateGetTitleIndexAlpP();

	public delegate string DelegateGetTitleIndexAlpQ();

	public delegate string DelegateGetTitleIndexAlpR();

	public delegate string DelegateGetTitleIndexAlpS();

	public delegate string DelegateGetTitleIndexAlpT();

	public delegate string DelegateGetTitleIndexAlpU();

	public delegate string DelegateGetTitleIndexAlpV();

	public delegate string DelegateGetTitleIndexAlpW();

	public delegate string DelegateGetTitleIndexAlpX();

	public delegate string DelegateGetTitleIndexAlpY();

	public delegate string DelegateGetTitleIndexAlpZ();

	/// <summary>
	/// Ten kana index delegates follow, one for each row from A to Wa, and they also return
	/// strings.
	/// </summary>
	public delegate string DelegateGetTitleIndexKanaA();

	public delegate string DelegateGetTitleIndexKanaKa();

	public delegate string DelegateGetTitleIndexKanaSa();

	public delegate string DelegateGetTitleIndexKanaTa();

	public delegate string DelegateGetTitleIndexKanaNa();

	public delegate string DelegateGetTitleIndexKanaHa();

	public delegate string DelegateGetTitleIndexKanaMa();

	public delegate string DelegateGetTitleIndexKanaYa();

	public delegate string DelegateGetTitleIndexKanaRa();

	public delegate string DelegateGetTitleIndexKanaWa();

	public delegate string DelegateGetTitleIndexAthor();

	/// <summary>
	/// This returns an enum rather than a string, so the native side receives its underlying
	/// integer value.
	/// </summary>
	public delegate CLI_SYNC_DELETEFILE_PATTERN DelegateGetSyncDeleteFilePattern();

	public delegate string DelegateGetDeletePermitDir();

	public delegate string DelegateGetSmartShelfSectionAuthorUnknown();

	/// <summary>
	/// U1 makes the bool return a single byte, 1 for true and 0 for false. Without it, the
	/// marshaller would use the four-byte Win32 BOOL.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool DelegateGetIsUseGraffiti();

	public delegate string DelegateGetAnnotationDir();

	/// <summary>
	/// Uses the same one-byte bool marshalling as DelegateGetIsUseGraffiti.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool DelegateGetIsSyncSecret();
}
