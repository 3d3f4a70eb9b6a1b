/*
 * Chooses and activates the local database file and fills the settings that the native and network
 * layers read. It does this by assigning callbacks and values to static members of
 * NativeInitializerWrapper and NetConfigWrapper. InitializeApplication runs the full sequence:
 * create the database folder, pick the database, register the preset, background and layout
 * callbacks, register the naming and sync callbacks, then copy the service settings.
 * ReinitializeWithEmptyPresets repeats only the callback and service steps, this time with an
 * empty preset list and default backgrounds. Database switches all go through
 * CheckAndReplaceCurrentDb, which copies a template file when the target is missing. Per-account
 * files are named by an MD5 hash of a prefix and the account string.
 */
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Dalneto.Utils.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

/// <summary>
/// Every member is static, and the empty instance constructor adds no state. Each call works on the
/// static _bsVM field and on the static members of the wrapper and settings classes.
/// </summary>
public sealed class ShelfInitializer : BusyScope
{
    /// <summary>
    /// Background service fetched once from ViewModelLocator by either preset-variable method. The
    /// background and layout callbacks read it, and while it is null they fall back to an empty
    /// background and the normal layout.
    /// </summary>
    static IBookShelfBackgroundService _bsVM;

    public ShelfInitializer()
    {

    }

    /// <summary>
    /// 通常ネイティブ初期化
    /// </summary>
    public static void InitializeApplication()
    {
        // 保存ディレクトリを作っておきます。
        Directory.CreateDirectory(Path.GetDirectoryName(AppSettings.GetDbPath()));

        // DB更新.
        SetupDatabase(false, false);
        // Assigned after SetupDatabase has chosen the database and before the other callbacks.
        // ReinitializeWithEmptyPresets later overwrites this same member with the empty-list
        // variant, so the method that ran last decides which callback is stored.
        NativeInitializerWrapper.getPresetSmartBookShelf_LIST = GetPresetSmartShelf_List;

        // DB初期値生成.
        GetPresetVariables();

        // ネイティブとのデータ渡しを初期化.
        InitializeNativeDataPath();

        // サービスで利用する情報を設定
        InitializeServiceData();
    }

    /// <summary>
    /// 小説ネイティブ初期化
    /// </summary>
    public static void ReinitializeWithEmptyPresets()
    {
        // 小説。送りたくないので空のを返します。
        NativeInitializerWrapper.getPresetSmartBookShelf_LIST = GetNPresetSmartShelf_List;

        // DB初期値生成.
        GetPresetVariablesNovel();

        // ネイティブとのデータ渡しを初期化.
        InitializeNativeDataPath();

        // サービスで利用する情報を設定
        InitializeServiceData();
    }

    /// <summary>
    /// DB更新
    /// </summary>
    public static bool UpdateDatabase()
    {
        // Each database helper builds a new DBUpdaterWrapper per call. It passes the folder of the
        // configured database path rather than a file path, and returns the wrapper's bool result
        // unchanged.
        DBUpdaterWrapper updater = new DBUpdaterWrapper();
        return updater.DBUpdateAll(Path.GetDirectoryName(AppSettings.GetDbPath()));
    }

    /// <summary>
    /// DB同期をリセット
    /// </summary>
    public static bool ResetServerUpdateFlag()
    {
        // Takes the same folder argument as UpdateDatabase, but uses its own updater instance, so
        // the two calls share no updater state.
        DBUpdaterWrapper updater = new DBUpdaterWrapper();
        return updater.resetServerupdateFlag(Path.GetDirectoryName(AppSettings.GetDbPath()));
    }


    /// <summary>
    /// DB生成のためのBlock。値が取れればいいので本処理と異なる実装でもよい。
    /// </summary>
    private static void GetPresetVariables()
    {
        // Presetデータ作成の為に使いそうなクラスをインスタンス化
        if (_bsVM == null)
        {
            // Cached across calls, so a second call to either preset-variable method reuses the
            // first service. If the locator returns null, the field stays null and every
            // background and layout callback takes its fallback branch.
            _bsVM = ViewModelLocator.GetBookShelfBackgroundService();
        }

        // プリセットのデフォブックシェルフの作成
        NativeInitializerWrapper.getDefaultBookShelfCreateBackground = GetDefaultBookShelfBackGround;
        // Each shelf kind gets a background callback and a layout callback that query the service
        // separately. A native request for both values therefore costs two TryGetBackground calls
        // on the same key.
        NativeInitializerWrapper.getDefaultBookShelfCreateLayout = GetDefaultBookShelfLayout;

        // プリセットの通常本棚作成
        NativeInitializerWrapper.getNormalBookShelfCreateBackground = GetNormalBookShelfBackGround;
        // Normal shelves map to BookshelfOptions.SecondaryKey, smart shelves to TertiaryKey and
        // the default shelf to PrimaryKey. The key choice lives inside the callbacks, not in these
        // assignments.
        NativeInitializerWrapper.getNormalBookShelfCreateLayout = GetNormalBookShelfLayout;

        // プリセットのスマート本棚作成
        NativeInitializerWrapper.getSmartBookShelfCreateBackground = GetSmartBookShelfBackGround;
        NativeInitializerWrapper.getSmartBookShelfCreateLayout = GetSmartBookShelfLayout;
    }

