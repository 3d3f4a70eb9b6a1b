/*
 * Supplies the folder paths, file names and server settings that the viewer reads through
 * AppConstants' static members. Names and folders derive from the assembly name, the Windows user
 * name and the per-user local application data folder, so two users on one machine get separate
 * folders, mutexes and IPC ports. Server values are looked up by the member's own name through
 * nameof, so renaming a member changes the key it reads. The active bookshelf path is shared
 * static state: until SetEnvPath runs, GetActiveBookshelfPath and GetMessenger return null.
 */
using System;
using System.Configuration;
using System.IO;

/// <summary>
/// The values that AppConstants' callers read and the first commit does not hold. Folders and file
/// names lie under the user's application data; the store servers' values (hosts, paths, API
/// versions, keys, switches) are the product's own and not in the tree, so they are read from the
/// program's configuration file (appSettings, by member name) and are null or off when unset; a
/// switch whose off state would skip a licence check is on when unset.
/// </summary>
internal sealed partial class AppConstants {
    /// <summary>
    /// None is 0, so a FlagMode field holds None until SetState is called with StartUp.
    /// </summary>
    public enum FlagMode {
        None,
        StartUp
    }

    public sealed partial class FeatureFlag {
        /// <summary>
        /// The two private overloads are chosen by argument type: a bool sets only _state, a
        /// FlagMode sets only _mode, and neither changes the other field.
        /// </summary>
        private void SetState(bool state) {
            this._state = state;
        }

        private void SetState(FlagMode mode) {
            this._mode = mode;
        }
    }

