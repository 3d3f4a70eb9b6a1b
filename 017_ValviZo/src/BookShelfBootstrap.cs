/*
 * Sets up the application's bookshelf data files and fills the static callback and configuration
 * slots of NativeInitializerWrapper and NetConfigWrapper. Start runs the full setup: it creates
 * the data folder, picks and activates a bookshelf configuration file, registers repositories,
 * then assigns every callback before NativeInitializerWrapper.Initialize is called. StartMinimal
 * skips the file work and registers an empty preset list plus fixed background and layout answers.
 * Both paths then copy server, API-version and machine settings into NetConfigWrapper. The public
 * data-file methods let callers switch the active bookshelf file per store id later on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;
using Info.GarbeLia.Service;
using Microsoft.Win32;
using Dalneto.Utils.Diagnostics;

// BookShelfBootstrap クラスは当アプリケーションの大部分の初期化を行います。
public sealed class BookShelfBootstrap : DatabaseGuardBase
{
    /// <summary>
    /// Service the shelf background and layout callbacks query. Both registration methods set it
    /// only while it is null, so the first one to run keeps its instance even if the other runs
    /// later. Every callback that reads it falls back to the fixed defaults while it is null.
    /// </summary>
    private static IBookShelfBackgroundSource _DialogServices;

    /// <summary>
    /// The steps run in this order for a reason. The data folder must exist before
    /// InitializeDataFiles can copy a configuration file into it. The preset list and shelf
    /// callbacks must be assigned before RegistUtilityFunctions, because that method ends by
    /// calling NativeInitializerWrapper.Initialize. RegistInfoUtilsFunctions runs only after
    /// Initialize.
    /// </summary>
    static public void Start()
    {
        // ユーザー用のデータフォルダが存在しない場合は作成する
        Directory.CreateDirectory(Path.GetDirectoryName(AppConstants.GetTwoBookshelfPath()));

        // ブックシェルフの設定ファイルが存在しない場合は作成する
        BookShelfBootstrap.InitializeDataFiles(false, false);

        // モード毎のネイティブ呼出し定義を行う。
        NativeInitializerWrapper.getPresetSmartBookShelf_LIST = getPresetSmartBookShelf_LIST;

        // ブックシェルフ関連の呼び戻し処理を登録
        RegistGlobalShelfFunctions();

        // その他の設定
        RegistUtilityFunctions();

        // 通常版サーバーアクセス用パラメータの設定
        RegistInfoUtilsFunctions();
    }

    /// <summary>
    /// Unlike Start, this creates no folder, activates no configuration file and registers no
    /// repositories. The preset list delegate is the one that always returns an empty array, and
    /// every shelf kind gets the same fixed background and layout answers.
    /// </summary>
    static public void StartMinimal()
    {
        // モード毎のネイティブ呼出し定義を行う。
        NativeInitializerWrapper.getPresetSmartBookShelf_LIST = getPresetSmartBookShelf_LIST2;

        // ブックシェルフ関連の呼び戻し処理を登録
        RegistGlobalShelfFunctionsForReader();

        // その他の設定
        RegistUtilityFunctions();

        // 通常版サーバーアクセス用パラメータの設定
        RegistInfoUtilsFunctions();
    }

    /// <summary>
    /// DBのデータ更新
    /// </summary>
    static public bool UpdateDatabase()
    {
        // A new wrapper is created on each call. It is given the folder that holds the bookshelf
        // file, not the file path itself, and its result is returned unchanged.
        DBUpdaterWrapper dbupdator = new DBUpdaterWrapper();

        bool ret = dbupdator.DBUpdateAll(Path.GetDirectoryName(AppConstants.GetTwoBookshelfPath()));

        return ret;
    }

    /// <summary>
    /// サーバー更新フラグのリセット
    /// </summary>
    static public bool ResetServerUpdateFlag()
    {
        // Works on the same data folder as UpdateDatabase and likewise uses a new wrapper for each
        // call.
        DBUpdaterWrapper dbupdator = new DBUpdaterWrapper();

        bool ret = dbupdator.resetServerupdateFlag(Path.GetDirectoryName(AppConstants.GetTwoBookshelfPath()));

        return ret;
    }


    /// <summary>
    /// Each of the three shelf kinds (default, normal, smart) gets its own background getter and
    /// its own layout getter. These getters query _DialogServices by shelf name when they are
    /// called, not when they are registered.
    /// </summary>
    private static void RegistGlobalShelfFunctions()
    {
        // ブックシェルフ関連の呼び戻し処理を登録
        if (_DialogServices == null)
            _DialogServices = ViewModelLocator.GetPlaceholderService();

        // These six slots are assigned the methods themselves, not values computed now, so what
        // they return can change if the service's data changes.
        NativeInitializerWrapper.getDefaultBookShelfCreateBackground = getDefaultBookShelfCreateBackground;
        NativeInitializerWrapper.getDefaultBookShelfCreateLayout = getDefaultBookShelfCreateLayout;
        NativeInitializerWrapper.getNormalBookShelfCreateBackground = getNormalBookShelfCreateBackground;
        NativeInitializerWrapper.getNormalBookShelfCreateLayout = getNormalBookShelfCreateLayout;
        NativeInitializerWrapper.getSmartBookShelfCreateBackground = getSmartBookShelfCreateBackground;
        NativeInitializerWrapper.getSmartBookShelfCreateLayout = getSmartBookShelfCreateLayout;
    }

    /// <summary>
    /// All six slots, for all three shelf kinds, point to the same two constant methods. Shelf kind
    /// therefore makes no difference on this path, although _DialogServices is still filled in.
    /// </summary>
    private static void RegistGlobalShelfFunctionsForReader()
    {
        // ブックシェルフ関連の呼び戻し処理を登録
        if (_DialogServices == null)
            _DialogServices = ViewModelLocator.GetPlaceholderService();

        // Background slots receive a newly constructed empty wrapper on every call, and layout
        // slots always receive CLI_COVER.
        NativeInitializerWrapper.getDefaultBookShelfCreateBackground = getDefaultBookShelfCreateBackground2;
        NativeInitializerWrapper.getDefaultBookShelfCreateLayout = getDefaultBookShelfCreateLayout2;
        NativeInitializerWrapper.getNormalBookShelfCreateBackground = getDefaultBookShelfCreateBackground2;
        NativeInitializerWrapper.getNormalBookShelfCreateLayout = getDefaultBookShelfCreateLayout2;
        NativeInitializerWrapper.getSmartBookShelfCreateBackground = getDefaultBookShelfCreateBackground2;
        NativeInitializerWrapper.getSmartBookShelfCreateLayout = getDefaultBookShelfCreateLayout2;
    }

    /// <summary>
    /// Fills the string, flag and pattern callbacks. Its last step calls
    /// NativeInitializerWrapper.Initialize, so callers must assign any callbacks they need before
    /// calling this method.
    /// </summary>
    private static void RegistUtilityFunctions()
    {
        // 棚名・テンプレート
        NativeInitializerWrapper.getShelfNameTemplate = getShelfNameTemplate;
        // The bookshelf-name template and the shelf-name template come from different resources.
        // The shelf-name template is built by appending the string from getTemplateString to a
        // localized name.
        NativeInitializerWrapper.getBookShelfNameTemplate = getBookShelfNameTemplate;
        NativeInitializerWrapper.getTemplateString = getTemplateString;
        NativeInitializerWrapper.getDefaultBookShelfName = getDefaultBookShelfName;
        NativeInitializerWrapper.getDefaultBookShelfSyncId = getDefaultBookShelfSyncId;

        // スマート本棚のセクション
        NativeInitializerWrapper.getSmartShelfSectionNotRead = getSmartShelfSectionNotRead;
        NativeInitializerWrapper.getSmartShelfSectionToday = getSmartShelfSectionToday;
        NativeInitializerWrapper.getSmartShelfSectionWeek = getSmartShelfSectionWeek;
        NativeInitializerWrapper.getSmartShelfSectionMonth = getSmartShelfSectionMonth;
        NativeInitializerWrapper.getSmartShelfYearMonth = getSmartShelfYearMonth;
        NativeInitializerWrapper.getSmartShelfSectionUnknown = getSmartShelfSectionUnknown;
        NativeInitializerWrapper.getSmartShelfTitleNameAthor = getSmartShelfTitleNameAthor;

        // タイトルインデックス
        NativeInitializerWrapper.getTitleIndexAlpA = getTitleIndexAlpA;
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
        NativeInitializerWrapper.getTitleIndexKanaA = getTitleIndexKanaA;
        NativeInitializerWrapper.getTitleIndexKanaKa = getTitleIndexKanaKa;
        NativeInitializerWrapper.getTitleIndexKanaSa = getTitleIndexKanaSa;
        NativeInitializerWrapper.getTitleIndexKanaTa = getTitleIndexKanaTa;
        NativeInitializerWrapper.getTitleIndexKanaNa = getTitleIndexKanaNa;
        NativeInitializerWrapper.getTitleIndexKanaHa = getTitleIndexKanaHa;
        NativeInitializerWrapper.getTitleIndexKanaMa = getTitleIndexKanaMa;
        NativeInitializerWrapper.getTitleIndexKanaYa = getTitleIndexKanaYa;
        NativeInitializerWrapper.getTitleIndexKanaRa = getTitleIndexKanaRa;
        NativeInitializerWrapper.getTitleIndexKanaWa = getTitleIndexKanaWa;
        NativeInitializerWrapper.getTitleIndexAthor = getTitleIndexAthor;

        // 同期・その他
        NativeInitializerWrapper.getSyncDeleteFilePattern = getSyncDeleteFilePattern;
        NativeInitializerWrapper.getdeletePermitDir = getdeletePermitDir;
        NativeInitializerWrapper.getSmartShelfSectionAuthorUnknown = getSmartShelfSectionAuthorUnknown;
        NativeInitializerWrapper.getIsUseGraffiti = getIsUseGraffiti;
        // The annotation directory slot and NetConfigWrapper.freehandDirPath, set later, both come
        // from GetFreehandDirPath, so they always agree.
        NativeInitializerWrapper.getAnnotationDir = GetFreehandDirPath;
        NativeInitializerWrapper.getIsSyncSecret = getIsSyncSecret;
        // Called only after every slot above has been assigned. On the Start path it also comes
        // after the shelf callbacks and the preset list delegate are assigned.
        NativeInitializerWrapper.Initialize();
    }

    /// <summary>
    /// Copies values, not delegates, into NetConfigWrapper, so each value is read once when this
    /// method runs. A setting changed in AppConstants afterwards is not seen until this method runs
    /// again.
    /// </summary>
    private static void RegistInfoUtilsFunctions()
    {
        NetConfigWrapper.AppName = AppConstants.AppName;
        NetConfigWrapper.AppVerison = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        // Both OS strings are read from registry and resource values. Either one can come back as
        // a fallback string rather than real OS data; see the two methods below.
        NetConfigWrapper.OsName = GetOsName();
        NetConfigWrapper.OsVersion = GetOsVersionString();
        NetConfigWrapper.DeviceType = AppConstants.GetDeviceType();
        NetConfigWrapper.Host = AppConstants.GetHost();
        NetConfigWrapper.DownloadHost = AppConstants.GetDownloadHost();
        NetConfigWrapper.Scheme = AppConstants.GetScheme();
        NetConfigWrapper.StoreCommonPath = AppConstants.GetStoreCommonPath();
        NetConfigWrapper.LibraryCommonPath = AppConstants.GetLibraryCommonPath();
        NetConfigWrapper.LibraryBackgroundPath = AppConstants.GetLibraryBackgroundPath();
        NetConfigWrapper.DeviceHeaderName = AppConstants.GetDeviceHeaderName();
        NetConfigWrapper.ExtHeaderName = AppConstants.GetExtHeaderName();
        NetConfigWrapper.ExtHeaderValue = AppConstants.GetExtHeaderValue();
        NetConfigWrapper.UserAgent = AppConstants.GetUserAgent();
        NetConfigWrapper.AppControlPath = AppConstants.GetAppControlPath();

        // API の何らかのバージョンを変更した時には、印刷のAPIバージョンを変えていなくても、設定する！
        // API の'何らかのバージョン'とは、 例えば、
        //   認証 API や 通信 API （ AppConstants の ApiVersion??? のどれか ）など
        // !!!

        NetConfigWrapper.ApiVersionLogin = AppConstants.GetApiVersionLogin();
        NetConfigWrapper.ApiVersionLogout = AppConstants.GetApiVersionLogout();
        NetConfigWrapper.ApiVersionLoginCheck = AppConstants.GetApiVersionLoginCheck();
        NetConfigWrapper.ApiVersionGetMachines = AppConstants.GetApiVersionGetMachines();
        NetConfigWrapper.ApiVersionGetRegisteredMachines = AppConstants.GetApiVersionGetRegisteredMachines();
        NetConfigWrapper.ApiVersionGetDRMServerURL = AppConstants.GetApiVersionGetDRMServerURL();
        NetConfigWrapper.ApiVersionGetDevice = AppConstants.GetApiVersionGetDevice();
        NetConfigWrapper.ApiVersionRegisterDevice = AppConstants.GetApiVersionRegisterDevice();
        NetConfigWrapper.ApiVersionGetSequelPublished = AppConstants.GetApiVersionGetSequelPublished();
        NetConfigWrapper.ApiVersionUpdateSequelPublished = AppConstants.GetApiVersionUpdateSequelPublished();
        NetConfigWrapper.ApiVersionUpdateDigitalized = AppConstants.GetApiVersionUpdateDigitalized();
        NetConfigWrapper.ApiVersionGetNotificationBookList = AppConstants.GetApiVersionGetNotificationBookList();
        NetConfigWrapper.ApiVersionSearchBooks = AppConstants.GetApiVersionSearchBooks();
        NetConfigWrapper.ApiVersionSampleFile = AppConstants.GetApiVersionSampleFile();
        NetConfigWrapper.ApiVersionRegisterRequest = AppConstants.GetApiVersionRegisterRequest();
        NetConfigWrapper.ApiVersionGetMenuList = AppConstants.GetApiVersionGetMenuList();
        NetConfigWrapper.ApiVersiongetListConditions = AppConstants.GetApiVersiongetListConditions();
        NetConfigWrapper.ApiVersionGetRanking = AppConstants.GetApiVersionGetRanking();
        NetConfigWrapper.ApiVersionGetWishList = AppConstants.GetApiVersionGetWishList();
        NetConfigWrapper.ApiVersionGetRecommendBooks = AppConstants.GetApiVersionGetRecommendBooks();
        NetConfigWrapper.ApiVersionGetFeaturedBooks = AppConstants.GetApiVersionGetFeaturedBooks();
        NetConfigWrapper.ApiVersionRegisterBookRating = AppConstants.GetApiVersionRegisterBookRating();
        NetConfigWrapper.ApiVersionGetBookRating = AppConstants.GetApiVersionGetBookRating();
        NetConfigWrapper.ApiVersionAuthStore = AppConstants.GetApiVersionAuthStore();
        NetConfigWrapper.ApiVersionAuthAssertion = AppConstants.GetApiVersionAuthAssertion();
        NetConfigWrapper.ApiVersionCheckContentDownloadable = AppConstants.GetApiVersionCheckContentDownloadable();
        NetConfigWrapper.ApiVersionGetStoreItemDetailUrl = AppConstants.GetApiVersionGetStoreItemDetailUrl();
        NetConfigWrapper.ApiVersionRegisterDummyMember = AppConstants.GetApiVersionRegisterDummyMember();
        NetConfigWrapper.ApiVersionGetShelf = AppConstants.GetApiVersionGetShelf();
        NetConfigWrapper.ApiVersionUpdateShelf = AppConstants.GetApiVersionUpdateShelf();
        NetConfigWrapper.ApiVersionDeleteShelf = AppConstants.GetApiVersionDeleteShelf();
        NetConfigWrapper.ApiVersionGetDeletedShelf = AppConstants.GetApiVersionGetDeletedShelf();
        NetConfigWrapper.ApiVersionGetBook = AppConstants.GetApiVersionGetBook();
        NetConfigWrapper.ApiVersionUpdateBook = AppConstants.GetApiVersionUpdateBook();
        NetConfigWrapper.ApiVersionDeleteBook = AppConstants.GetApiVersionDeleteBook();
        NetConfigWrapper.ApiVersionGetDeletedBook = AppConstants.GetApiVersionGetDeletedBook();
        NetConfigWrapper.ApiVersionGetBookmark = AppConstants.GetApiVersionGetBookmark();
        NetConfigWrapper.ApiVersionUpdateBookmark = AppConstants.GetApiVersionUpdateBookmark();
        NetConfigWrapper.ApiVersionDeleteBookmark = AppConstants.GetApiVersionDeleteBookmark();
        NetConfigWrapper.ApiVersionGetDeletedBookmark = AppConstants.GetApiVersionGetDeletedBookmark();
        NetConfigWrapper.ApiVersionGetAnnotation = AppConstants.GetApiVersionGetAnnotation();
        NetConfigWrapper.ApiVersionUpdateAnnotation = AppConstants.GetApiVersionUpdateAnnotation();
        NetConfigWrapper.ApiVersionDeleteAnnotation = AppConstants.GetApiVersionDeleteAnnotation();
        NetConfigWrapper.ApiVersionGetDeletedAnnotation = AppConstants.GetApiVersionGetDeletedAnnotation();
        NetConfigWrapper.ApiVersionGetSyncRevision = AppConstants.GetApiVersionGetSyncRevision();
        NetConfigWrapper.ApiVersionUploadThumbnail = AppConstants.GetApiVersionUploadThumbnail();
        NetConfigWrapper.ApiVersionCheckThumbnailUpload = AppConstants.GetApiVersionCheckThumbnailUpload();
        NetConfigWrapper.ApiVersionGetBookList = AppConstants.GetApiVersionGetBookList();
        NetConfigWrapper.ApiVersionGetBibliography = AppConstants.GetApiVersionGetBibliography();
        
        NetConfigWrapper.ApiVersionGetAnnotationDeleted = AppConstants.GetApiVersionGetAnnotationDeleted();
        NetConfigWrapper.ApiVersionGetAuthToken = AppConstants.GetApiVersionGetAuthToken();

        // ブロック購入・操作ログ送信
        NetConfigWrapper.ApiVersionReservePurchaseInBulk = AppConstants.GetApiVersionReservePurchaseInBulk();
        NetConfigWrapper.ApiVersionRegisterPurchaseHistoryIAPInBulk = AppConstants.GetApiVersionRegisterPurchaseHistoryIAPInBulk();

        NetConfigWrapper.ApiVersionGetSyncThumbnailUrl = AppConstants.GetApiVersionGetSyncThumbnailUrl();
        NetConfigWrapper.ApiVersionGetStoreThumbnailUrl = AppConstants.GetApiVersionGetStoreThumbnailUrl();

        NetConfigWrapper.ApiVersionSendSecretBookshelfResetMail = AppConstants.GetApiVersionSendSecretBookshelfResetMail();

        // The identity singleton is fetched twice, once for Id and once for Name.
        NetConfigWrapper.MachineId = MachineIdentity.GetInstance().Id;
        NetConfigWrapper.MachineName = MachineIdentity.GetInstance().Name;

        // ブックの紙書籍WebカートURL取得
        NetConfigWrapper.ApiVersionGetBookWebCartUrl = AppConstants.GetApiVersionGetBookWebCartUrl();

        // 予約キャンセルAPI
        NetConfigWrapper.ApiVersionCancelPreorder = AppConstants.GetApiVersionCancelPreorder();

        #region コンテンツ取得処理のID変更対応
        // 条件
        NetConfigWrapper.SafeSearch = false;
        // These three content filters are always switched off here, whatever AppConstants holds.
        NetConfigWrapper.IapFilter = false;
        NetConfigWrapper.ReaderFilter = false;

        // 予約フラグ
        NetConfigWrapper.PreorderFlag = AppConstants.GetPreorderFlag();

        // デバイスコード
        NetConfigWrapper.DeviceCode = AppConstants.GetDeviceCode();

        // ストアID とLocale
        NetConfigWrapper.StoreId = AppConstants.GetStoreId();
        NetConfigWrapper.Locale = AppConstants.GetLocale();

        // ログインURL
        NetConfigWrapper.LoginUrl = AppConstants.GetLoginUrl();

        NetConfigWrapper.SyncType = AppConstants.GetSyncType();
        #endregion // End of コンテンツ取得処理のID変更対応

        // curl の証明書格納パス
        NetConfigWrapper.curlCainfoPath = GetCurlCainfoPath();

        // フリーハンドメモ保存ディレクトリ
        NetConfigWrapper.freehandDirPath = GetFreehandDirPath();
    }

    /// <summary>
    /// Returns a resource fallback string unless Environment.OSVersion can be read. On success, the
    /// result is the version (for example 10.0.19045.0), then a resource string, then the CLR
    /// version from AppConstants, then another resource string.
    /// </summary>
    static public string GetOsVersionString()
    {
        string osVersion = ResourceStrings.GetString(1043350935);

        // Only InvalidOperationException is caught, and then the fallback string set above is
        // kept. Any other exception reaches the caller.
        try
        {
            var version = Environment.OSVersion.Version;

            osVersion = version.ToString() +
                        ResourceStrings.GetString(1043342397) + AppConstants.GetClrVersion() + ResourceStrings.GetString(1043342347);

        }
        catch (InvalidOperationException)
        {
            //何もしない
        }
        return osVersion;

    }
    /// <summary>
    /// レジストリから OS の製品名とバージョンを取り出し文字列を取得するメソッド
    /// </summary>
    public static string GetOsName()
    {
        // Both values are read from the same subkey. The first is required and the second is
        // optional.
        string re1 = ReadRegistryValue(ResourceStrings.GetString(1043351142), ResourceStrings.GetString(1043360886));
        string re2 = ReadRegistryValue(ResourceStrings.GetString(1043351142), ResourceStrings.GetString(1043351131));
        // An empty first value leads to an empty result. Otherwise a resource prefix is added
        // unless the value already starts with a given resource string, and the second value is
        // appended after a separator only when it is not empty.
        if (re1 != String.Empty)
        {
            // プレフィックス：製品名が特定の文字列ではじまるならプレフィックスは無し
            return (re1.StartsWith(ResourceStrings.GetString(1043351082)) ? String.Empty : ResourceStrings.GetString(1043351098))
                    + re1 + (re2 != String.Empty ? ResourceStrings.GetString(1043351049) + re2 : String.Empty);
        }
        return String.Empty;
    }

    /// <summary>
    ///指定したレジストリサブキー内にある指定した名前および種類のキーから値を取得します。
    /// </summary>
    /// <param name="subKey">名前を取得するキーを含んでいるサブキーの名前。</param>
    /// <param name="name">名前を取得するキーの名前。</param>
    public static string ReadRegistryValue(string subKey, string name)
    {
        try
        {
            // Reads only under HKEY_LOCAL_MACHINE, and opens the key read-only because no writable
            // flag is passed.
            RegistryKey sKey = Registry.LocalMachine.OpenSubKey(subKey);
            // A subkey that does not exist gives an empty string, not null.
            if (sKey == null)
            {
                return String.Empty;
            }

            // Any exception, such as a non-string value failing this cast or a lack of registry
            // access, is caught below and gives an empty string.
            return (string)sKey.GetValue(name);
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// BookshelfConfigFileStatusをチェックして、MasterBookshelfからコピーする。
    /// </summary>
    /// <param name="isCopyMasterBookshelf"></param>
    /// <param name="isOnlyCheckBookshelfConfigFile"></param>
    public static void InitializeDataFiles(bool isCopyMasterBookshelf, bool isOnlyCheckBookshelfConfigFile)
    {
        // The status file, if present, holds the base name of the last-used configuration file
        // without its extension. If it is missing, an empty string is returned.
        string bookshelfFileName = GetBookshelfConfigFileStatus();
        Trace.Info(0, ResourceStrings.GetString(1043351057) + bookshelfFileName);

        // ブックシェルフの設定ファイルが存在しない場合は作成する
        if (!string.IsNullOrEmpty(bookshelfFileName) && !isCopyMasterBookshelf)
        {
            // Path of a saved configuration: the data folder, the name from the status file and
            // the bookshelf extension. It is used only when a name was stored and the caller did
            // not ask for the master copy.
            CreateBookshelfConfigFile(Path.Combine
                                    (
                                        Path.GetDirectoryName(AppConstants.GetTwoBookshelfPath()),
                                        bookshelfFileName + AppConstants.GetBookshelfExt()));
        }
        else
        {
            // This path is taken when no name is stored or isCopyMasterBookshelf is true, and
            // falls back to the initial bookshelf path.
            CreateBookshelfConfigFile(AppConstants.GetInitialBookshelfPath());
        }

        // Repositories are registered on every call unless only a file check was requested. This
        // happens even when the file chosen above was already the active one.
        if (isOnlyCheckBookshelfConfigFile == false)
        {
            ViewModelLocator.RegisterRepositories();
        }
    }

    /// <summary>
    /// Returns the whole text of the status file unchanged, with no trimming. A trailing newline in
    /// the file would therefore become part of the file name built from it.
    /// </summary>
    private static string GetBookshelfConfigFileStatus()
    {
        if (File.Exists(AppConstants.GetBookshelfConfigStatusPath()))
        {
            return File.ReadAllText(AppConstants.GetBookshelfConfigStatusPath());
        }
        return string.Empty;
    }

    private static string GetBookshelfConfigFileName(string storeId)
    {
        // MD5 of the header followed by the store id, plus the bookshelf extension. Each store id
        // thus maps to its own file in the data folder.
        string md5 = GetMD5Hash(storeId, AppConstants.GetConfigFileHeader()) + AppConstants.GetBookshelfExt();
        return Path.Combine(Path.GetDirectoryName(AppConstants.GetTwoBookshelfPath()), md5);
    }

    /// <summary>
    /// Checks only whether the hashed file exists. It neither creates the file nor changes the
    /// active path.
    /// </summary>
    public static bool IsDataFileMissing(string storeId)
    {
        if (File.Exists(GetBookshelfConfigFileName(storeId)))
        {
            return false;
        }
        return true;
    }

    public static void ApplyDataFile(string storeId)
    {
        // Repositories are registered again only when the call actually switched the active path.
        // Reapplying the store that is already active does nothing else.
        if (CreateBookshelfConfigFile(GetBookshelfConfigFileName(storeId)))
        {
            ViewModelLocator.RegisterRepositories();
        }
    }

    /// <summary>
    /// Switches the active file like ApplyDataFile, but never registers repositories. The caller
    /// must do that if it needs them.
    /// </summary>
    public static void SelectDataFile(string storeId, bool useInitialBookshelf)
    {
        // The initial bookshelf takes priority, and the store id is then ignored.
        if (useInitialBookshelf)
        {
            CreateBookshelfConfigFile(AppConstants.GetInitialBookshelfPath());
            return;
        }
        CreateBookshelfConfigFile(GetBookshelfConfigFileName(storeId));
    }

    /// <summary>
    /// Makes the given path the active bookshelf and returns true only when it was not active
    /// already. The "create" in the name applies only when the target file does not exist yet.
    /// </summary>
    private static bool CreateBookshelfConfigFile(string BookshelfPath)
    {
        Trace.Info(0, ResourceStrings.GetString(1043351243) + BookshelfPath);

        bool isFirstLoad = false ;

        // The comparison ignores case, so the same path in different letter case counts as already
        // active and nothing is done.
        if (string.Compare(BookshelfPath, AppConstants.GetActiveBookshelfPath(), true) != 0)
        {
			// An existing file is kept as it is. Only a missing file is filled with a copy of the
			// master bookshelf, and the overwrite flag matters only if the file appears between
			// this check and the copy.
			if (!File.Exists(BookshelfPath))
            {
				File.Copy(AppConstants.GetMasterBookshelfPath(), BookshelfPath, true);
            }

            // The active path changes only after the file is known to exist, so the active path
            // does not point to a file that was never created unless the copy throws first.
            AppConstants.SetEnvPath(BookshelfPath);

            isFirstLoad = true ;
        }

        Trace.Info(0, ResourceStrings.GetString(1043351179) + BookshelfPath);

        return isFirstLoad;
    }

    /// <summary>
    /// The hash covers the UTF-8 bytes of the header followed by the value. BitConverter.ToString
    /// writes the 16 hash bytes as hyphen-separated hex pairs, for example "9e-10-7d-…", 47
    /// characters in all, and the result is lowercased.
    /// </summary>
    private static string GetMD5Hash(string value, string header)
    {
        byte[] data = Encoding.UTF8.GetBytes(header + value);
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(data);
        md5.Clear();
        return BitConverter.ToString(hash).ToLower();
    }

    #region テンプレート文字列

    private static string getBookShelfNameTemplate()
    {
        return ResourceStrings.GetString(1043351365);
    }

    private static string getShelfNameTemplate()
    {
        // Built from the same resource id as getTemplateString, so the result is the localized
        // default-shelf name followed by the plain template string.
        return GarbeLia.Properties.Resources.NameOfDefaultshelf + ResourceStrings.GetString(1043351382);
    }

    private static string getTemplateString()
    {
        return ResourceStrings.GetString(1043351382);
    }

    private static string getDefaultBookShelfName()
    {
        return GarbeLia.Properties.Resources.NameOfDefaultBookshelf;
    }

    private static string getDefaultBookShelfSyncId()
    {
        return ResourceStrings.GetString(1043351389);
    }

    private static string getSmartShelfSectionUnknown()
    {
        return ResourceStrings.GetString(1043351333);
    }

    private static string getSmartShelfSectionNotRead()
    {
        return ResourceStrings.GetString(1043351346);
    }

    private static string getSmartShelfSectionToday()
    {
        return ResourceStrings.GetString(1043351359);
    }

    private static string getSmartShelfSectionWeek()
    {
        return ResourceStrings.GetString(1043351300);
    }

    private static string getSmartShelfSectionMonth()
    {
        return ResourceStrings.GetString(1043351317);
    }

    private static string getSmartShelfTitleNameAthor()
    {
        return ResourceStrings.GetString(1043351526);
    }

    private static string getSmartShelfYearMonth()
    {
        return ResourceStrings.GetString(1043351537);
    }

    /// <summary>
    /// Each title-index getter returns one fixed resource string that never changes; the order
    /// follows the slot assignments in RegistUtilityFunctions.
    /// </summary>
    private static string getTitleIndexAlpA() { return ResourceStrings.GetString(1043351494); }
    private static string getTitleIndexAlpB() { return ResourceStrings.GetString(1043351502); }
    private static string getTitleIndexAlpC() { return ResourceStrings.GetString(1043351510); }
    private static string getTitleIndexAlpD() { return ResourceStrings.GetString(1043351518); }
    private static string getTitleIndexAlpE() { return ResourceStrings.GetString(1043351462); }
    private static string getTitleIndexAlpF() { return ResourceStrings.GetString(1043351470); }
    private static string getTitleIndexAlpG() { return ResourceStrings.GetString(1043351478); }
    private static string getTitleIndexAlpH() { return ResourceStrings.GetString(1043351486); }
    private static string getTitleIndexAlpI() { return ResourceStrings.GetString(1043351430); }
    private static string getTitleIndexAlpJ() { return ResourceStrings.GetString(1043351438); }
    private static string getTitleIndexAlpK() { return ResourceStrings.GetString(1043351446); }
    private static string getTitleIndexAlpL() { return ResourceStrings.GetString(1043351454); }
    private static string getTitleIndexAlpM() { return ResourceStrings.GetString(1043349606); }
    private static string getTitleIndexAlpN() { return ResourceStrings.GetString(1043349614); }
    private static string getTitleIndexAlpO() { return ResourceStrings.GetString(1043349622); }
    private static string getTitleIndexAlpP() { return ResourceStrings.GetString(1043349630); }
    private static string getTitleIndexAlpQ() { return ResourceStrings.GetString(1043349574); }
    private static string getTitleIndexAlpR() { return ResourceStrings.GetString(1043349582); }
    private static string getTitleIndexAlpS() { return ResourceStrings.GetString(1043349590); }
    private static string getTitleIndexAlpT() { return ResourceStrings.GetString(1043349598); }
    private static string getTitleIndexAlpU() { return ResourceStrings.GetString(1043349542); }
    private static string getTitleIndexAlpV() { return ResourceStrings.GetString(1043349550); }
    private static string getTitleIndexAlpW() { return ResourceStrings.GetString(1043349558); }
    private static string getTitleIndexAlpX() { return ResourceStrings.GetString(1043349566); }
    private static string getTitleIndexAlpY() { return ResourceStrings.GetString(1043349510); }
    private static string getTitleIndexAlpZ() { return ResourceStrings.GetString(1043349518); }

    /// <summary>
    /// The ten kana-row getters work the same way as the Latin ones.
    /// </summary>
    private static string getTitleIndexKanaA() { return ResourceStrings.GetString(1043349526); }
    private static string getTitleIndexKanaKa() { return ResourceStrings.GetString(1043349533); }
    private static string getTitleIndexKanaSa() { return ResourceStrings.GetString(1043349732); }
    private static string getTitleIndexKanaTa() { return ResourceStrings.GetString(1043349747); }
    private static string getTitleIndexKanaNa() { return ResourceStrings.GetString(1043349754); }
    private static string getTitleIndexKanaHa() { return ResourceStrings.GetString(1043349697); }
    private static string getTitleIndexKanaMa() { return ResourceStrings.GetString(1043349704); }
    private static string getTitleIndexKanaYa() { return ResourceStrings.GetString(1043349719); }
    private static string getTitleIndexKanaRa() { return ResourceStrings.GetString(1043349726); }
    private static string getTitleIndexKanaWa() { return ResourceStrings.GetString(1043349669); }

    private static string getTitleIndexAthor()
    {
        return ResourceStrings.GetString(1043349676);
    }

    private static string getSmartShelfSectionAuthorUnknown()
    {
        return ResourceStrings.GetString(1043349684);
    }

    #endregion テンプレート文字列

    /// <summary>
    /// 通常版用
    /// </summary>
    private static PresetSmartBookShelfWrapper[] getPresetSmartBookShelf_LIST()
    {
        // A null list from the repository is returned as null, not as an empty array. Callers on
        // the native side see the two cases differently.
        List<PresetSmartBookShelfWrapper> retList = PresetShelfRepository.GetPresetSmartBookShelfList();
        if (retList == null)
	    {
            return null;
	    }
        else
	    {
            return retList.ToArray();
	    }
    }

    private static PresetSmartBookShelfWrapper[] getPresetSmartBookShelf_LIST2()
    {
        // Always returns an empty array, never null. This is the preset list used by StartMinimal.
        List<PresetSmartBookShelfWrapper> retList = new List<PresetSmartBookShelfWrapper>(0);
        return retList.ToArray();
    }

    /// <summary>
    /// Falls back to the constant empty background when no service is set. Otherwise it asks the
    /// service for the default shelf's data.
    /// </summary>
    private static BookShelfBackgroundDataWrapper getDefaultBookShelfCreateBackground()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateBackground2();
        }
        
        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        // The layout out-value is thrown away here. A layout request makes its own, separate call
        // to the service.
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_DEFAULT, out bookShelfBackgroundData, out cliType);
        return bookShelfBackgroundData;
    }

    /// <summary>
    /// Same query as the default background getter, but it returns the layout. When no service is
    /// set it returns CLI_COVER.
    /// </summary>
    private static CLI_BOOKSHELF_DISPLAY_TYPE getDefaultBookShelfCreateLayout()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateLayout2();
        }

        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_DEFAULT, out bookShelfBackgroundData, out cliType);
        return cliType;
    }

    /// <summary>
    /// Same pattern as the default getters, with the normal shelf name as the key.
    /// </summary>
    private static BookShelfBackgroundDataWrapper getNormalBookShelfCreateBackground()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateBackground2();
        }
        
        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_NORMAL, out bookShelfBackgroundData, out cliType);
        return bookShelfBackgroundData;
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE getNormalBookShelfCreateLayout()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateLayout2();
        }

        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_NORMAL, out bookShelfBackgroundData, out cliType);
        return cliType;
    }

    /// <summary>
    /// Same pattern again, with the smart shelf name as the key.
    /// </summary>
    private static BookShelfBackgroundDataWrapper getSmartBookShelfCreateBackground()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateBackground2();
        }
        
        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_SMART, out bookShelfBackgroundData, out cliType);
        return bookShelfBackgroundData;
    }

    private static CLI_BOOKSHELF_DISPLAY_TYPE getSmartBookShelfCreateLayout()
    {
        if (_DialogServices == null)
        {
            return getDefaultBookShelfCreateLayout2();
        }

        BookShelfBackgroundDataWrapper bookShelfBackgroundData = null;
        CLI_BOOKSHELF_DISPLAY_TYPE cliType;
        _DialogServices.TryGetBackgroundData(BookShelfName.BOOKSHELF_NAME_SMART, out bookShelfBackgroundData, out cliType);
        return cliType;
    }

    // Little Reader用
    private static BookShelfBackgroundDataWrapper getDefaultBookShelfCreateBackground2()
    {
        // A new, default-constructed wrapper is returned on each call, so callers never share an
        // instance.
        return new BookShelfBackgroundDataWrapper();
    }
    // Little Reader用
    private static CLI_BOOKSHELF_DISPLAY_TYPE getDefaultBookShelfCreateLayout2()
    {
        // CLI_COVER is the one fixed layout for the minimal path and for any getter called while
        // no service is set.
        return CLI_BOOKSHELF_DISPLAY_TYPE.CLI_COVER;
    }

    /// <summary>
    /// curlの証明書格納パス
    /// </summary>
    private static string GetCurlCainfoPath()
    {
        // exeファイルが格納されているフォルダパス
        string execDirPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        // 証明書のパスを作成する
        string certFilePath = System.IO.Path.Combine(execDirPath, AppConstants.GetCurlCertFilePath());

        // The certificate path from AppConstants is combined with the folder of the executing
        // assembly. If that path is already absolute, Path.Combine returns it unchanged.
        return certFilePath;
    }


    private static bool getIsUseGraffiti()
    {
        return AppConstants.IsUseGraffiti();
    }


    // フリーハンドメモ保存ディレクトリ取得
    private static string GetFreehandDirPath()
    {
        return AppConstants.GetFreehandMemoSaveDir();
    }

    private static bool getIsSyncSecret()
        {
        return AppConstants.IsSyncSecret();
        }

    #region Private Method

    #region 共通系

    /// <summary>
    /// Mode L is checked before mode M, so if both report true the L retry pattern is returned. If
    /// neither holds, the default pattern is returned.
    /// </summary>
    private static CLI_SYNC_DELETEFILE_PATTERN getSyncDeleteFilePattern()
    {
        if (AppConstants.IsModeL())
        {
            return CLI_SYNC_DELETEFILE_PATTERN.CLI_SYNC_DELETEFILE_L_RETRY;
        }
        else if (AppConstants.IsModeM())
        {
            return CLI_SYNC_DELETEFILE_PATTERN.CLI_SYNC_DELETEFILE_M_LIMIT;
        }

        return CLI_SYNC_DELETEFILE_PATTERN.CLI_SYNC_DELETEFILE_DEFAULT;
    }

    // 削除可能な場所は指定しない
    private static String getdeletePermitDir()
    {
        // Null is passed through to the native slot as the value for this setting.
        return null;
    }

    #endregion 共通系

    #endregion // Private Method
}
