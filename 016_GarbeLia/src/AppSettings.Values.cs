/*
 * Supplies AppSettings with fixed names and folder paths, two static database-path fields, feature
 * toggles and configuration-file lookups. Every folder and named object is built from
 * GetApplicationName, so the assembly name decides both the folder under local application data
 * and the names of the per-user mutex and event. SetActiveDbPath records the active database in
 * current.txt, while SetDatabasePath only changes the in-memory fields. Each lookup passes the
 * nameof of its own method as the key, so renaming a method also renames the key it reads. The int
 * and long getters throw on text that does not parse.
 */
using System;
using System.Configuration;
using System.IO;

/// <summary>
/// The settings that AppSettings' callers read and the first commit does not hold. Folders and
/// file names lie under the user's local application data; the store servers' values (host,
/// paths, API versions, switches) are the product's own and not in the tree, so they are read from
/// the program's configuration file (appSettings, by member name) and are null or off when unset.
/// </summary>
internal sealed partial class AppSettings
{
    /// <summary>
    /// Declared order gives None the value 0 and Standard the value 1, so a FlagLevel field that is
    /// never assigned reads as None.
    /// </summary>
    public enum FlagLevel
    {
        None,
        Standard
    }

    /// <summary>
    /// Null until SetActiveDbPath or SetDatabasePath assigns it; nothing here reads current.txt
    /// back into it.
    /// </summary>
    private static string activeDbPath;

    /// <summary>
    /// Only SetDatabasePath sets this, and it sets activeDbPath to the same path at the same time.
    /// </summary>
    private static string cloudBookRepository;

    /// <summary>
    /// True only when the runtime reports the Win32NT platform family; any other PlatformID gives
    /// false.
    /// </summary>
    public static bool ku()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    public sealed partial class FeatureToggle
    {
        /// <summary>
        /// Both ajy overloads are private, so only FeatureToggle's own code can change a toggle;
        /// this overload sets enabled and the other sets level.
        /// </summary>
        private void ajy(bool enabled)
        {
            this.enabled = enabled;
        }

        private void ajy(AppSettings.FlagLevel level)
        {
            this.level = level;
        }

        /// <summary>
        /// Answers from enabled alone; level plays no part in the result.
        /// </summary>
        public bool IsEnabled()
        {
            return enabled;
        }
    }

    // Login keeps the session alive past its expiry.
    public static bool bai() { return toggle1.IsEnabled(); }

    // Books with a reading limit ask the licence server each time.
    public static bool iq() { return toggle2.IsEnabled(); }

    // Members of the verification type must be verified.
    public static bool kc() { return toggle3.IsEnabled(); }

    /// <summary>
    /// Reads toggle1 as bai does, so the two always answer alike.
    /// </summary>
    public static bool GetConnectionSetting() { return toggle1.IsEnabled(); }

    // Reading and re-download limits are reported.
    public static bool IsReadingEreaderPeriod() { return toggle5.IsEnabled(); }

    /// <summary>
    /// Uses the assembly that defines AppSettings, not the entry assembly, so the name stays the
    /// same whichever program loads it.
    /// </summary>
    public static string GetApplicationName() { return typeof(AppSettings).Assembly.GetName().Name; }

    /// <summary>
    /// Same value as GetApplicationName, so the app folder name matches the last segment of
    /// ZenlarenUserPath.
    /// </summary>
    public static string GetAppFolderName() { return GetApplicationName(); }