    /// <summary>
    /// 小説DB生成のためのBlock。
    /// </summary>
    private static void GetPresetVariablesNovel()
    {
        // Presetデータ作成の為に使いそうなクラスをインスタンス化
        if (_bsVM == null)
        {
            // Same one-time fetch as in GetPresetVariables, so switching between the two modes
            // keeps whichever service was fetched first.
            _bsVM = ViewModelLocator.GetBookShelfBackgroundService();
        }

        // プリセットのデフォブックシェルフの作成
        NativeInitializerWrapper.getDefaultBookShelfCreateBackground = GetNBackground;
        // All three shelf kinds get the same pair of callbacks: a new empty
        // BookShelfBackgroundDataWrapper on each call, and BOOKSHELF_DISPLAY_SETTING_NORMAL.
        // Stored backgrounds are ignored in this mode.
        NativeInitializerWrapper.getDefaultBookShelfCreateLayout = GetNDefLayOut;

        // プリセットの通常本棚作成
        NativeInitializerWrapper.getNormalBookShelfCreateBackground = GetNBackground;
        NativeInitializerWrapper.getNormalBookShelfCreateLayout = GetNDefLayOut;

        // プリセットのスマート本棚作成
        NativeInitializerWrapper.getSmartBookShelfCreateBackground = GetNBackground;
        NativeInitializerWrapper.getSmartBookShelfCreateLayout = GetNDefLayOut;
    }

    /// <summary>
    /// ネイティブとのデータ渡しを初期化
    /// </summary>
    private static void InitializeNativeDataPath()
    {
        // 同期データのファイル名テンプレートの設定
        NativeInitializerWrapper.getShelfNameTemplate = getShelfNameTemplate;

        // PDA側本棚名のテンプレートJSON部の設定
        NativeInitializerWrapper.getBookShelfNameTemplate = getBookShelfNameTemplate;

        // 本棚名テンプレート祖語の設定
        NativeInitializerWrapper.getTemplateString = getTemplateString;

        // 本棚表示名の設定(※1)(※2)
        NativeInitializerWrapper.getDefaultBookShelfName = getDefaultBookShelfName;

        // サーバーコードの設定
        NativeInitializerWrapper.getDefaultBookShelfSyncId = getDefaultBookShelfSyncId;

        // 未読セクション名(リストセクション)の設定(※2)
        NativeInitializerWrapper.getSmartShelfSectionNotRead = getSmartShelfSectionNotRead;

        // 今日読んだ本セクション名(リストセクション)の設定(※2)
        NativeInitializerWrapper.getSmartShelfSectionToday = getSmartShelfSectionToday;

        // 今週読んだ本セクション名(リストセクション)の設定(※2)
        NativeInitializerWrapper.getSmartShelfSectionWeek = getSmartShelfSectionWeek;

        // 今月読んだ本セクション名(リストセクション)の設定(※2)
        NativeInitializerWrapper.getSmartShelfSectionMonth = getSmartShelfSectionMonth;

        // 年月セクション名(リストセクション)の設定
        NativeInitializerWrapper.getSmartShelfYearMonth = getSmartShelfYearMonth;

        // 不明(リストセクション)の設定(※2)
        NativeInitializerWrapper.getSmartShelfSectionUnknown = getSmartShelfSectionUnknown;

        // 本棚名テンプレート(リストセクションのサブタイトル)の設定
        NativeInitializerWrapper.getSmartShelfTitleNameAthor = getSmartShelfTitleNameAthor;

        // 本棚タイトルの先頭アルファベットセクション名の設定
        NativeInitializerWrapper.getTitleIndexAlpA = getTitleIndexAlpA;
        // Together with the A callback above, there are 26 letter callbacks. Each returns its own
        // capital letter, so each member must stay paired with the callback of the same letter.
        NativeInitializerWrapper.getTitleIndexAlpB = getTitleIndexAlpB;
        NativeInitializerWrapper.getTitleIndexAlpC = getTitleIndexAlpC;
        NativeInitializerWrapper.getTitleIndexAlpD = getTitleIndexAlpD;
        NativeInitializerWrapper.getTitleIndexAlpE = getTitleIndexAlpE;
        NativeInitializerWrapper.getTitleIndexAlpF = getTitleIndexAlpF;
        NativeInitializerWrapper.getTitleIndexAlpG = getTitleIndexAlpG;
        NativeInitializerWrapper.getTitleIndexAlpH = getTitleIndexAlpH;
        NativeInitializerWrapper.getTitleIndexAlpI = getTitleIndexAlpI;
        NativeInitializerWrapper.getTitleIndexAlpJ = getTitleIndexAlpJ;
        NativeInitializerWrapper.getTitleIndexAlpK = getTitleIndexAlpK;
        NativeInitializerWrapper.getTitleIndexAlpL = getTitleIndexAlpL;
        NativeInitializerWrapper.getTitleIndexAlpM = getTitleIndexAlpM;
        NativeInitializerWrapper.getTitleIndexAlpN = getTitleIndexAlpN;
        NativeInitializerWrapper.getTitleIndexAlpO = getTitleIndexAlpO;
        NativeInitializerWrapper.getTitleIndexAlpP = getTitleIndexAlpP;
        NativeInitializerWrapper.getTitleIndexAlpQ = getTitleIndexAlpQ;
        NativeInitializerWrapper.getTitleIndexAlpR = getTitleIndexAlpR;
        NativeInitializerWrapper.getTitleIndexAlpS = getTitleIndexAlpS;
        NativeInitializerWrapper.getTitleIndexAlpT = getTitleIndexAlpT;
        NativeInitializerWrapper.getTitleIndexAlpU = getTitleIndexAlpU;
        NativeInitializerWrapper.getTitleIndexAlpV = getTitleIndexAlpV;
        NativeInitializerWrapper.getTitleIndexAlpW = getTitleIndexAlpW;
        NativeInitializerWrapper.getTitleIndexAlpX = getTitleIndexAlpX;
        NativeInitializerWrapper.getTitleIndexAlpY = getTitleIndexAlpY;
        NativeInitializerWrapper.getTitleIndexAlpZ = getTitleIndexAlpZ;

        // 本棚タイトルの先頭カタカナセクション名の設定
        NativeInitializerWrapper.getTitleIndexKanaA = getTitleIndexKanaA;
        // Ten kana-row callbacks, from A through Wa, return @KANA_ tokens rather than kana
        // characters. This is the same @-prefixed style the smart-shelf section callbacks use.
        NativeInitializerWrapper.getTitleIndexKanaKa = getTitleIndexKanaKa;
        NativeInitializerWrapper.getTitleIndexKanaSa = getTitleIndexKanaSa;
        NativeInitializerWrapper.getTitleIndexKanaTa = getTitleIndexKanaTa;
        NativeInitializerWrapper.getTitleIndexKanaNa = getTitleIndexKanaNa;
        NativeInitializerWrapper.getTitleIndexKanaHa = getTitleIndexKanaHa;
        NativeInitializerWrapper.getTitleIndexKanaMa = getTitleIndexKanaMa;
        NativeInitializerWrapper.getTitleIndexKanaYa = getTitleIndexKanaYa;
        NativeInitializerWrapper.getTitleIndexKanaRa = getTitleIndexKanaRa;
        // After the author-index, delete-pattern, annotation and secret-sync callbacks below,
        // NativeInitializerWrapper.Initialize is called last. Every member assigned in this method
        // is therefore already set when it runs.
        NativeInitializerWrapper.getTitleIndexKanaWa = getTitleIndexKanaWa;

        // 本棚タイトルの先頭著者名セクション名
        NativeInitializerWrapper.getTitleIndexAthor = getTitleIndexAthor;

        // サーバー側の削除ファイルの取り扱い設定
        NativeInitializerWrapper.getSyncDeleteFilePattern = getSyncDeleteFilePattern;

        // アクセスを有効とする相対位置(PC側からの相対位置となる為、SYNCサーバではnull固定)
        NativeInitializerWrapper.getdeletePermitDir = getdeletePermitDir;

        // 著者不明本棚タイトル
        NativeInitializerWrapper.getSmartShelfSectionAuthorUnknown = getSmartShelfSectionAuthorUnknown;

        // フリーハンド設定
        NativeInitializerWrapper.getIsUseGraffiti = getIsUseGraffiti;

        // しおり、付箋、メモ、写真の保存場所
        NativeInitializerWrapper.getAnnotationDir = getAnnotationDir;

        // シークレット本棚を同期するかどうか
        NativeInitializerWrapper.getIsSyncSecret = getIsSyncSecret;

        // 設定
        NativeInitializerWrapper.Initialize();
    }

