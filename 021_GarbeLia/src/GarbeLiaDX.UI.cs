/*
 * Prepares the app side of a native bookshelf database engine and its network layer. Initialize
 * creates the database folder, picks and switches to a database file, fills the static delegate
 * slots on NativeInitializerWrapper with callbacks that return display strings, shelf-creation
 * defaults and sync settings, and then copies app settings into NetConfigWrapper.
 * InitializeFallback binds the same string callbacks, but its shelf defaults and preset smart
 * shelf list are fixed empty values, and it does not touch the database. Every database switch
 * goes through ChangeDatabase, which records the active path in AppInfo and seeds a missing file
 * by copying a packaged file. Per-user database files are named by a salted MD5 hex digest of the
 * user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
#region Info.GarbeLia.Database
using Info.GarbeLia.Database;
#endregion

/// <summary>
/// All members are static, so the only state held here is the cached view model field; the active
/// database path itself lives in AppInfo.
/// </summary>
public sealed class AppInitializer : AppInitializerBase
{
    #region Info.GarbeLia.Database
    /// <summary>
    /// Settings view model fetched once and reused by the six shelf-creation callbacks. While it is
    /// null, those callbacks return the _EMPTY defaults instead of calling TryGetDisplayInfo. Both
    /// callback setup methods fill it, and nothing in this class clears it.
    /// </summary>
    private static IBookShelfBackground __bindedInstance;
    #endregion
    /// <summary>
    /// EBOOKアプリが使用するコールバック等の初期化を行います
    /// </summary>
    public static void Initialize()
    {
        // Creates the folder first, so ChangeDatabase can copy a seed file into it;
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Path.GetDirectoryName(GarbeLia.AppInfo.DatabaseFilePath));
        // flgInitDB is false, so a reserved file name, if one is present, selects the database.
        // skipRegisterRepositories is false, so repositories are registered against whichever file
        // is chosen.
        LoadDatabase(false, false);

        // EBOOKアプリ用のコールバック等の初期化を行う
        Info.GarbeLia.Database.NativeInitializerWrapper.getPresetSmartBookShelf_LIST = GetPresetSmartBookShelf_LIST;

        // Shelf-creation callbacks are bound before the native Initialize call runs at the end of
        // InitializeNativeCallBack.
        InitializeCallerCallback();

        // Binds the string and settings callbacks, then calls the native Initialize as its last
        // step.
        InitializeNativeCallBack();

        // Network settings are copied after the native Initialize call, so anything that
        // Initialize does cannot depend on these values.
        InitializeNetworkConfig();
    }

    /// <summary>
    /// コールバック等を空の値で初期化します。
    /// </summary>
    public static void InitializeFallback()
    {
        // Unlike Initialize, nothing here creates the folder or loads a database. The preset list
        // callback returns a zero-length array rather than the real list.
        Info.GarbeLia.Database.NativeInitializerWrapper.getPresetSmartBookShelf_LIST = GetPresetSmartBookShelf_LIST_EMPTY;

        // Binds the constant default callbacks for every shelf type, though the view model is
        // still cached.
        InitializeCallerCallbackEmpty();

        // String callbacks are identical to the ones bound in the normal path; only the shelf
        // defaults and the preset list differ.
        InitializeNativeCallBack();

        InitializeNetworkConfig();
    }

    /// <summary>
    /// データベースの更新を行う
    /// </summary>
    public static bool UpdateDatabase()
    {
        // A fresh wrapper is created for each call; nothing is kept between updates.
        var dbUpdater = new DBUpdaterWrapper();
        // Passes the folder that holds the database files, not a single file, and returns the
        // updater's bool result unchanged.
        var ret = dbUpdater.DBUpdateAll(Path.GetDirectoryName(GarbeLia.AppInfo.DatabaseFilePath));

        return ret;
    }

    /// <summary>
    /// Database更新フラグを強制リセットする。
    /// </summary>
    public static bool ResetServerUpdateFlag()
    {
        var dbUpdater = new DBUpdaterWrapper();
        // Works on the same folder as UpdateDatabase and passes its result straight back.
        var ret = dbUpdater.resetServerupdateFlag(Path.GetDirectoryName(GarbeLia.AppInfo.DatabaseFilePath));

        return ret;
    }

    /// <summary>
    /// 各種コールバックを初期化します
    /// </summary>
    private static void InitializeCallerCallback()
    {
        // The view model is fetched only when the field is empty, so repeated initialization
        // reuses the first instance.
        if (__bindedInstance == null)
        {
            // 何度もインスタンスを作らないようにする
            __bindedInstance = GarbeLia.Two.ViewModel.ViewModelLocator.GetSettingsViewModel();
        }

        // Each shelf type (Default, Normal, Smart) gets a background and layout callback pair.
        // Each callback reads the pair from the cached view model through TryGetDisplayInfo.
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfCreateBackground = GetDefaultBookShelfCreateBackground;
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfCreateLayout = GetDefaultBookShelfCreateLayout;
        Info.GarbeLia.Database.NativeInitializerWrapper.getNormalBookShelfCreateBackground = GetNormalBookShelfCreateBackground;
        Info.GarbeLia.Database.NativeInitializerWrapper.getNormalBookShelfCreateLayout = GetNormalBookShelfCreateLayout;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartBookShelfCreateBackground = GetSmartBookShelfCreateBackground;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartBookShelfCreateLayout = GetSmartBookShelfCreateLayout;
    }
    /// <summary>
    /// 各種コールバックを初期化します
    /// </summary>
    private static void InitializeCallerCallbackEmpty()
    {
        // The view model is cached here too, so a later call to InitializeCallerCallback finds it
        // already set.
        if (__bindedInstance == null)
        {
            // 何度もインスタンスを作らないようにする
            __bindedInstance = GarbeLia.Two.ViewModel.ViewModelLocator.GetSettingsViewModel();
        }

        // All three shelf types share the same two methods, so every shelf is created with a new
        // empty background and the E_SHELF layout.
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfCreateBackground = GetDefaultBookShelfCreateBackground_EMPTY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfCreateLayout = GetDefaultBookShelfCreateLayout_EMPTY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getNormalBookShelfCreateBackground = GetDefaultBookShelfCreateBackground_EMPTY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getNormalBookShelfCreateLayout = GetDefaultBookShelfCreateLayout_EMPTY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartBookShelfCreateBackground = GetDefaultBookShelfCreateBackground_EMPTY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartBookShelfCreateLayout = GetDefaultBookShelfCreateLayout_EMPTY;
    }

    /// <summary>
    /// エンジンが使用する文字列等のコールバックを初期化します
    /// </summary>
    private static void InitializeNativeCallBack()
    {
        // Each slot gets a method that builds its value on each call, mostly from StringTable by
        // numeric id, so the engine reads the table's current text rather than a copy taken here.
        Info.GarbeLia.Database.NativeInitializerWrapper.getShelfNameTemplate = GetShelfNameTemplate;
        Info.GarbeLia.Database.NativeInitializerWrapper.getBookShelfNameTemplate = GetBookShelfNameTemplate;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTemplateString = GetTemplateString;
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfName = GetDefaultBookShelfName;
        Info.GarbeLia.Database.NativeInitializerWrapper.getDefaultBookShelfSyncId = GetDefaultBookShelfSyncId;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionNotRead = GetSmartShelfSectionNotRead;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionToday = GetSmartShelfSectionToday;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionWeek = GetSmartShelfSectionWeek;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionMonth = GetSmartShelfSectionMonth;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfYearMonth = GetSmartShelfYearMonth;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionUnknown = GetSmartShelfSectionUnknown;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfTitleNameAthor = GetSmartShelfTitleNameAuthor;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpA = GetTitleIndexAlpA;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpB = GetTitleIndexAlpB;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpC = GetTitleIndexAlpC;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpD = GetTitleIndexAlpD;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpE = GetTitleIndexAlpE;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpF = GetTitleIndexAlpF;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpG = GetTitleIndexAlpG;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpH = GetTitleIndexAlpH;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpI = GetTitleIndexAlpI;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpJ = GetTitleIndexAlpJ;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpK = GetTitleIndexAlpK;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpL = GetTitleIndexAlpL;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpM = GetTitleIndexAlpM;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpN = GetTitleIndexAlpN;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpO = GetTitleIndexAlpO;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpP = GetTitleIndexAlpP;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpQ = GetTitleIndexAlpQ;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpR = GetTitleIndexAlpR;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpS = GetTitleIndexAlpS;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpT = GetTitleIndexAlpT;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpU = GetTitleIndexAlpU;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpV = GetTitleIndexAlpV;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpW = GetTitleIndexAlpW;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpX = GetTitleIndexAlpX;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpY = GetTitleIndexAlpY;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAlpZ = GetTitleIndexAlpZ;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaA = GetTitleIndexKanaA;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaKa = GetTitleIndexKanaKa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaSa = GetTitleIndexKanaSa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaTa = GetTitleIndexKanaTa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaNa = GetTitleIndexKanaNa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaHa = GetTitleIndexKanaHa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaMa = GetTitleIndexKanaMa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaYa = GetTitleIndexKanaYa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaRa = GetTitleIndexKanaRa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexKanaWa = GetTitleIndexKanaWa;
        Info.GarbeLia.Database.NativeInitializerWrapper.getTitleIndexAthor = GetTitleIndexAuthor;
        // Sync delete behaviour is derived from two AppInfo flags; see GetSyncDeleteFilePattern
        // for the precedence between them.
        Info.GarbeLia.Database.NativeInitializerWrapper.getSyncDeleteFilePattern = GetSyncDeleteFilePattern;
        // This callback returns null on every call.
        Info.GarbeLia.Database.NativeInitializerWrapper.getdeletePermitDir = GetDeletePermitDir;
        Info.GarbeLia.Database.NativeInitializerWrapper.getSmartShelfSectionAuthorUnknown = GetSmartShelfSectionAuthorUnknown;
        Info.GarbeLia.Database.NativeInitializerWrapper.getIsUseGraffiti = GetIsUseGraffiti;
        // The annotation directory callback and NetConfigWrapper.freehandDirPath both come from
        // GetFreehandDirPath, so the two stay the same path.
        Info.GarbeLia.Database.NativeInitializerWrapper.getAnnotationDir = GetFreehandDirPath;
        Info.GarbeLia.Database.NativeInitializerWrapper.getIsSyncSecret = GetIsSyncSecret;
        // Runs after every slot in this method and the preceding setup is assigned.
        Info.GarbeLia.Database.NativeInitializerWrapper.Initialize();
    }

    /// <summary>
    /// ネットワークに影響のある各種設定情報を初期化します
    /// </summary>
    private static void InitializeNetworkConfig()
    {
        // Copies values into static properties once; later changes in AppInfo do not reach
        // NetConfigWrapper unless this method runs again.
        Info.GarbeLia.Service.NetConfigWrapper.AppName = GarbeLia.AppInfo.AppName;
        Info.GarbeLia.Service.NetConfigWrapper.AppVerison = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        // Both OS values come from helpers that return an empty string when the information cannot
        // be read.
        Info.GarbeLia.Service.NetConfigWrapper.OsName = GetOsName();
        Info.GarbeLia.Service.NetConfigWrapper.OsVersion = GetOsVersion();

        Info.GarbeLia.Service.NetConfigWrapper.DeviceType = GarbeLia.AppInfo.DeviceType;
        Info.GarbeLia.Service.NetConfigWrapper.Host = GarbeLia.AppInfo.Host;
        Info.GarbeLia.Service.NetConfigWrapper.DownloadHost = GarbeLia.AppInfo.DownloadHost;
        Info.GarbeLia.Service.NetConfigWrapper.Scheme = GarbeLia.AppInfo.Scheme;
        Info.GarbeLia.Service.NetConfigWrapper.StoreCommonPath = GarbeLia.AppInfo.StoreCommonPath;
        Info.GarbeLia.Service.NetConfigWrapper.LibraryCommonPath = GarbeLia.AppInfo.LibraryCommonPath;
        Info.GarbeLia.Service.NetConfigWrapper.LibraryBackgroundPath = GarbeLia.AppInfo.LibraryBackgroundPath;

        Info.GarbeLia.Service.NetConfigWrapper.DeviceHeaderName = GarbeLia.AppInfo.DeviceHeaderName;
        Info.GarbeLia.Service.NetConfigWrapper.ExtHeaderName = GarbeLia.AppInfo.ExtHeaderName;
        Info.GarbeLia.Service.NetConfigWrapper.ExtHeaderValue = GarbeLia.AppInfo.ExtHeaderValue;

        Info.GarbeLia.Service.NetConfigWrapper.UserAgent = GarbeLia.AppInfo.UserAgent;

        Info.GarbeLia.Service.NetConfigWrapper.AppControlPath = GarbeLia.AppInfo.AppControlPath;

        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionLogin = GarbeLia.AppInfo.ApiVersionLogin;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionLogout = GarbeLia.AppInfo.ApiVersionLogout;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionLoginCheck = GarbeLia.AppInfo.ApiVersionLoginCheck;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetMachines = GarbeLia.AppInfo.ApiVersionGetMachines;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetRegisteredMachines = GarbeLia.AppInfo.ApiVersionGetRegisteredMachines;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDRMServerURL = GarbeLia.AppInfo.ApiVersionGetDRMServerURL;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDevice = GarbeLia.AppInfo.ApiVersionGetDevice;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionRegisterDevice = GarbeLia.AppInfo.ApiVersionRegisterDevice;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetSequelPublished = GarbeLia.AppInfo.ApiVersionGetSequelPublished;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateSequelPublished = GarbeLia.AppInfo.ApiVersionUpdateSequelPublished;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateDigitalized = GarbeLia.AppInfo.ApiVersionUpdateDigitalized;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetNotificationBookList = GarbeLia.AppInfo.ApiVersionGetNotificationBookList;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionSearchBooks = GarbeLia.AppInfo.ApiVersionSearchBooks;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionSampleFile = GarbeLia.AppInfo.ApiVersionSampleFile;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionRegisterRequest = GarbeLia.AppInfo.ApiVersionRegisterRequest;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetMenuList = GarbeLia.AppInfo.ApiVersionGetMenuList;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersiongetListConditions = GarbeLia.AppInfo.ApiVersiongetListConditions;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetRanking = GarbeLia.AppInfo.ApiVersionGetRanking;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetWishList = GarbeLia.AppInfo.ApiVersionGetWishList;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetRecommendBooks = GarbeLia.AppInfo.ApiVersionGetRecommendBooks;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetFeaturedBooks = GarbeLia.AppInfo.ApiVersionGetFeaturedBooks;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionRegisterBookRating = GarbeLia.AppInfo.ApiVersionRegisterBookRating;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBookRating = GarbeLia.AppInfo.ApiVersionGetBookRating;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionAuthStore = GarbeLia.AppInfo.ApiVersionAuthStore;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionAuthAssertion = GarbeLia.AppInfo.ApiVersionAuthAssertion;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionCheckContentDownloadable = GarbeLia.AppInfo.ApiVersionCheckContentDownloadable;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetStoreItemDetailUrl = GarbeLia.AppInfo.ApiVersionGetStoreItemDetailUrl;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionRegisterDummyMember = GarbeLia.AppInfo.ApiVersionRegisterDummyMember;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetShelf = GarbeLia.AppInfo.ApiVersionGetShelf;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateShelf = GarbeLia.AppInfo.ApiVersionUpdateShelf;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionDeleteShelf = GarbeLia.AppInfo.ApiVersionDeleteShelf;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDeletedShelf = GarbeLia.AppInfo.ApiVersionGetDeletedShelf;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBook = GarbeLia.AppInfo.ApiVersionGetBook;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateBook = GarbeLia.AppInfo.ApiVersionUpdateBook;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionDeleteBook = GarbeLia.AppInfo.ApiVersionDeleteBook;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDeletedBook = GarbeLia.AppInfo.ApiVersionGetDeletedBook;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBookmark = GarbeLia.AppInfo.ApiVersionGetBookmark;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateBookmark = GarbeLia.AppInfo.ApiVersionUpdateBookmark;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionDeleteBookmark = GarbeLia.AppInfo.ApiVersionDeleteBookmark;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDeletedBookmark = GarbeLia.AppInfo.ApiVersionGetDeletedBookmark;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetAnnotation = GarbeLia.AppInfo.ApiVersionGetAnnotation;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUpdateAnnotation = GarbeLia.AppInfo.ApiVersionUpdateAnnotation;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionDeleteAnnotation = GarbeLia.AppInfo.ApiVersionDeleteAnnotation;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetDeletedAnnotation = GarbeLia.AppInfo.ApiVersionGetDeletedAnnotation;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetSyncRevision = GarbeLia.AppInfo.ApiVersionGetSyncRevision;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionUploadThumbnail = GarbeLia.AppInfo.ApiVersionUploadThumbnail;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionCheckThumbnailUpload = GarbeLia.AppInfo.ApiVersionCheckThumbnailUpload;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBookList = GarbeLia.AppInfo.ApiVersionGetBookList;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBibliography = GarbeLia.AppInfo.ApiVersionGetBibliography;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetAnnotationDeleted = GarbeLia.AppInfo.ApiVersionGetAnnotationDeleted;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetAuthToken = GarbeLia.AppInfo.ApiVersionGetAuthToken;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionReservePurchaseInBulk = GarbeLia.AppInfo.ApiVersionReservePurchaseInBulk;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionRegisterPurchaseHistoryIAPInBulk = GarbeLia.AppInfo.ApiVersionRegisterPurchaseHistoryIAPInBulk;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetSyncThumbnailUrl = GarbeLia.AppInfo.ApiVersionGetSyncThumbnailUrl;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetStoreThumbnailUrl = GarbeLia.AppInfo.ApiVersionGetStoreThumbnailUrl;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionSendSecretBookshelfResetMail = GarbeLia.AppInfo.ApiVersionSendSecretBookshelfResetMail;

        // GetDeviceInfo is called separately for the id and the name.
        Info.GarbeLia.Service.NetConfigWrapper.MachineId = DeviceInfoProvider.GetDeviceInfo().Id;
        Info.GarbeLia.Service.NetConfigWrapper.MachineName = DeviceInfoProvider.GetDeviceInfo().Name;

        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionGetBookWebCartUrl = GarbeLia.AppInfo.ApiVersionGetBookWebCartUrl;
        Info.GarbeLia.Service.NetConfigWrapper.ApiVersionCancelPreorder = GarbeLia.AppInfo.ApiVersionCancelPreorder;

        // These three filters are fixed to false here rather than read from AppInfo.
        Info.GarbeLia.Service.NetConfigWrapper.SafeSearch = false;
        Info.GarbeLia.Service.NetConfigWrapper.IapFilter = false;
        Info.GarbeLia.Service.NetConfigWrapper.ReaderFilter = false;

        Info.GarbeLia.Service.NetConfigWrapper.PreorderFlag = GarbeLia.AppInfo.PreorderFlag;

        // The device code sent to the network layer is AppInfo.DeviceCode2.
        Info.GarbeLia.Service.NetConfigWrapper.DeviceCode = GarbeLia.AppInfo.DeviceCode2;
        Info.GarbeLia.Service.NetConfigWrapper.StoreId = GarbeLia.AppInfo.StoreId;

        Info.GarbeLia.Service.NetConfigWrapper.Locale = GarbeLia.AppInfo.Locale;

        Info.GarbeLia.Service.NetConfigWrapper.LoginUrl = GarbeLia.AppInfo.LoginUrl;
        Info.GarbeLia.Service.NetConfigWrapper.SyncType = GarbeLia.AppInfo.SyncType;

        // The CA bundle path is resolved next to the running assembly file; see GetCurlCainfoPath.
        Info.GarbeLia.Service.NetConfigWrapper.curlCainfoPath = GetCurlCainfoPath();

        // Same folder that the engine receives through the getAnnotationDir callback.
        Info.GarbeLia.Service.NetConfigWrapper.freehandDirPath = GetFreehandDirPath();
    }

    #region OS情報取得
    /// <summary>
    /// OSバージョン文字列を取得する関数
    /// </summary>
    /// <returns>OSバージョン文字列</returns>
    /// 
    public static string GetOsVersion() { try
        {
            // Joins the Environment version with the service pack value. For example, version
            // 6.1.7601.65536 and service pack 1 give "6.1.7601.65536(SP1)".
            return Environment.OSVersion.Version.ToString() + "(SP" + GarbeLia.AppInfo.GetOSServicePackVersion() + ")";
        }
        catch (InvalidOperationException)
        {
        }

        // Reached only after an InvalidOperationException; any other exception type leaves the
        // method uncaught.
        return "";
    }

    /// <summary>
    /// OS製品名文字列を取得する
    /// </summary>
    /// <returns>OS製品名文字列</returns>
    /// 
    public static string GetOsName() { 
        // Both values are read from the same HKLM key; ReadRegistryValue returns an empty string
        // when the key is missing or the read throws.
        string strProductName = ReadRegistryValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\", "ProductName");
        string strCurrentBuildNumber = ReadRegistryValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\", "CurrentBuildNumber");

        // An empty product name means no usable OS name, and the build number alone is not
        // returned.
        if (strProductName != String.Empty)
        {
            // Adds "Microsoft " only if the product name lacks it, and adds a build suffix only if
            // one was read. For example, "Windows 10 Pro" with build "19045" gives "Microsoft
            // Windows 10 Pro build 19045".
            return (strProductName.StartsWith("Microsoft") ? String.Empty : "Microsoft ")
            + strProductName
            + ((strCurrentBuildNumber != String.Empty)
            ? " build " + strCurrentBuildNumber
            : String.Empty);
        }

        // Empty when the product name could not be read.
        return String.Empty;
    }

    /// <summary>
    /// レジストリのサブキーから指定した名前の値を取得する
    /// </summary>
    /// <param name="keyName">レジストリサブキーのパス</param>
    /// <param name="valueName">値の名前</param>
    /// <returns>レジストリから取得した文字列</returns>
    /// 
    public static string ReadRegistryValue(string keyName, string valueName) { try
        {
            // OpenSubKey with a single argument opens the key read-only and returns null when the
            // key does not exist.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);

            // A missing key is reported as an empty string, the same as a failed read.
            if (rk == null)
            {
                return String.Empty;
            }

            // GetValue returns null for an absent value, and the cast keeps that null. A
            // non-string value such as a DWORD makes the cast throw, and the catch below turns
            // that into an empty string.
            return (string)rk.GetValue(valueName);
        }
        catch
        {
            // Any exception, including access errors, yields an empty string.
            return String.Empty;
        }
    }
    #endregion

    #region 多重起動不可能化予約ファイル制御
    /// <summary>
    /// ビューワ初期化処理
    /// </summary>
    /// <param name="flgInitDB">DB初期化フラグ</param>
    /// <param name="skipRegisterRepositories">リポジトリ登録を行わない場合True</param>
    public static void LoadDatabase(bool flgInitDB, bool skipRegisterRepositories)
    {
        // The reserved file holds the stem of the database file name to open.
        string strReservedFileName = GetReservedFileName();

        Dalneto.Utils.Diagnostics.Trace.Info(0, "GetReservedFileName:" + strReservedFileName);

        // A reserved name selects the database unless flgInitDB forces the default. For example, a
        // stem "abc" gives the database folder plus "abc" + DatabasePathMidFile.
        if (!String.IsNullOrEmpty(strReservedFileName) && !flgInitDB)
        {
            ChangeDatabase(Path.Combine(Path.GetDirectoryName(GarbeLia.AppInfo.DatabaseFilePath), strReservedFileName + GarbeLia.AppInfo.DatabasePathMidFile));
        }
        else
        {
            ChangeDatabase(GarbeLia.AppInfo.DefaultDatabaseFilePath);
        }

        if (!skipRegisterRepositories)
        {
            // Repositories are registered even when ChangeDatabase found the path already active,
            // unlike ApplyDatabaseFile.
            GarbeLia.Two.ViewModel.ViewModelLocator.RegisterRepositories();
        }
    }

    private static string GetReservedFileName()
    {
        // With no reserved file, the empty result makes LoadDatabase fall back to the default
        // database path.
        if (File.Exists(GarbeLia.AppInfo.ReservedFilePath))
        {
            return File.ReadAllText(GarbeLia.AppInfo.ReservedFilePath);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 指定されたユーザのDBファイルパスを取得する
    /// </summary>
    /// <param name="username">ユーザ</param>
    /// <returns>DBファイルパス</returns>
    private static string GetUserDBFilePath(string username)
    {
        // The file name is the salted digest of the user name plus DatabasePathMidFile, so the
        // name itself never appears on disk. The digest part is 47 characters: 16 bytes as 32 hex
        // digits joined by 15 hyphens.
        string fileName = MakeHashString(username, GarbeLia.AppInfo.DatabaseHashStringSalt) + GarbeLia.AppInfo.DatabasePathMidFile;

        // Placed in the folder of AppInfo.DatabaseFilePath, alongside the other database files.
        return Path.Combine(Path.GetDirectoryName(GarbeLia.AppInfo.DatabaseFilePath), fileName);
    }

    /// <summary>
    /// 指定されたユーザのDBファイルが存在しないかを判定する
    /// </summary>
    /// <param name="username">ユーザ</param>
    /// <returns>DBファイルが存在しなければTrue</returns>
    public static bool IsDatabaseMissing(string username)
    {
        // Only the existence of the file is checked; its contents are not.
        if (!File.Exists(GetUserDBFilePath(username)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 指定されたユーザのDBファイルに切り替えを行う。
    /// </summary>
    /// <param name="userName">切り替え先のユーザ</param>
    public static void ApplyDatabaseFile(string userName)
    {
        // ChangeDatabase returns true only when the path differs from the current one, so
        // reapplying the same user skips repository registration.
        if (ChangeDatabase(GetUserDBFilePath(userName)))
        {
            GarbeLia.Two.ViewModel.ViewModelLocator.RegisterRepositories();
        }
    }

    /// <summary>
    /// DBファイル切り替えを行う
    /// </summary>
    /// <param name="fileName">DB切り替え用ファイル名</param>
    /// <param name="bDB_Init">既定のDBに戻す場合True</param>
    public static void SelectDatabaseFile(string fileName, bool bDB_Init)
    {
        // True resets to the default database; otherwise fileName is treated as a user name and
        // hashed into a path.
        if (bDB_Init)
        {
            ChangeDatabase(GarbeLia.AppInfo.DefaultDatabaseFilePath);
        }
        else
        {
            // The bool from ChangeDatabase is ignored, and unlike ApplyDatabaseFile no repository
            // registration follows.
            ChangeDatabase(GetUserDBFilePath(fileName));
        }

        return;
    }

    /// <summary>
    /// DBファイル切り替えを行う
    /// </summary>
    /// <param name="filePath">DB切り替え用ファイルパス</param>
    private static bool ChangeDatabase(string filePath)
    {
        // Traced both before and after the switch, so the log shows each requested path even when
        // nothing changes.
        Dalneto.Utils.Diagnostics.Trace.Info(0, "ChangeDatabase: " + filePath);

        var isProduct = false;
        // Comparison ignores case, so a path differing from the current one only in letter case
        // counts as already active and nothing happens.
        if (String.Compare(filePath, GarbeLia.AppInfo.CurrentDatabaseFilePath, true) != 0)
        {
            // A missing target is created by copying the packaged file. The overwrite flag only
            // matters if the file appears between this check and the copy.
            if (!File.Exists(filePath))
            {
                File.Copy(GarbeLia.AppInfo.PackageProductIniFilePath, filePath, true);
            }

            // Recording the new path makes later calls compare against it, so a repeated request
            // for the same file returns false.
            GarbeLia.AppInfo.SetDatabaseFilePath(filePath);

            // True means the active path actually changed; callers use this to decide whether to
            // re-register repositories.
            isProduct = true;
        }

        Dalneto.Utils.Diagnostics.Trace.Info(0, "changed: " + filePath);

        return isProduct;
    }

    /// <summary>
    /// 文字列をハッシュ化する
    /// </summary>
    /// <param name="data">入力文字列</param>
    /// <param name="salt">ハッシュ化のための塩</param>
    /// <returns>ハッシュ文字列</returns>
    private static string MakeHashString(string data, string salt)
    {
        // The salt is prepended. For example, salt "s" and data "u" hash the UTF-8 bytes of "su",
        // so the same user name always maps to the same file.
        var strData = Encoding.UTF8.GetBytes(salt + data);
        var md5 = System.Security.Cryptography.MD5.Create();
        var hash = md5.ComputeHash(strData);

        // Releases the hash object's resources; the computed bytes are already held in hash.
        md5.Clear();

        // BitConverter gives uppercase hex pairs joined by hyphens, such as "0A-1B-…". ToLower
        // makes the file name lowercase, so it matches regardless of case handling.
        var hashString = BitConverter.ToString(hash);

        return hashString.ToLower();
    }
    #endregion

    #region 初期化で使うエンジン側のコールバックメソッド
    /// <summary>
    /// Engine string callbacks: each returns the StringTable entry for a fixed numeric id, so
    /// changing an id changes only the text that the engine receives.
    /// </summary>
    private static string GetBookShelfNameTemplate()
    {
        return StringTable.GetString(1605477754);
    }

    private static string GetShelfNameTemplate()
    {
        // Resource text followed by the same StringTable entry that GetTemplateString returns.
        return GarbeLia.Properties.Resources.NameOfDefaultshelf + StringTable.GetString(1605477739);
    }

    /// <summary>
    /// Same id as the suffix in GetShelfNameTemplate, so the two stay consistent.
    /// </summary>
    private static string GetTemplateString()
    {
        return StringTable.GetString(1605477739);
    }

    private static string GetDefaultBookShelfName()
    {
        // Comes from the resource file rather than StringTable, unlike most callbacks here.
        return GarbeLia.Properties.Resources.NameOfDefaultBookshelf;
    }

    private static string GetDefaultBookShelfSyncId()
    {
        // The sync id of the default bookshelf is also read from StringTable on each call.
        return StringTable.GetString(1605477650);
    }

    /// <summary>
    /// Section label callbacks for smart shelves follow; each is a plain StringTable lookup.
    /// </summary>
    private static string GetSmartShelfSectionUnknown()
    {
        return StringTable.GetString(1605477658);
    }

    private static string GetSmartShelfSectionNotRead()
    {
        return StringTable.GetString(1605477647);
    }

    private static string GetSmartShelfSectionToday()
    {
        return StringTable.GetString(1605477680);
    }

    private static string GetSmartShelfSectionWeek()
    {
        return StringTable.GetString(1605477669);
    }

    private static string GetSmartShelfSectionMonth()
    {
        return StringTable.GetString(1605477674);
    }

    private static string GetSmartShelfTitleNameAuthor()
    {
        return StringTable.GetString(1605477851);
    }

    private static string GetSmartShelfYearMonth()
    {
        return StringTable.GetString(1605477838);
    }

    /// <summary>
    /// Latin title index entries: one callback and one id per letter, bound to the matching slot in
    /// InitializeNativeCallBack.
    /// </summary>
    private static string GetTitleIndexAlpA()
    {
        return StringTable.GetString(1605477883);
    }

    private static string GetTitleIndexAlpB()
    {
        return StringTable.GetString(1605477859);
    }

    private static string GetTitleIndexAlpC()
    {
        return StringTable.GetString(1605477867);
    }

    private static string GetTitleIndexAlpD()
    {
        return StringTable.GetString(1605477779);
    }

    private static string GetTitleIndexAlpE()
    {
        return StringTable.GetString(1605477787);
    }

    private static string GetTitleIndexAlpF()
    {
        return StringTable.GetString(1605477763);
    }

    private static string GetTitleIndexAlpG()
    {
        return StringTable.GetString(1605477771);
    }

    private static string GetTitleIndexAlpH()
    {
        return StringTable.GetString(1605477811);
    }

    private static string GetTitleIndexAlpI()
    {
        return StringTable.GetString(1605477819);
    }

    private static string GetTitleIndexAlpJ()
    {
        return StringTable.GetString(1605477795);
    }

    private static string GetTitleIndexAlpK()
    {
        return StringTable.GetString(1605477803);
    }

    private static string GetTitleIndexAlpL()
    {
        return StringTable.GetString(1605477459);
    }

    private static string GetTitleIndexAlpM()
    {
        return StringTable.GetString(1605477467);
    }

    private static string GetTitleIndexAlpN()
    {
        return StringTable.GetString(1605477443);
    }

    private static string GetTitleIndexAlpO()
    {
        return StringTable.GetString(1605477451);
    }

    private static string GetTitleIndexAlpP()
    {
        return StringTable.GetString(1605477491);
    }

    private static string GetTitleIndexAlpQ()
    {
        return StringTable.GetString(1605477499);
    }

    private static string GetTitleIndexAlpR()
    {
        return StringTable.GetString(1605477475);
    }

    private static string GetTitleIndexAlpS()
    {
        return StringTable.GetString(1605477483);
    }

    private static string GetTitleIndexAlpT()
    {
        return StringTable.GetString(1605477395);
    }

    private static string GetTitleIndexAlpU()
    {
        return StringTable.GetString(1605477403);
    }

    private static string GetTitleIndexAlpV()
    {
        return StringTable.GetString(1605477379);
    }

    private static string GetTitleIndexAlpW()
    {
        return StringTable.GetString(1605477387);
    }

    private static string GetTitleIndexAlpX()
    {
        return StringTable.GetString(1605477427);
    }

    private static string GetTitleIndexAlpY()
    {
        return StringTable.GetString(1605477435);
    }

    private static string GetTitleIndexAlpZ()
    {
        return StringTable.GetString(1605477411);
    }

    /// <summary>
    /// Kana title index entries, one per row, bound in the same way as the Latin letters.
    /// </summary>
    private static string GetTitleIndexKanaA()
    {
        return StringTable.GetString(1605477419);
    }

    private static string GetTitleIndexKanaKa()
    {
        return StringTable.GetString(1605477586);
    }

    private static string GetTitleIndexKanaSa()
    {
        return StringTable.GetString(1605477573);
    }

    private static string GetTitleIndexKanaTa()
    {
        return StringTable.GetString(1605477580);
    }

    private static string GetTitleIndexKanaNa()
    {
        return StringTable.GetString(1605477623);
    }

    private static string GetTitleIndexKanaHa()
    {
        return StringTable.GetString(1605477630);
    }

    private static string GetTitleIndexKanaMa()
    {
        return StringTable.GetString(1605477601);
    }

    private static string GetTitleIndexKanaYa()
    {
        return StringTable.GetString(1605477608);
    }

    private static string GetTitleIndexKanaRa()
    {
        return StringTable.GetString(1605477523);
    }

    private static string GetTitleIndexKanaWa()
    {
        return StringTable.GetString(1605477530);
    }

    /// <summary>
    /// Index label used for author ordering, bound to the getTitleIndexAthor slot.
    /// </summary>
    private static string GetTitleIndexAuthor()
    {
        return StringTable.GetString(1605477517);
    }

    /// <summary>
    /// DeleteAll takes precedence over Partial. With both flags set the result is
    /// E_SYNC_DELETE_ALL, and with neither set it is E_SYNC_DELETE_NONE.
    /// </summary>
    private static CLI_SYNC_DELETEFILE_PATTERN GetSyncDeleteFilePattern()
    {
        if (GarbeLia.AppInfo.IsSyncDeleteAll)
        {
            return CLI_SYNC_DELETEFILE_PATTERN.E_SYNC_DELETE_ALL;
        }
        if (GarbeLia.AppInfo.IsSyncDeletePartial)
        {
            return CLI_SYNC_DELETEFILE_PATTERN.E_SYNC_DELETE_PARTIAL;
        }
        return CLI_SYNC_DELETEFILE_PATTERN.E_SYNC_DELETE_NONE;
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    private static string GetDeletePermitDir()
    {
        return null;
    }

    /// <summary>
    /// Author-unknown section label for smart shelves, a plain StringTable lookup.
    /// </summary>
    private static string GetSmartShelfSectionAuthorUnknown()
    {
        return StringTable.GetString(1605477557);
    }

    private static PresetSmartBookShelfWrapper[] GetPresetSmartBookShelf_LIST()
    {
        // A null list is handed to the engine as null rather than as an empty array, unlike the
        // _EMPTY variant.
        var presetSmartBookShelfWrapperListWrapper = EmptyMarker.GetPresetSmartBookShelfList();
        if(presetSmartBookShelfWrapperListWrapper == null)
        {
            //変更しない
            return null;
        }

        // Converts the list into the array form the engine slot expects.
        var ret = presetSmartBookShelfWrapperListWrapper.ToArray();

        return ret;
    }
    /// <summary>
    /// Fallback preset list: always a new zero-length array.
    /// </summary>
    private static PresetSmartBookShelfWrapper[] GetPresetSmartBookShelf_LIST_EMPTY()
    {
        var ret = new List<PresetSmartBookShelfWrapper>(0).ToArray();

        return ret;
    }

    /// <summary>
    /// Shelf-creation callbacks: each falls back to the constant defaults when no view model is
    /// cached; otherwise it asks the view model for its shelf type and keeps one of the two out
    /// values.
    /// </summary>
    private static BookShelfBackgroundDataWrapper GetDefaultBookShelfCreateBackground()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateBackground_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper data;
        CLI_BOOKSHELF_DISPLAY_TYPE _1;

        // The bool from TryGetDisplayInfo is ignored, so data is returned as whatever the call
        // left in it.
        __bindedInstance.TryGetDisplayInfo(BookShelfType.Default, out data, out _1);

        return data;
    }
    /// <summary>
    /// Same query as the background callback, but only the layout out value is kept.
    /// </summary>
    private static CLI_BOOKSHELF_DISPLAY_TYPE GetDefaultBookShelfCreateLayout()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateLayout_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper _1;
        CLI_BOOKSHELF_DISPLAY_TYPE _2;

        __bindedInstance.TryGetDisplayInfo(BookShelfType.Default, out _1, out _2);

        return _2;
    }

    /// <summary>
    /// Same pattern for normal shelves, keeping the background.
    /// </summary>
    private static BookShelfBackgroundDataWrapper GetNormalBookShelfCreateBackground()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateBackground_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper data;
        CLI_BOOKSHELF_DISPLAY_TYPE _1;

        // 本棚作成時の通常本棚デフォルト背景を取得
        __bindedInstance.TryGetDisplayInfo(BookShelfType.Normal, out data, out _1);

        return data;
    }
    /// <summary>
    /// Normal shelf layout, taken from the second out value.
    /// </summary>
    private static CLI_BOOKSHELF_DISPLAY_TYPE GetNormalBookShelfCreateLayout()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateLayout_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper _1;
        CLI_BOOKSHELF_DISPLAY_TYPE _2;

        // 本棚作成時の通常本棚デフォルトレイアウトを取得
        __bindedInstance.TryGetDisplayInfo(BookShelfType.Normal, out _1, out _2);

        return _2;
    }

    /// <summary>
    /// Smart shelf background, same pattern with BookShelfType.Smart.
    /// </summary>
    private static BookShelfBackgroundDataWrapper GetSmartBookShelfCreateBackground()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateBackground_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper data;
        CLI_BOOKSHELF_DISPLAY_TYPE _1;

        // 本棚作成時のスマート本棚デフォルト背景を取得
        __bindedInstance.TryGetDisplayInfo(BookShelfType.Smart, out data, out _1);

        return data;
    }
    /// <summary>
    /// Smart shelf layout from the same query.
    /// </summary>
    private static CLI_BOOKSHELF_DISPLAY_TYPE GetSmartBookShelfCreateLayout()
    {
        if (__bindedInstance == null)
        {
            var ret = GetDefaultBookShelfCreateLayout_EMPTY();

            return ret;
        }

        BookShelfBackgroundDataWrapper _1;
        CLI_BOOKSHELF_DISPLAY_TYPE _2;

        // 本棚作成時のスマート本棚デフォルトレイアウトを取得
        __bindedInstance.TryGetDisplayInfo(BookShelfType.Smart, out _1, out _2);

        return _2;
    }

    /// <summary>
    /// Returns a new default-constructed wrapper on each call, so callers never share one instance.
    /// </summary>
    private static BookShelfBackgroundDataWrapper GetDefaultBookShelfCreateBackground_EMPTY()
    {
        return new BookShelfBackgroundDataWrapper();
    }

    /// <summary>
    /// Default layout used whenever no view model is available, and by every slot in the fallback
    /// setup.
    /// </summary>
    private static CLI_BOOKSHELF_DISPLAY_TYPE GetDefaultBookShelfCreateLayout_EMPTY()
    {
        return CLI_BOOKSHELF_DISPLAY_TYPE.E_SHELF;
    }

    //curlCainfoPathを取得する
    private static string GetCurlCainfoPath()
    {
        // The file name comes from AppInfo.CAINFO_FILE_NAME and is resolved against the folder of
        // the executing assembly, not the working directory.
        return (System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
            GarbeLia.AppInfo.CAINFO_FILE_NAME));
    }

    /// <summary>
    /// Reads AppInfo at each call, so the engine sees the current flag value.
    /// </summary>
    private static bool GetIsUseGraffiti()
    {
        return GarbeLia.AppInfo.IsUseGraffiti;
    }

    /// <summary>
    /// 手書き情報保存先を取得する
    /// </summary>
    /// <returns>手書き情報保存先</returns>
    private static string GetFreehandDirPath()
    {
        // Also passed to NetConfigWrapper during network setup, so both layers use one folder.
        return GarbeLia.AppInfo.FreeHandDir;
    }

    /// <summary>
    /// Read from AppInfo on each call, like the other flag callbacks.
    /// </summary>
    private static bool GetIsSyncSecret()
    {
        return GarbeLia.AppInfo.IsSyncSecret;
    }
    #endregion
}