    public static string ZenlarenUserPath
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetApplicationName()); }
    }

    /// <summary>
    /// TraceFilePrefix, LogFileExtention and ReportFileName are fixed texts, not paths, and do not
    /// depend on the assembly name.
    /// </summary>
    public static string TraceFilePrefix { get { return "trace"; } }

    public static string LogFileExtention { get { return ".log"; } }

    public static string ReportFileName { get { return "report.xml"; } }

    /// <summary>The named event that asks the running host to close, one per Windows user.</summary>
    public static string ListenerEventName { get { return GetApplicationName() + "-listener-" + Environment.UserName; } }

    /// <summary>
    /// The Windows user name is appended, as in ListenerEventName, so App run by user1 gets
    /// App-mutex-user1 and another user's instance gets a different name.
    /// </summary>
    public static string GetMutexName() { return GetApplicationName() + "-mutex-" + Environment.UserName; }

    public static string GetDbExtension() { return ".db"; }

    /// <summary>
    /// Also the assembly name, so the database prefix equals the app folder name.
    /// </summary>
    public static string GetDbPrefix() { return GetApplicationName(); }

    /// <summary>A path in the database folder; members' databases lie beside it.</summary>
    public static string GetDbPath() { return GetDefaultDbPath(); }

    /// <summary>
    /// Under the root this is &lt;root&gt;\Database\default.db; GetDbPath answers the same path.
    /// </summary>
    public static string GetDefaultDbPath() { return Path.Combine(ZenlarenUserPath, "Database", "default" + GetDbExtension()); }

    /// <summary>Holds the file name (without extension) of the database in use.</summary>
    public static string GetCurrentDBPath() { return Path.Combine(ZenlarenUserPath, "Database", "current.txt"); }

    /// <summary>
    /// The empty library that a new member's database is copied from; opening a wrapper on a path
    /// creates the schema there.
    /// </summary>
    public static string GetTemplateDbPath()
    {
        // Takes the folder of GetDbPath, so the template lies beside default.db as
        // <root>\Database\template.db.
        string path = Path.Combine(Path.GetDirectoryName(GetDbPath()), "template" + GetDbExtension());
        // The template is built only when the file is missing; an existing file is returned as it
        // is, whatever its content.
        if (!File.Exists(path))
        {
            // Makes the Database folder before the wrapper opens the file; CreateDirectory does
            // nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The empty using block disposes the wrapper at once, so no handle to the template
            // stays open when the path is returned.
            using (new Info.GarbeLia.Database.CommonDatabaseWrapper(path)) { }
        }
        return path;
    }

    /// <summary>
    /// Returns the field as stored, which is null before either setter runs.
    /// </summary>
    public static string GetActiveDbPath() { return activeDbPath; }

    /// <summary>
    /// The database in use; its name is kept in the current-database record, from which
    /// SetupDatabase picks it again.
    /// </summary>
    public static void SetActiveDbPath(string path)
    {
        // The field is set before the file is written, so if the write throws, GetActiveDbPath
        // already answers the new path.
        activeDbPath = path;
        Directory.CreateDirectory(Path.GetDirectoryName(GetCurrentDBPath()));
        // Only the file name without its extension is stored, and any old content is replaced: for
        // <root>\Database\member1.db the file gets member1.
        File.WriteAllText(GetCurrentDBPath(), Path.GetFileNameWithoutExtension(path));
    }

    /// <summary>The library database that a client connected; null until one connects.</summary>
    public static string GetCloudBookRepository() { return cloudBookRepository; }

    /// <summary>The repositories work on the database that the client connected.</summary>
    public static void SetDatabasePath(string path)
    {
        // Sets both fields to one path and leaves current.txt untouched, unlike SetActiveDbPath.
        cloudBookRepository = path;
        activeDbPath = path;
    }

    /// <summary>
    /// The Annotation, Thumbnail and Books folders are only paths under ZenlarenUserPath; nothing
    /// here creates them.
    /// </summary>
    public static string GetAnnotationDir() { return Path.Combine(ZenlarenUserPath, "Annotation"); }

    public static string GetThumbnailDirectory() { return Path.Combine(ZenlarenUserPath, "Thumbnail"); }

    public static string GetDefaultDownloadPath() { return Path.Combine(ZenlarenUserPath, "Books"); }

    public static string GetDevelopFolderName() { return "MyFolders"; }

    /// <summary>
    /// Lies directly in ZenlarenUserPath, not in a subfolder; GetAutoLoginFileKey is a separate
    /// fixed text.
    /// </summary>
    public static string GetAutoLoginFilePath() { return Path.Combine(ZenlarenUserPath, "autologin.dat"); }

    public static string GetAutoLoginFileKey() { return "autologin"; }

    public static string GetCaFileName() { return "cacert.pem"; }

    /// <summary>Milliseconds after the last database update before a sync run starts.</summary>
    public static double GetSyncCompleteWaitTime() { return 5000d; }

    /// <summary>
    /// A missing key parses as 0. A value that is present must be a whole number in long range, or
    /// long.Parse throws FormatException or OverflowException.
    /// </summary>
    public static long GetThresholdSize() { return long.Parse(Setting(nameof(GetThresholdSize)) ?? "0"); }

    /// <summary>
    /// Returns the raw text, with no trimming, and null for an absent key.
    /// </summary>
    private static string Setting(string name) { return ConfigurationManager.AppSettings[name]; }

    /// <summary>
    /// Only the text true in any letter case gives true, so True and TRUE count. A null key, 1,
    /// yes, or true with surrounding spaces all give false.
    /// </summary>
    private static bool Flag(string name) { return string.Equals(Setting(name), "true", StringComparison.OrdinalIgnoreCase); }

    public static bool IsSyncDelHost() { return Flag(nameof(IsSyncDelHost)); }
    public static bool IsSyncDelRelative() { return Flag(nameof(IsSyncDelRelative)); }
    public static bool GetIsUseGraffiti() { return Flag(nameof(GetIsUseGraffiti)); }
    public static bool GetIsSyncSecret() { return Flag(nameof(GetIsSyncSecret)); }
    public static bool IsContainedSecretBook() { return Flag(nameof(IsContainedSecretBook)); }
    public static bool IsEphemeralMode() { return Flag(nameof(IsEphemeralMode)); }
    public static bool UsesEncryptedBookFormat() { return Flag(nameof(UsesEncryptedBookFormat)); }
    public static bool IsVCS() { return Flag(nameof(IsVCS)); }
    public static bool IsThumnailLoadAcquisition() { return Flag(nameof(IsThumnailLoadAcquisition)); }

    /// <summary>
    /// GetUserAgent and UserAgent read two different keys, GetUserAgent and UserAgent, so the file
    /// may give them different values.
    /// </summary>
    public static string GetUserAgent() { return Setting(nameof(GetUserAgent)); }
    public static string GetAuthTokenName() { return Setting(nameof(GetAuthTokenName)); }
    public static string GetAuthUserInHeader() { return Setting(nameof(GetAuthUserInHeader)); }
    public static string GetAuthPasswordInHeader() { return Setting(nameof(GetAuthPasswordInHeader)); }
    public static string GetCdnDirectoryName() { return Setting(nameof(GetCdnDirectoryName)); }
    public static string GetServerResourceURLFromDB() { return Setting(nameof(GetServerResourceURLFromDB)); }
    /// <summary>
    /// As with GetThresholdSize, an absent key gives 0, but text that int.Parse rejects throws
    /// instead of falling back.
    /// </summary>
    public static int DefaultDeviceType() { return int.Parse(Setting(nameof(DefaultDeviceType)) ?? "0"); }
    public static string DefaultOsName() { return Setting(nameof(DefaultOsName)); }
    public static string DefaultDeviceCode() { return Setting(nameof(DefaultDeviceCode)); }
    public static string DefaultLocale() { return Setting(nameof(DefaultLocale)); }
    /// <summary>
    /// Off unless the key holds true, which matches the false default of
    /// NetConfigWrapper.PreorderFlag.
    /// </summary>
    public static bool DefaultPreorderFlag() { return Flag(nameof(DefaultPreorderFlag)); }
    public static string StoreId() { return Setting(nameof(StoreId)); }
    public static string LoginUrl() { return Setting(nameof(LoginUrl)); }
    public static int GetSyncType() { return int.Parse(Setting(nameof(GetSyncType)) ?? "0"); }
    /// <summary>
    /// An absent key gives null, and a key that is present with an empty value gives an empty
    /// string; callers get either one as is.
    /// </summary>
    public static string Host() { return Setting(nameof(Host)); }
    public static string DownloadHost() { return Setting(nameof(DownloadHost)); }
    public static string Scheme() { return Setting(nameof(Scheme)); }
    public static string StoreCommonPath() { return Setting(nameof(StoreCommonPath)); }
    public static string LibraryCommonPath() { return Setting(nameof(LibraryCommonPath)); }
    public static string LibraryBackGroundPath() { return Setting(nameof(LibraryBackGroundPath)); }
    public static string DeviceHeaderName() { return Setting(nameof(DeviceHeaderName)); }
    public static string ExtHeaderName() { return Setting(nameof(ExtHeaderName)); }
    public static string ExtHeaderValue() { return Setting(nameof(ExtHeaderValue)); }
    public static string UserAgent() { return Setting(nameof(UserAgent)); }
    public static string AppControlPath() { return Setting(nameof(AppControlPath)); }
    /// <summary>
    /// Each API version getter reads its own key and is null when that key is unset; none falls
    /// back to another getter's value.
    /// </summary>
    public static string ApiVersionAuthAssertion() { return Setting(nameof(ApiVersionAuthAssertion)); }
    public static string ApiVersionAuthStore() { return Setting(nameof(ApiVersionAuthStore)); }
    public static string ApiVersionCancelPreorder() { return Setting(nameof(ApiVersionCancelPreorder)); }
    public static string ApiVersionCheckContentDownloadable() { return Setting(nameof(ApiVersionCheckContentDownloadable)); }
    public static string ApiVersionCheckThumbnailUpload() { return Setting(nameof(ApiVersionCheckThumbnailUpload)); }
    public static string ApiVersionDeleteAnnotation() { return Setting(nameof(ApiVersionDeleteAnnotation)); }
    public static string ApiVersionDeleteBook() { return Setting(nameof(ApiVersionDeleteBook)); }
    public static string ApiVersionDeleteBookmark() { return Setting(nameof(ApiVersionDeleteBookmark)); }
    public static string ApiVersionDeleteShelf() { return Setting(nameof(ApiVersionDeleteShelf)); }
    public static string ApiVersionGetAnnotation() { return Setting(nameof(ApiVersionGetAnnotation)); }
    public static string ApiVersionGetAnnotationDeleted() { return Setting(nameof(ApiVersionGetAnnotationDeleted)); }
    public static string ApiVersionGetAuthToken() { return Setting(nameof(ApiVersionGetAuthToken)); }
    public static string ApiVersionGetBibliography() { return Setting(nameof(ApiVersionGetBibliography)); }
    public static string ApiVersionGetBook() { return Setting(nameof(ApiVersionGetBook)); }
    public static string ApiVersionGetBookList() { return Setting(nameof(ApiVersionGetBookList)); }
    public static string ApiVersionGetBookRating() { return Setting(nameof(ApiVersionGetBookRating)); }
    public static string ApiVersionGetBookWebCartUrl() { return Setting(nameof(ApiVersionGetBookWebCartUrl)); }
    public static string ApiVersionGetBookmark() { return Setting(nameof(ApiVersionGetBookmark)); }
    public static string ApiVersionGetDRMServerURL() { return Setting(nameof(ApiVersionGetDRMServerURL)); }
    public static string ApiVersionGetDeletedAnnotation() { return Setting(nameof(ApiVersionGetDeletedAnnotation)); }
    public static string ApiVersionGetDeletedBook() { return Setting(nameof(ApiVersionGetDeletedBook)); }
    public static string ApiVersionGetDeletedBookmark() { return Setting(nameof(ApiVersionGetDeletedBookmark)); }
    public static string ApiVersionGetDeletedShelf() { return Setting(nameof(ApiVersionGetDeletedShelf)); }
    public static string ApiVersionGetDevice() { return Setting(nameof(ApiVersionGetDevice)); }
    public static string ApiVersionGetFeaturedBooks() { return Setting(nameof(ApiVersionGetFeaturedBooks)); }
    public static string ApiVersionGetMachines() { return Setting(nameof(ApiVersionGetMachines)); }
    public static string ApiVersionGetMenuList() { return Setting(nameof(ApiVersionGetMenuList)); }
    public static string ApiVersionGetNotificationBookList() { return Setting(nameof(ApiVersionGetNotificationBookList)); }
    public static string ApiVersionGetRanking() { return Setting(nameof(ApiVersionGetRanking)); }
    public static string ApiVersionGetRecommendBooks() { return Setting(nameof(ApiVersionGetRecommendBooks)); }
    public static string ApiVersionGetRegisteredMachines() { return Setting(nameof(ApiVersionGetRegisteredMachines)); }
    public static string ApiVersionGetSequelPublished() { return Setting(nameof(ApiVersionGetSequelPublished)); }
    public static string ApiVersionGetShelf() { return Setting(nameof(ApiVersionGetShelf)); }
    public static string ApiVersionGetStoreItemDetailUrl() { return Setting(nameof(ApiVersionGetStoreItemDetailUrl)); }
    public static string ApiVersionGetStoreThumbnailUrl() { return Setting(nameof(ApiVersionGetStoreThumbnailUrl)); }
    public static string ApiVersionGetSyncRevision() { return Setting(nameof(ApiVersionGetSyncRevision)); }
    public static string ApiVersionGetSyncThumbnailUrl() { return Setting(nameof(ApiVersionGetSyncThumbnailUrl)); }
    public static string ApiVersionGetWishList() { return Setting(nameof(ApiVersionGetWishList)); }
    public static string ApiVersionLogin() { return Setting(nameof(ApiVersionLogin)); }
    public static string ApiVersionLoginCheck() { return Setting(nameof(ApiVersionLoginCheck)); }
    public static string ApiVersionLogout() { return Setting(nameof(ApiVersionLogout)); }
    public static string ApiVersionRegisterBookRating() { return Setting(nameof(ApiVersionRegisterBookRating)); }
    public static string ApiVersionRegisterDevice() { return Setting(nameof(ApiVersionRegisterDevice)); }
    public static string ApiVersionRegisterDummyMember() { return Setting(nameof(ApiVersionRegisterDummyMember)); }
    public static string ApiVersionRegisterPurchaseHistoryIAPInBulk() { return Setting(nameof(ApiVersionRegisterPurchaseHistoryIAPInBulk)); }
    public static string ApiVersionRegisterRequest() { return Setting(nameof(ApiVersionRegisterRequest)); }
    public static string ApiVersionReservePurchaseInBulk() { return Setting(nameof(ApiVersionReservePurchaseInBulk)); }
    public static string ApiVersionSampleFile() { return Setting(nameof(ApiVersionSampleFile)); }
    public static string ApiVersionSearchBooks() { return Setting(nameof(ApiVersionSearchBooks)); }
    public static string ApiVersionSendSecretBookshelfResetMail() { return Setting(nameof(ApiVersionSendSecretBookshelfResetMail)); }
    public static string ApiVersionUpdateAnnotation() { return Setting(nameof(ApiVersionUpdateAnnotation)); }
    public static string ApiVersionUpdateBook() { return Setting(nameof(ApiVersionUpdateBook)); }
    public static string ApiVersionUpdateBookmark() { return Setting(nameof(ApiVersionUpdateBookmark)); }
    public static string ApiVersionUpdateDigitalized() { return Setting(nameof(ApiVersionUpdateDigitalized)); }
    public static string ApiVersionUpdateSequelPublished() { return Setting(nameof(ApiVersionUpdateSequelPublished)); }
    public static string ApiVersionUpdateShelf() { return Setting(nameof(ApiVersionUpdateShelf)); }
    public static string ApiVersionUploadThumbnail() { return Setting(nameof(ApiVersionUploadThumbnail)); }
    public static string ApiVersiongetListConditions() { return Setting(nameof(ApiVersiongetListConditions)); }
}