    /// <summary>
    /// サービスで利用する情報を設定
    /// </summary>
    private static void InitializeServiceData()
    {
        // サービスで利用している定数値の初期化
        NetConfigWrapper.AppName = AppSettings.AppName;
        NetConfigWrapper.AppVerison = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        // Both values are computed once here. The OS name is an empty string when the registry has
        // no product name, and the OS version becomes Unknown when building it throws
        // InvalidOperationException.
        NetConfigWrapper.OsName = GetOsName();
        NetConfigWrapper.OsVersion = GetOsVersion();
        NetConfigWrapper.DeviceType = AppSettings.DefaultDeviceType();
        NetConfigWrapper.Host = AppSettings.Host();
        NetConfigWrapper.DownloadHost = AppSettings.DownloadHost();
        NetConfigWrapper.Scheme = AppSettings.Scheme();
        NetConfigWrapper.StoreCommonPath = AppSettings.StoreCommonPath();
        NetConfigWrapper.LibraryCommonPath = AppSettings.LibraryCommonPath();
        NetConfigWrapper.LibraryBackgroundPath = AppSettings.LibraryBackGroundPath();
        NetConfigWrapper.DeviceHeaderName = AppSettings.DeviceHeaderName();
        NetConfigWrapper.ExtHeaderName = AppSettings.ExtHeaderName();
        NetConfigWrapper.ExtHeaderValue = AppSettings.ExtHeaderValue();
        NetConfigWrapper.UserAgent = AppSettings.UserAgent();
        NetConfigWrapper.AppControlPath = AppSettings.AppControlPath();
        NetConfigWrapper.ApiVersionLogin = AppSettings.ApiVersionLogin();
        NetConfigWrapper.ApiVersionLogout = AppSettings.ApiVersionLogout();
        NetConfigWrapper.ApiVersionLoginCheck = AppSettings.ApiVersionLoginCheck();
        NetConfigWrapper.ApiVersionGetMachines = AppSettings.ApiVersionGetMachines();
        NetConfigWrapper.ApiVersionGetRegisteredMachines = AppSettings.ApiVersionGetRegisteredMachines();
        NetConfigWrapper.ApiVersionGetDRMServerURL = AppSettings.ApiVersionGetDRMServerURL();
        NetConfigWrapper.ApiVersionGetDevice = AppSettings.ApiVersionGetDevice();
        NetConfigWrapper.ApiVersionRegisterDevice = AppSettings.ApiVersionRegisterDevice();
        NetConfigWrapper.ApiVersionGetSequelPublished = AppSettings.ApiVersionGetSequelPublished();
        NetConfigWrapper.ApiVersionUpdateSequelPublished = AppSettings.ApiVersionUpdateSequelPublished();
        NetConfigWrapper.ApiVersionUpdateDigitalized = AppSettings.ApiVersionUpdateDigitalized();
        NetConfigWrapper.ApiVersionGetNotificationBookList = AppSettings.ApiVersionGetNotificationBookList();
        NetConfigWrapper.ApiVersionSearchBooks = AppSettings.ApiVersionSearchBooks();
        NetConfigWrapper.ApiVersionSampleFile = AppSettings.ApiVersionSampleFile();
        NetConfigWrapper.ApiVersionRegisterRequest = AppSettings.ApiVersionRegisterRequest();
        NetConfigWrapper.ApiVersionGetMenuList = AppSettings.ApiVersionGetMenuList();
        NetConfigWrapper.ApiVersiongetListConditions = AppSettings.ApiVersiongetListConditions();
        NetConfigWrapper.ApiVersionGetRanking = AppSettings.ApiVersionGetRanking();
        NetConfigWrapper.ApiVersionGetWishList = AppSettings.ApiVersionGetWishList();
        NetConfigWrapper.ApiVersionGetRecommendBooks = AppSettings.ApiVersionGetRecommendBooks();
        NetConfigWrapper.ApiVersionGetFeaturedBooks = AppSettings.ApiVersionGetFeaturedBooks();
        NetConfigWrapper.ApiVersionRegisterBookRating = AppSettings.ApiVersionRegisterBookRating();
        NetConfigWrapper.ApiVersionGetBookRating = AppSettings.ApiVersionGetBookRating();
        NetConfigWrapper.ApiVersionAuthStore = AppSettings.ApiVersionAuthStore();
        NetConfigWrapper.ApiVersionAuthAssertion = AppSettings.ApiVersionAuthAssertion();
        NetConfigWrapper.ApiVersionCheckContentDownloadable = AppSettings.ApiVersionCheckContentDownloadable();
        NetConfigWrapper.ApiVersionGetStoreItemDetailUrl =  AppSettings.ApiVersionGetStoreItemDetailUrl();
        NetConfigWrapper.ApiVersionRegisterDummyMember = AppSettings.ApiVersionRegisterDummyMember();
        NetConfigWrapper.ApiVersionGetShelf = AppSettings.ApiVersionGetShelf();
        NetConfigWrapper.ApiVersionUpdateShelf = AppSettings.ApiVersionUpdateShelf();
        NetConfigWrapper.ApiVersionDeleteShelf = AppSettings.ApiVersionDeleteShelf();
        NetConfigWrapper.ApiVersionGetDeletedShelf = AppSettings.ApiVersionGetDeletedShelf();
        NetConfigWrapper.ApiVersionGetBook = AppSettings.ApiVersionGetBook();
        NetConfigWrapper.ApiVersionUpdateBook = AppSettings.ApiVersionUpdateBook();
        NetConfigWrapper.ApiVersionDeleteBook = AppSettings.ApiVersionDeleteBook();
        NetConfigWrapper.ApiVersionGetDeletedBook = AppSettings.ApiVersionGetDeletedBook();
        NetConfigWrapper.ApiVersionGetBookmark = AppSettings.ApiVersionGetBookmark();
        NetConfigWrapper.ApiVersionUpdateBookmark = AppSettings.ApiVersionUpdateBookmark();
        NetConfigWrapper.ApiVersionDeleteBookmark = AppSettings.ApiVersionDeleteBookmark();
        NetConfigWrapper.ApiVersionGetDeletedBookmark = AppSettings.ApiVersionGetDeletedBookmark();
        NetConfigWrapper.ApiVersionGetAnnotation = AppSettings.ApiVersionGetAnnotation();
        NetConfigWrapper.ApiVersionUpdateAnnotation = AppSettings.ApiVersionUpdateAnnotation();
        NetConfigWrapper.ApiVersionDeleteAnnotation = AppSettings.ApiVersionDeleteAnnotation();
        NetConfigWrapper.ApiVersionGetDeletedAnnotation = AppSettings.ApiVersionGetDeletedAnnotation();
        NetConfigWrapper.ApiVersionGetSyncRevision = AppSettings.ApiVersionGetSyncRevision();
        NetConfigWrapper.ApiVersionUploadThumbnail = AppSettings.ApiVersionUploadThumbnail();
        NetConfigWrapper.ApiVersionCheckThumbnailUpload = AppSettings.ApiVersionCheckThumbnailUpload();
        NetConfigWrapper.ApiVersionGetBookList = AppSettings.ApiVersionGetBookList();
        NetConfigWrapper.ApiVersionGetBibliography = AppSettings.ApiVersionGetBibliography();
        NetConfigWrapper.ApiVersionGetAnnotationDeleted = AppSettings.ApiVersionGetAnnotationDeleted();
        NetConfigWrapper.ApiVersionGetAuthToken = AppSettings.ApiVersionGetAuthToken();
        NetConfigWrapper.ApiVersionReservePurchaseInBulk = AppSettings.ApiVersionReservePurchaseInBulk();
        NetConfigWrapper.ApiVersionRegisterPurchaseHistoryIAPInBulk = AppSettings.ApiVersionRegisterPurchaseHistoryIAPInBulk();
        NetConfigWrapper.ApiVersionGetSyncThumbnailUrl = AppSettings.ApiVersionGetSyncThumbnailUrl();
        NetConfigWrapper.ApiVersionGetStoreThumbnailUrl = AppSettings.ApiVersionGetStoreThumbnailUrl();
        NetConfigWrapper.ApiVersionSendSecretBookshelfResetMail = AppSettings.ApiVersionSendSecretBookshelfResetMail();
        // Machine identity comes from the MachineInfo singleton; GetInstance is called once for
        // each of the two members.
        NetConfigWrapper.MachineId = MachineInfo.GetInstance().Id;
        NetConfigWrapper.MachineName = MachineInfo.GetInstance().Name;
        NetConfigWrapper.ApiVersionGetBookWebCartUrl = AppSettings.ApiVersionGetBookWebCartUrl();
        NetConfigWrapper.ApiVersionCancelPreorder = AppSettings.ApiVersionCancelPreorder();

        // These three filters are fixed to false rather than read from AppSettings, unlike the
        // values around them.
        NetConfigWrapper.SafeSearch = false;
        NetConfigWrapper.IapFilter = false;
        NetConfigWrapper.ReaderFilter = false;
        NetConfigWrapper.PreorderFlag = AppSettings.DefaultPreorderFlag();

        NetConfigWrapper.DeviceCode = AppSettings.DefaultDeviceCode();
        NetConfigWrapper.StoreId = AppSettings.StoreId();
        NetConfigWrapper.Locale = AppSettings.DefaultLocale();
        NetConfigWrapper.LoginUrl = AppSettings.LoginUrl();
        NetConfigWrapper.SyncType = AppSettings.GetSyncType();
        // The CA file name from AppSettings is resolved against the running assembly's folder, not
        // the working directory.
        NetConfigWrapper.curlCainfoPath = getcurlCainfoPath();

        // Uses the same AppSettings value as the getAnnotationDir callback given to
        // NativeInitializerWrapper, so the native layer and the network settings point at one
        // annotation folder.
        NetConfigWrapper.freehandDirPath = getAnnotationDir();
    }