    /// <summary>Composition (the feature flags) is available on Windows NT only.</summary>
    public static bool IsCompositionSupported() {
        // Checks only the platform family, not the version, so any NT-based Windows gives true and
        // Win32Windows, Unix or MacOSX give false.
        return Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    /// <summary>
    /// Null until SetEnvPath runs. It is shared by every caller of GetActiveBookshelfPath and
    /// GetMessenger, and its path is never checked for existence.
    /// </summary>
    private static string envPath;

    /// <summary>
    /// Takes the name of the assembly that holds AppConstants, not of the running executable; it
    /// feeds UserPath, the mutex, the IPC port and ACCOUNT_MID_DIRNAME.
    /// </summary>
    public static string GetAppFolderName() { return typeof(AppConstants).Assembly.GetName().Name; }

    /// <summary>
    /// A fixed name that does not follow the assembly name, unlike GetAppFolderName.
    /// </summary>
    public static string GetVendorFolderName() { return "GarbeLia"; }

    /// <summary>
    /// Rebuilt on every read by joining the per-user local application data folder with the
    /// assembly name, so each Windows user gets a separate tree.
    /// </summary>
    private static string UserPath {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetAppFolderName()); }
    }

    public static string LogPath() { return Path.Combine(UserPath, "Log"); }

    public static string LogPrefixName() { return "trace"; }

    /// <summary>
    /// Returns an extension only, with no prefix or folder.
    /// </summary>
    public static string LogFileName() { return ".log"; }

    public static string ReportLogFileName() { return "report.xml"; }

    /// <summary>The viewer's own single-instance mutex, one per Windows user.</summary>
    public static string GetMutexName() { return GetAppFolderName() + "-mutex-" + Environment.UserName; }

    /// <summary>The sync host (016, assembly GarbeLia) and the mutex it holds while it runs.</summary>
    public static string GetServerExeName() { return "GarbeLia.exe"; }

    /// <summary>
    /// Fixes the host's assembly name where GetMutexName uses this one's; for the Windows user
    /// user1 it gives GarbeLia-mutex-user1, so the name differs per user.
    /// </summary>
    public static string GetServerMutexName() { return "GarbeLia-mutex-" + Environment.UserName; }

    /// <summary>The IPC port on which the viewer serves its book guide to other processes.</summary>
    public static string GetChannelName() { return GetAppFolderName() + "-" + Environment.UserName; }

    /// <summary>The library database that the repositories open: the active bookshelf file.</summary>
    public static string GetMessenger() { return GetActiveBookshelfPath(); }

    /// <summary>
    /// This and the next five names are bare names, not joined to UserPath the way LogPath or
    /// GetFreehandMemoSaveDir are.
    /// </summary>
    public static string GetSubDirStorage() { return "Storage"; }

    public static string GetResourceFolder() { return "Resource"; }

    public static string GetSettingFolder() { return "Setting"; }

    public static string GetFormatSettingFileName() { return "format.xml"; }

    public static string GetCommonSettingFileName() { return "common.xml"; }

    public static string GetLocalStorageFolderName() { return "LocalStorage"; }

    public static string GetFreehandMemoSaveDir() { return Path.Combine(UserPath, "Graffiti"); }

    /// <summary>
    /// A relative name, so file APIs given it as is resolve it against the process's current
    /// directory.
    /// </summary>
    public static string GetCurlCertFilePath() { return "cacert.pem"; }

    /// <summary>
    /// Lies in the same Bookshelf folder as the master, initial and status files.
    /// </summary>
    public static string GetTwoBookshelfPath() { return Path.Combine(UserPath, "Bookshelf", "bookshelf.db"); }

    /// <summary>
    /// Builds both the master and the initial file names, so changing it renames both.
    /// </summary>
    public static string GetBookshelfExt() { return ".db"; }

    /// <summary>
    /// The empty bookshelf that a new one is copied from; opening a wrapper on a path creates the
    /// schema there.
    /// </summary>
    public static string GetMasterBookshelfPath() {
        // Checks only that the file exists; an existing master is returned as is, whatever it
        // holds.
        string path = Path.Combine(UserPath, "Bookshelf", "master" + GetBookshelfExt());
        if (!File.Exists(path)) {
            // Creates the Bookshelf folder first; CreateDirectory succeeds without change when the
            // folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The wrapper is disposed at once, since only the file it leaves behind is needed and
            // no handle should stay open on it.
            using (new Info.GarbeLia.Database.CommonDatabaseWrapper(path)) { }
        }
        return path;
    }

    /// <summary>
    /// Only builds the path; unlike the master file, nothing is created here.
    /// </summary>
    public static string GetInitialBookshelfPath() { return Path.Combine(UserPath, "Bookshelf", "initial" + GetBookshelfExt()); }

    public static string GetBookshelfConfigStatusPath() { return Path.Combine(UserPath, "Bookshelf", "status.txt"); }

    /// <summary>The bookshelf database in use; SetEnvPath records it.</summary>
    public static string GetActiveBookshelfPath() { return envPath; }

    /// <summary>
    /// No check is made. A null argument returns the class to the unset state, and the stored value
    /// is read back on every later call.
    /// </summary>
    public static void SetEnvPath(string path) { envPath = path; }

    public static string GetClrVersion() { return Environment.Version.ToString(); }

    /// <summary>
    /// Read through the MachineIdentity singleton on each call.
    /// </summary>
    public static string GetMachineUid() { return MachineIdentity.GetInstance().Id; }

    /// <summary>
    /// Static readonly fields are set once when the class is initialized, so unlike the methods
    /// they fix the assembly name and UserPath at that moment.
    /// </summary>
    public static readonly string ACCOUNT_MID_DIRNAME = GetAppFolderName();

    public static readonly string ACCOUNT_DEFAULT_DOWNLOAD_PATH = Path.Combine(UserPath, "Books");

    /// <summary>
    /// Sits directly in UserPath, beside the Log and Graffiti folders.
    /// </summary>
    public static readonly string ACCOUNT_LASTLOGIN_FILEPATH = Path.Combine(UserPath, "lastlogin.dat");

    public static readonly string ACCOUNT_LASTLOGIN_KEYNAME = "lastlogin";

    public static readonly string APS_DOWNLOAD_FOLDERNAME = "Download";

    /// <summary>
    /// An unset value gives 0. A non-numeric value makes int.Parse throw during static
    /// initialization, which surfaces as a TypeInitializationException on the first use of
    /// AppConstants.
    /// </summary>
    public static readonly int APS_FREEPLAN_OFFLINECHECK_LIMITDAY = int.Parse(Setting(nameof(APS_FREEPLAN_OFFLINECHECK_LIMITDAY)) ?? "0");

    /// <summary>
    /// Parsed on every call, so a non-numeric setting throws FormatException here rather than at
    /// class load; an unset value yields 0.
    /// </summary>
    public static int GetDeviceType() { return int.Parse(Setting(nameof(GetDeviceType)) ?? "0"); }

    public static int GetSyncType() { return int.Parse(Setting(nameof(GetSyncType)) ?? "0"); }

    /// <summary>
    /// Null for a missing key. ConfigurationManager caches the loaded appSettings, so edits to the
    /// config file during a run are not seen unless the section is refreshed.
    /// </summary>
    private static string Setting(string name) { return ConfigurationManager.AppSettings[name]; }

    /// <summary>
    /// Only the text true, in any letter case, turns a flag on; unset, empty, 1 or yes all read as
    /// off. GetEmptyVersionAsExcluded inverts this test, so it is on unless the text is false.
    /// </summary>
    private static bool Flag(string name) { return string.Equals(Setting(name), "true", StringComparison.OrdinalIgnoreCase); }

    /// <summary>On unless set to false, so the sample check asks the server.</summary>
    public static bool GetEmptyVersionAsExcluded() { return !string.Equals(Setting(nameof(GetEmptyVersionAsExcluded)), "false", StringComparison.OrdinalIgnoreCase); }
    /// <summary>
    /// This flag and those below read a key of the member's own name and are off when unset.
    /// </summary>
    public static bool IsLicensePathAvailable() { return Flag(nameof(IsLicensePathAvailable)); }
    public static bool GetPreorderFlag() { return Flag(nameof(GetPreorderFlag)); }
    /// <summary>
    /// Separate from GraffitiIsAllowed; each reads its own key.
    /// </summary>
    public static bool IsUseGraffiti() { return Flag(nameof(IsUseGraffiti)); }
    public static bool IsSyncSecret() { return Flag(nameof(IsSyncSecret)); }
    /// <summary>
    /// Read from separate keys, so both modes can be on at once; nothing here makes them exclusive.
    /// </summary>
    public static bool IsModeL() { return Flag(nameof(IsModeL)); }
    public static bool IsModeM() { return Flag(nameof(IsModeM)); }
    public static bool YuMinIsVisible() { return Flag(nameof(YuMinIsVisible)); }
    public static bool EpubEmbeddedFontIsVisible() { return Flag(nameof(EpubEmbeddedFontIsVisible)); }
    public static bool CopyIsPermitted() { return Flag(nameof(CopyIsPermitted)); }
    public static bool PinchPageScaleSettingIsAllowed() { return Flag(nameof(PinchPageScaleSettingIsAllowed)); }
    public static bool EnergySaveModeIsAllowed() { return Flag(nameof(EnergySaveModeIsAllowed)); }
    public static bool GraffitiIsAllowed() { return Flag(nameof(GraffitiIsAllowed)); }
    public static bool BookInfoIsAllowed() { return Flag(nameof(BookInfoIsAllowed)); }

    /// <summary>
    /// These getters return the raw setting or null, with no trimming or default, so a URL built
    /// from GetScheme, GetHost and a path needs all of them set.
    /// </summary>
    public static string GetUserAgent() { return Setting(nameof(GetUserAgent)); }
    public static string GetHttpCustomHeaderKey() { return Setting(nameof(GetHttpCustomHeaderKey)); }
    public static string GetHttpCustomHeaderValue() { return Setting(nameof(GetHttpCustomHeaderValue)); }
    public static string GetServicePathSegment() { return Setting(nameof(GetServicePathSegment)); }
    public static string GetHost() { return Setting(nameof(GetHost)); }
    /// <summary>
    /// Has its own key, so downloads can use a host other than the one GetHost returns.
    /// </summary>
    public static string GetDownloadHost() { return Setting(nameof(GetDownloadHost)); }
    public static string GetScheme() { return Setting(nameof(GetScheme)); }
    public static string GetStoreCommonPath() { return Setting(nameof(GetStoreCommonPath)); }
    public static string GetLibraryCommonPath() { return Setting(nameof(GetLibraryCommonPath)); }
    public static string GetLibraryBackgroundPath() { return Setting(nameof(GetLibraryBackgroundPath)); }
    public static string GetDeviceHeaderName() { return Setting(nameof(GetDeviceHeaderName)); }
    public static string GetExtHeaderName() { return Setting(nameof(GetExtHeaderName)); }
    public static string GetExtHeaderValue() { return Setting(nameof(GetExtHeaderValue)); }
    public static string GetAppControlPath() { return Setting(nameof(GetAppControlPath)); }
    public static string GetDeviceCode() { return Setting(nameof(GetDeviceCode)); }
    public static string GetStoreId() { return Setting(nameof(GetStoreId)); }
    public static string GetLocale() { return Setting(nameof(GetLocale)); }
    public static string GetLoginUrl() { return Setting(nameof(GetLoginUrl)); }
    public static string GetConfigFileHeader() { return Setting(nameof(GetConfigFileHeader)); }
    public static string GetViewerCode() { return Setting(nameof(GetViewerCode)); }
    public static string GetViewerPassword() { return Setting(nameof(GetViewerPassword)); }
    public static string GetBlogInputUrl() { return Setting(nameof(GetBlogInputUrl)); }
    public static string GetOsPid() { return Setting(nameof(GetOsPid)); }
    public static string GetActivationKey() { return Setting(nameof(GetActivationKey)); }
    public static string GetProductCode() { return Setting(nameof(GetProductCode)); }

    /// <summary>
    /// Each API version is keyed by the full member name; the login version, for example, is read
    /// from the key GetApiVersionLogin.
    /// </summary>
    public static string GetApiVersionAuthAssertion() { return Setting(nameof(GetApiVersionAuthAssertion)); }
    public static string GetApiVersionAuthStore() { return Setting(nameof(GetApiVersionAuthStore)); }
    public static string GetApiVersionCancelPreorder() { return Setting(nameof(GetApiVersionCancelPreorder)); }
    public static string GetApiVersionCheckContentDownloadable() { return Setting(nameof(GetApiVersionCheckContentDownloadable)); }
    public static string GetApiVersionCheckThumbnailUpload() { return Setting(nameof(GetApiVersionCheckThumbnailUpload)); }
    public static string GetApiVersionDeleteAnnotation() { return Setting(nameof(GetApiVersionDeleteAnnotation)); }
    public static string GetApiVersionDeleteBook() { return Setting(nameof(GetApiVersionDeleteBook)); }
    public static string GetApiVersionDeleteBookmark() { return Setting(nameof(GetApiVersionDeleteBookmark)); }
    public static string GetApiVersionDeleteShelf() { return Setting(nameof(GetApiVersionDeleteShelf)); }
    public static string GetApiVersionGetAnnotation() { return Setting(nameof(GetApiVersionGetAnnotation)); }
    public static string GetApiVersionGetAnnotationDeleted() { return Setting(nameof(GetApiVersionGetAnnotationDeleted)); }
    public static string GetApiVersionGetAuthToken() { return Setting(nameof(GetApiVersionGetAuthToken)); }
    public static string GetApiVersionGetBibliography() { return Setting(nameof(GetApiVersionGetBibliography)); }
    public static string GetApiVersionGetBook() { return Setting(nameof(GetApiVersionGetBook)); }
    public static string GetApiVersionGetBookList() { return Setting(nameof(GetApiVersionGetBookList)); }
    public static string GetApiVersionGetBookRating() { return Setting(nameof(GetApiVersionGetBookRating)); }
    public static string GetApiVersionGetBookWebCartUrl() { return Setting(nameof(GetApiVersionGetBookWebCartUrl)); }
    public static string GetApiVersionGetBookmark() { return Setting(nameof(GetApiVersionGetBookmark)); }
    public static string GetApiVersionGetDRMServerURL() { return Setting(nameof(GetApiVersionGetDRMServerURL)); }
    public static string GetApiVersionGetDeletedAnnotation() { return Setting(nameof(GetApiVersionGetDeletedAnnotation)); }
    public static string GetApiVersionGetDeletedBook() { return Setting(nameof(GetApiVersionGetDeletedBook)); }
    public static string GetApiVersionGetDeletedBookmark() { return Setting(nameof(GetApiVersionGetDeletedBookmark)); }
    public static string GetApiVersionGetDeletedShelf() { return Setting(nameof(GetApiVersionGetDeletedShelf)); }
    public static string GetApiVersionGetDevice() { return Setting(nameof(GetApiVersionGetDevice)); }
    public static string GetApiVersionGetFeaturedBooks() { return Setting(nameof(GetApiVersionGetFeaturedBooks)); }
    public static string GetApiVersionGetMachines() { return Setting(nameof(GetApiVersionGetMachines)); }
    public static string GetApiVersionGetMenuList() { return Setting(nameof(GetApiVersionGetMenuList)); }
    public static string GetApiVersionGetNotificationBookList() { return Setting(nameof(GetApiVersionGetNotificationBookList)); }
    public static string GetApiVersionGetRanking() { return Setting(nameof(GetApiVersionGetRanking)); }
    public static string GetApiVersionGetRecommendBooks() { return Setting(nameof(GetApiVersionGetRecommendBooks)); }
    public static string GetApiVersionGetRegisteredMachines() { return Setting(nameof(GetApiVersionGetRegisteredMachines)); }
    public static string GetApiVersionGetSequelPublished() { return Setting(nameof(GetApiVersionGetSequelPublished)); }
    public static string GetApiVersionGetShelf() { return Setting(nameof(GetApiVersionGetShelf)); }
    public static string GetApiVersionGetStoreItemDetailUrl() { return Setting(nameof(GetApiVersionGetStoreItemDetailUrl)); }
    public static string GetApiVersionGetStoreThumbnailUrl() { return Setting(nameof(GetApiVersionGetStoreThumbnailUrl)); }
    public static string GetApiVersionGetSyncRevision() { return Setting(nameof(GetApiVersionGetSyncRevision)); }
    public static string GetApiVersionGetSyncThumbnailUrl() { return Setting(nameof(GetApiVersionGetSyncThumbnailUrl)); }
    public static string GetApiVersionGetWishList() { return Setting(nameof(GetApiVersionGetWishList)); }
    public static string GetApiVersionLogin() { return Setting(nameof(GetApiVersionLogin)); }
    public static string GetApiVersionLoginCheck() { return Setting(nameof(GetApiVersionLoginCheck)); }
    public static string GetApiVersionLogout() { return Setting(nameof(GetApiVersionLogout)); }
    public static string GetApiVersionRegisterBookRating() { return Setting(nameof(GetApiVersionRegisterBookRating)); }
    public static string GetApiVersionRegisterDevice() { return Setting(nameof(GetApiVersionRegisterDevice)); }
    public static string GetApiVersionRegisterDummyMember() { return Setting(nameof(GetApiVersionRegisterDummyMember)); }
    public static string GetApiVersionRegisterPurchaseHistoryIAPInBulk() { return Setting(nameof(GetApiVersionRegisterPurchaseHistoryIAPInBulk)); }
    public static string GetApiVersionRegisterRequest() { return Setting(nameof(GetApiVersionRegisterRequest)); }
    public static string GetApiVersionReservePurchaseInBulk() { return Setting(nameof(GetApiVersionReservePurchaseInBulk)); }
    public static string GetApiVersionSampleFile() { return Setting(nameof(GetApiVersionSampleFile)); }
    public static string GetApiVersionSearchBooks() { return Setting(nameof(GetApiVersionSearchBooks)); }
    public static string GetApiVersionSendSecretBookshelfResetMail() { return Setting(nameof(GetApiVersionSendSecretBookshelfResetMail)); }
    public static string GetApiVersionUpdateAnnotation() { return Setting(nameof(GetApiVersionUpdateAnnotation)); }
    public static string GetApiVersionUpdateBook() { return Setting(nameof(GetApiVersionUpdateBook)); }
    public static string GetApiVersionUpdateBookmark() { return Setting(nameof(GetApiVersionUpdateBookmark)); }
    public static string GetApiVersionUpdateDigitalized() { return Setting(nameof(GetApiVersionUpdateDigitalized)); }
    public static string GetApiVersionUpdateSequelPublished() { return Setting(nameof(GetApiVersionUpdateSequelPublished)); }
    public static string GetApiVersionUpdateShelf() { return Setting(nameof(GetApiVersionUpdateShelf)); }
    public static string GetApiVersionUploadThumbnail() { return Setting(nameof(GetApiVersionUploadThumbnail)); }
    /// <summary>
    /// Its key keeps the lower-case segment of the member name, GetApiVersiongetListConditions,
    /// since nameof copies the name exactly as written.
    /// </summary>
    public static string GetApiVersiongetListConditions() { return Setting(nameof(GetApiVersiongetListConditions)); }
}