    /// <summary>
    /// OSバージョン取得
    /// </summary>
    public static string GetOsVersion()
    {
        // Joins the OS version numbers, a StringDecoder string, the configured default OS name and
        // a second StringDecoder string. Only InvalidOperationException leads to the Unknown
        // result; other exceptions reach the caller.
        try
        {
            return Environment.OSVersion.Version.ToString() + StringDecoder.GetString(-905204921)
                     + AppSettings.DefaultOsName() + StringDecoder.GetString(-905204915);
        }
        catch (InvalidOperationException)
        {

        }
        return "Unknown";
    }

    /// <summary>
    /// OS名取得
    /// </summary>
    public static string GetOsName()
    {
        // Reads from HKEY_LOCAL_MACHINE through ReadRegistryValue, which turns any failure into an
        // empty string, so registry errors do not throw here.
        const string regKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        string regItemProductName = ReadRegistryValue(regKey, "ProductName");
        string regItemCSDVersion = ReadRegistryValue(regKey, "CSDVersion");

        // An empty product name means the key or value was missing or unreadable. The service-pack
        // text is never returned on its own.
        if (regItemProductName != string.Empty)
        {
            // Example: ProductName Windows 10 Pro with no CSDVersion gives Microsoft Windows 10
            // Pro. Windows 7 Professional with CSDVersion Service Pack 1 gives Microsoft Windows 7
            // Professional Service Pack 1. A name already starting with Microsoft gets no second
            // prefix.
            return (regItemProductName.StartsWith("Microsoft") ? string.Empty : "Microsoft ")
              + regItemProductName + (regItemCSDVersion != string.Empty ? " " + regItemCSDVersion : string.Empty);
        }
        return string.Empty;
    }

    /// <summary>
    /// レジストリ値取得
    /// </summary>
    /// <param name="registryKey"></param>
    /// <param name="registryItem"></param>
    public static string ReadRegistryValue(string registryKey, string registryItem)
    {
        // Any exception yields an empty string, so callers cannot tell a missing value from an
        // unreadable one.
        try
        {
            RegistryKey rkTarget = Registry.LocalMachine.OpenSubKey(registryKey);
            // OpenSubKey returns null when the key does not exist.
            if (rkTarget == null)
            {
                return string.Empty;
            }
            // A missing value comes back as null and becomes an empty string. A non-string value,
            // such as a DWORD, makes the cast throw, and the catch below handles it.
            return (string)rkTarget.GetValue(registryItem) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// DB更新入り口
    ///   アプリ起動時に呼ぶDB更新
    ///   コレやらかすと吹っ飛ぶので用法を守って使いましょう。。。！
    /// </summary>
    /// <param name="memClear">DB全開放をやるかどうか (値falseのとき全開放はしない)</param>
    public static void SetupDatabase(bool memClear, bool isSkipShowDrm)
    {
        // The current-DB file holds a bare file name. Its whole text is joined to the folder of
        // GetDbPath and suffixed with GetDbExtension. For example, a file containing abc gives
        // Path.Combine(that folder, "abc" + GetDbExtension()). With memClear true, or when the
        // file is missing or empty, the default database path is used instead.
        string fileName = GetCurrentDb();
        Trace.Info(0, "[DB] CurrentDB=" + fileName);
        if (!string.IsNullOrEmpty(fileName) && !memClear)
        {
            CheckAndReplaceCurrentDb(Path.Combine(Path.GetDirectoryName(AppSettings.GetDbPath()), fileName + AppSettings.GetDbExtension()));
        }
        else
        {
            // 普通に再指定されたパスにファイルを作る。
            CheckAndReplaceCurrentDb(AppSettings.GetDefaultDbPath());
        }

        // Repositories are re-registered whether or not the path actually changed, unlike in
        // ActivateDatabase. InitializeApplication passes false, so start-up re-registers them.
        if (!isSkipShowDrm)
        {
            ViewModelLocator.ReregisterRepositories();
        }
    }

    /// <summary>
    /// 現在のDBが何か調べます.
    /// </summary>
    private static string GetCurrentDb()
    {
        // A missing file means no database name was recorded. The empty result makes SetupDatabase
        // take the default path.
        if (File.Exists(AppSettings.GetCurrentDBPath()))
        {
            return File.ReadAllText(AppSettings.GetCurrentDBPath());
        }

        return string.Empty;
    }

    /// <summary>
    /// 再指定したDBファイル名からフルパスを生成します.
    /// </summary>
    /// <param name="newUser"></param>
    private static string GetActivateDBFilePath(string newUser)
    {
        // Example: for account string user and prefix P, the name is the MD5 of the UTF-8 bytes of
        // Puser. That hash is written as 47 characters of lowercase hex pairs joined by hyphens,
        // then followed by GetDbExtension().
        string filename = GetMd5Hash(newUser, AppSettings.GetDbPrefix()) + AppSettings.GetDbExtension();
        return Path.Combine(Path.GetDirectoryName(AppSettings.GetDbPath()), filename);
    }

    /// <summary>
    /// 再指定するDBのフルパスを生成して、そのファイルが無いか調べます.
    /// </summary>
    /// <param name="newUser"></param>
    public static bool IsDatabaseMissing(string newUser)
    {
        // Only checks for the file and creates nothing. ActivateDatabase and ApplyDatabasePath are
        // the ones that copy the template when the file is absent.
        if (!File.Exists(GetActivateDBFilePath(newUser)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定したアカウントのDBに切り替え、切り替わった場合はビューモデルも更新してあげます。
    /// </summary>
    /// <param name="newUser"></param>
    public static void ActivateDatabase(string newUser)
    {
        // Repositories are re-registered only when CheckAndReplaceCurrentDb reports a real switch.
        // Activating the already-active database does nothing further.
        if (CheckAndReplaceCurrentDb(GetActivateDBFilePath(newUser)))
        {
            ViewModelLocator.ReregisterRepositories();
        }
    }

    /// <summary>
    /// 指定したアカウント、または既定のDBに切り替えます。
    /// </summary>
    /// <param name="newUser"></param>
    /// <param name="useDefault"></param>
    public static void ApplyDatabasePath(string newUser, bool useDefault)
    {
        // When useDefault is true, newUser is ignored. In both branches this method never
        // re-registers repositories, unlike ActivateDatabase, so view models keep their old
        // registrations until something else re-registers them.
        if (useDefault)
        {
            CheckAndReplaceCurrentDb(AppSettings.GetDefaultDbPath());
            return;
        }
        CheckAndReplaceCurrentDb(GetActivateDBFilePath(newUser));
    }

    /// <summary>
    /// 現在のDBと異なる場合、DBを置き換えます。ファイルが無ければ雛形からコピーします。
    /// </summary>
    /// <param name="newDBPath"></param>
    private static bool CheckAndReplaceCurrentDb(string newDBPath)
    {
        // Logs the requested path before and after the check. The closing log line is written
        // whether or not a switch happened.
        Trace.Info(0, StringDecoder.GetString(-905212295) + newDBPath);
        bool isReplaced = false;
        // The comparison ignores case, so C:\Data\a.db and c:\data\A.DB count as the same file,
        // and nothing is copied or changed. Paths written differently, such as relative versus
        // full, count as different.
        if (string.Compare(newDBPath, AppSettings.GetActiveDbPath(), true) != 0)
        {
            // A new database starts as a copy of the template. An existing file is kept as it is,
            // so an account's data survives switching away and back.
            if (!File.Exists(newDBPath))
            {
                // If File.Copy throws, for example because the template is missing or the folder
                // cannot be written, the exception leaves the method. The active path then stays
                // unchanged.
                File.Copy(AppSettings.GetTemplateDbPath(), newDBPath, true);
            }
            // Only the active-path setting changes here. The current-DB file read by GetCurrentDb
            // is not written by this class.
            AppSettings.SetActiveDbPath(newDBPath);
            isReplaced = true;
        }
        Trace.Info(0, StringDecoder.GetString(-905212359) + newDBPath);
        return isReplaced;
    }

    /// <summary>
    /// アカウントデバイスだとかBBクラウドのユーザー名だとかから生成したMD5ハッシュを生成します。
    /// </summary>
    /// <param name="targetText"></param>
    /// <param name="prefix"></param>
    private static string GetMd5Hash(string targetText, string prefix)
    {
        // The prefix comes before the account text, so the same account under another prefix gets
        // a different file name.
        var sourcetext = System.Text.Encoding.UTF8.GetBytes(prefix + targetText);
        MD5 provider = MD5.Create();
        byte[] dest = provider.ComputeHash(sourcetext);
        provider.Clear();
        // BitConverter writes each of the 16 bytes as two uppercase hex digits separated by
        // hyphens. ToLower turns them into lowercase, giving 47 characters.
        return BitConverter.ToString(dest).ToLower();
    }

    private static string getShelfNameTemplate()
    {
        // Built from a resource string plus the same suffix literal that getTemplateString
        // returns. Editing one literal without the other makes the two templates differ.
        return GarbeLia.Properties.Resources.NameOfDefaultshelf + "[<TEMPLATE_TYPE>] (%1)";
    }

    private static string getBookShelfNameTemplate()
    {
        // Three positional placeholders, %1, %2 and %3, with the second one wrapped in square
        // brackets.
        return "%1[%2]%3";
    }

    private static string getTemplateString()
    {
        return "[<TEMPLATE_TYPE>] (%1)";
    }

    private static string getDefaultBookShelfName()
    {
        return GarbeLia.Properties.Resources.NameOfDefaultBookshelf;
    }

    private static string getDefaultBookShelfSyncId()
    {
        // A fixed literal returned as the default shelf's sync id; it is not read from settings.
        return "0114";
    }

    private static string getSmartShelfSectionUnknown()
    {
        // The smart-shelf section callbacks return @-prefixed tokens rather than resource strings.
        return "@UNKNOWN";
    }

    private static string getSmartShelfSectionNotRead()
    {
        return "@NOTREAD";
    }

    private static string getSmartShelfSectionToday()
    {
        return "@TODAY";
    }

    private static string getSmartShelfSectionWeek()
    {
        return "@WEEK";
    }

    private static string getSmartShelfSectionMonth()
    {
        return "@MONTH";
    }

    private static string getSmartShelfSectionAuthorUnknown()
    {
        return "@UN-AUTHOR";
    }

    private static string getSmartShelfYearMonth()
    {
        return "@YEARMONTH";
    }

    private static string getSmartShelfTitleNameAthor()
    {
        // Unlike its neighbours, this value comes from StringDecoder rather than a literal, as
        // does getTitleIndexAthor below.
        return StringDecoder.GetString(-905212006);
    }

    private static string getTitleIndexAlpA()
    {
        return "A";
    }
    private static string getTitleIndexAlpB()
    {
        return "B";
    }
    private static string getTitleIndexAlpC()
    {
        return "C";
    }
    private static string getTitleIndexAlpD()
    {
        return "D";
    }
    private static string getTitleIndexAlpE()
    {
        return "E";
    }
    private static string getTitleIndexAlpF()
    {
        return "F";
    }
    private static string getTitleIndexAlpG()
    {
        return "G";
    }
    private static string getTitleIndexAlpH()
    {
        return "H";
    }

    private static string getTitleIndexAlpI()
    {
        return "I";
    }
    private static string getTitleIndexAlpJ()
    {
        return "J";
    }
    private static string getTitleIndexAlpK()
    {
        return "K";
    }
    private static string getTitleIndexAlpL()
    {
        return "L";
    }

    private static string getTitleIndexAlpM()
    {
        return "M";
    }
    private static string getTitleIndexAlpN()
    {
        return "N";
    }
    private static string getTitleIndexAlpO()
    {
        return "O";
    }
    private static string getTitleIndexAlpP()
    {
        return "P";
    }

    private static string getTitleIndexAlpQ()
    {
        return "Q";
    }
    private static string getTitleIndexAlpR()
    {
        return "R";
    }
    private static string getTitleIndexAlpS()
    {
        return "S";
    }
    private static string getTitleIndexAlpT()
    {
        return "T";
    }

    private static string getTitleIndexAlpU()
    {
        return "U";
    }
    private static string getTitleIndexAlpV()
    {
        return "V";
    }
    private static string getTitleIndexAlpW()
    {
        return "W";
    }
    private static string getTitleIndexAlpX()
    {
        return "X";
    }

    private static string getTitleIndexAlpY()
    {
        return "Y";
    }
    private static string getTitleIndexAlpZ()
    {
        return "Z";
    }

    private static string getTitleIndexKanaA()
    {
        return "@KANA_A";
    }
    private static string getTitleIndexKanaKa()
    {
        return "@KANA_KA";
    }
    private static string getTitleIndexKanaSa()
    {
        return "@KANA_SA";
    }
    private static string getTitleIndexKanaTa()
    {
        return "@KANA_TA";
    }
    private static string getTitleIndexKanaNa()
    {
        return "@KANA_NA";
    }
    private static string getTitleIndexKanaHa()
    {
        return "@KANA_HA";
    }
    private static string getTitleIndexKanaMa()
    {
        return "@KANA_MA";
    }
    private static string getTitleIndexKanaYa()
    {
        return "@KANA_YA";
    }
    private static string getTitleIndexKanaRa()
    {
        return "@KANA_RA";
    }
    private static string getTitleIndexKanaWa()
    {
        return "@KANA_WA";
    }
    private static string getTitleIndexAthor()
    {
        return StringDecoder.GetString(-905212864);
    }

    private static CLI_SYNC_DELETEFILE_PATTERN getSyncDeleteFilePattern()
    {
        // Host-path mode wins when both settings are on, and relative mode is checked second. The
        // file-name-plus-GUID pattern is used when neither is set.
        if (AppSettings.IsSyncDelHost())
        {
            return CLI_SYNC_DELETEFILE_PATTERN.SYNCDELETEFILE_FULLHOSTPATH;
        }
        if (AppSettings.IsSyncDelRelative())
        {
            return CLI_SYNC_DELETEFILE_PATTERN.SYNCDELETEFILE_RETERATIVE;
        }
        return CLI_SYNC_DELETEFILE_PATTERN.SYNCDELETEFILE_FNAME_GUID;
    }
    private static string getdeletePermitDir()
    {
        // Returns null on every call; no setting is consulted.
        return null;
    }

    private static PresetSmartBookShelfWrapper[] GetPresetSmartShelf_List()
    {
        // A null list from the loader is passed on as null, while a loaded list, even an empty
        // one, becomes an array.
        List<PresetSmartBookShelfWrapper> targetList = PresetShelfLoader.LoadPresetShelves();
        if (targetList == null)
        {
            return null;
        }

        return targetList.ToArray();
    }

    private static PresetSmartBookShelfWrapper[] GetNPresetSmartShelf_List()
    {
        // Returns an empty array rather than null. The novel mode therefore hands over zero
        // presets instead of the null that GetPresetSmartShelf_List can produce.
        return new List<PresetSmartBookShelfWrapper>(0).ToArray();
    }

    private static BookShelfBackgroundDataWrapper GetDefaultBookShelfBackGround()
    {
        // The null branch gives the same empty background the novel mode uses. Otherwise the
        // default shelf's entry stored under PrimaryKey is read.
        if (_bsVM == null)
        {
            return GetNBackground();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;
            
            // Only the background out value is used here, and whatever TryGetBackground writes to
            // it is returned as is. The layout is fetched by a separate call in
            // GetDefaultBookShelfLayout.
            _bsVM.TryGetBackground(BookshelfOptions.PrimaryKey, out bookShelfBackground, out cLayout);
            return bookShelfBackground;
        }
        
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE GetDefaultBookShelfLayout()
    {
        // Falls back to the normal display layout while no service is cached.
        if (_bsVM == null)
        {
            return GetNDefLayOut();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;

            _bsVM.TryGetBackground(BookshelfOptions.PrimaryKey, out bookShelfBackground, out cLayout);
            return cLayout;
        }
    }

    private static BookShelfBackgroundDataWrapper GetNormalBookShelfBackGround()
    {
        if (_bsVM == null)
        {
            return GetNBackground();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;

            // Normal shelves read the entry stored under SecondaryKey.
            _bsVM.TryGetBackground(BookshelfOptions.SecondaryKey, out bookShelfBackground, out cLayout);
            return bookShelfBackground;
        }
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE GetNormalBookShelfLayout()
    {
        if (_bsVM == null)
        {
            return GetNDefLayOut();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;

            _bsVM.TryGetBackground(BookshelfOptions.SecondaryKey, out bookShelfBackground, out cLayout);
            return cLayout;
        }
    }

    private static BookShelfBackgroundDataWrapper GetSmartBookShelfBackGround()
    {
        if (_bsVM == null)
        {
            return GetNBackground();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;

            // Smart shelves read the entry stored under TertiaryKey.
            _bsVM.TryGetBackground(BookshelfOptions.TertiaryKey, out bookShelfBackground, out cLayout);
            return bookShelfBackground;
        }
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE GetSmartBookShelfLayout()
    {
        if (_bsVM == null)
        {
            return GetNDefLayOut();
        }
        else
        {
            BookShelfBackgroundDataWrapper bookShelfBackground;
            CLI_BOOKSHELF_DISPLAY_TYPE cLayout;

            _bsVM.TryGetBackground(BookshelfOptions.TertiaryKey, out bookShelfBackground, out cLayout);
            return cLayout;
        }
    }

    private static BookShelfBackgroundDataWrapper GetNBackground()
    {
        // A new instance on every call, so no two callers share one background object.
        return new BookShelfBackgroundDataWrapper() ;
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE GetNDefLayOut()
    {
        // The fallback layout for the novel mode and for every null-service branch above.
        return CLI_BOOKSHELF_DISPLAY_TYPE.BOOKSHELF_DISPLAY_SETTING_NORMAL;
    }

    /// <summary>
    /// 実行ファイルと同じ場所にあるCA証明書ファイルのパスを取得
    /// </summary>
    private static string getcurlCainfoPath()
    {
        // Assembly.Location gives the path of the running assembly file. Its folder is combined
        // with the CA file name from AppSettings.
        return Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
            , AppSettings.GetCaFileName()
        );
    }

    private static bool getIsUseGraffiti()
    {
        // Passes the AppSettings value through on each call; nothing is stored here. The same
        // holds for the annotation folder and secret-sync callbacks below.
        return AppSettings.GetIsUseGraffiti();
    }

    private static string getAnnotationDir()
    {
        return AppSettings.GetAnnotationDir();
    }

    private static bool getIsSyncSecret()
    {
        return AppSettings.GetIsSyncSecret();
    }
}
