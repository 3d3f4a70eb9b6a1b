/*
 * Gathers the viewer's fixed names, per-user paths and server settings in one static class. Every
 * folder is built under the per-user local application data folder joined with one constant, so
 * the default database resolves to <local app data>\GarbeLia\Database\default.db. Server values
 * and switches are looked up at each read through Setting, Flag or Number, keyed by the property's
 * own name. The database in use is process-wide state: SetDatabaseFilePath stores it, and
 * CurrentDatabaseFilePath, DatabaseFilePath and GetAppContext read it back, so callers set it
 * before relying on those. Reading PackageProductIniFilePath may create the template database on
 * disk.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;

namespace GarbeLia
{
    /// <summary>
    /// The settings the viewer's callers read and the first commit does not hold. Folders and file
    /// names lie under the user's local application data, beside the sync host's (016): the library
    /// database, its record of the database in use and its template, the same names the host uses.
    /// The store servers' values (host, paths, API versions, switches) are the product's own and
    /// not in the tree, so they are read from the program's configuration file (appSettings, by
    /// member name) and are null or off when unset.
    /// </summary>
    internal sealed class AppInfo
    {
        /// <summary>The sync host's assembly name (016_GarbeLia/GarbeLia.csproj); its folder holds the library.</summary>
        private const string SyncHostName = "GarbeLia";

        /// <summary>
        /// The only mutable state in the class. Being static, one choice of database is shared by
        /// the whole process and every thread, and this class puts no lock around it.
        /// </summary>
        private static string currentDatabaseFilePath;

        /// <summary>
        /// A key missing from appSettings gives null, and every string property below passes that
        /// null straight on to its caller.
        /// </summary>
        private static string Setting(string name) { return ConfigurationManager.AppSettings[name]; }

        /// <summary>
        /// Only the text "true", in any letter case, turns a switch on. A missing key, "1", "yes"
        /// or any other value reads as off.
        /// </summary>
        private static bool Flag(string name) { return string.Equals(Setting(name), "true", StringComparison.OrdinalIgnoreCase); }

        /// <summary>
        /// A missing key reads as 0 through the "0" fallback. A value that is present but not an
        /// integer, such as "abc" or "2.5", makes int.Parse throw FormatException when the property
        /// is read, and one beyond Int32's range throws OverflowException. The invariant culture
        /// parses digits the same way on every locale.
        /// </summary>
        private static int Number(string name) { return int.Parse(Setting(name) ?? "0", CultureInfo.InvariantCulture); }

        public static string Application { get { return SyncHostName; } }

        /// <summary>
        /// Gives the same constant as Application, so the viewer's per-user folder is the same
        /// folder the sync host uses.
        /// </summary>
        public static string getAppDataFolderName() { return SyncHostName; }

        /// <summary>
        /// Rebuilt at each read from the current environment, and the folder is not created here;
        /// for example &lt;local app data&gt;\GarbeLia.
        /// </summary>
        private static string UserPath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), getAppDataFolderName()); } }

        /// <summary>
        /// The host's executable file name, "GarbeLia.exe", formed from the same constant.
        /// </summary>
        public static string GetSyncServiceName() { return SyncHostName + ".exe"; }

        /// <summary>The mutex the running sync host holds, one per Windows user.</summary>
        public static string GetMutexName() { return SyncHostName + "-mutex-" + Environment.UserName; }

        /// <summary>The mutex the running viewer registry (022) holds, one per Windows user.</summary>
        public static string InstanceMutexName { get { return "ViewerRegister-mutex-" + Environment.UserName; } }

        /// <summary>
        /// Only the folder is given here, and this getter does not create it; a log file's name is
        /// built from LogTime and LogFileExtension, which are separate members.
        /// </summary>
        public static string LogDirectory { get { return Path.Combine(UserPath, "ViewerLog"); } }

        /// <summary>Taken once per run, so each start writes its own log file.</summary>
        public static readonly string LogTime = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

        public static string LogFileExtension { get { return ".log"; } }

        /// <summary>
        /// A bare file name with no folder joined to it.
        /// </summary>
        public static string CrashLogFile { get { return "report.xml"; } }

        /// <summary>The sub-folder of the settings folder that holds the viewer's settings.</summary>
        public static string bhe() { return "Viewer\\"; }

        /// <summary>
        /// Despite its name, this is the extension appended to the default and template database
        /// names, giving default.db and template.db.
        /// </summary>
        public static string DatabasePathMidFile { get { return ".db"; } }

        /// <summary>
        /// The same constant as the folder name; User.Database returns this value too.
        /// </summary>
        public static string DatabaseHashStringSalt { get { return SyncHostName; } }

        /// <summary>
        /// The Database folder is not created by this getter, unlike the template path below.
        /// </summary>
        public static string DefaultDatabaseFilePath { get { return Path.Combine(UserPath, "Database", "default" + DatabasePathMidFile); } }

        /// <summary>The database in use; null until one is chosen.</summary>
        public static string CurrentDatabaseFilePath { get { return currentDatabaseFilePath; } }

        /// <summary>The database in use, or the default one before any is chosen.</summary>
        public static string DatabaseFilePath { get { return currentDatabaseFilePath ?? DefaultDatabaseFilePath; } }

        /// <summary>
        /// Accepts null, which sends DatabaseFilePath back to the default path. No check is made
        /// that the file exists.
        /// </summary>
        public static void SetDatabaseFilePath(string path) { currentDatabaseFilePath = path; }

        /// <summary>
        /// Returns exactly what DatabaseFilePath returns.
        /// </summary>
        public static string GetAppContext() { return DatabaseFilePath; }

        /// <summary>Holds the file name (without extension) of the database in use.</summary>
        public static string ReservedFilePath { get { return Path.Combine(UserPath, "Database", "current.txt"); } }

        /// <summary>
        /// The empty library that a new member's database is copied from; opening a wrapper on a
        /// path creates the schema there.
        /// </summary>
        public static string PackageProductIniFilePath
        {
            // Each read checks the disk, so a deleted template is built again on the next read.
            get
            {
                string path = Path.Combine(UserPath, "Database", "template" + DatabasePathMidFile);
                if (!File.Exists(path))
                {
                    // CreateDirectory does nothing when the folder already exists. It runs first
                    // so that the folder is in place before the wrapper is opened on the path
                    // inside it.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // The wrapper is opened and disposed at once, only so that it creates the
                    // schema at the path. If it throws, the exception reaches the caller and no
                    // path is returned.
                    using (new Info.GarbeLia.Database.CommonDatabaseWrapper(path)) { }
                }
                // On an existing file this returns without touching the disk beyond the existence
                // check.
                return path;
            }
        }

        /// <summary>
        /// Aliases under the User name: DB is the path of the record file and Database is the hash
        /// salt, both taken from the members above.
        /// </summary>
        public static class User
        {
            /// <summary>The record of the database in use: the member's hashed name names the file.</summary>
            public static string DB { get { return ReservedFilePath; } }

            public static string Database { get { return DatabaseHashStringSalt; } }
        }

        /// <summary>
        /// Default is the Books folder inside the per-user folder, not created here. Book is a
        /// plain name with no folder.
        /// </summary>
        public static class UserDownload
        {
            public static string Default { get { return Path.Combine(UserPath, "Books"); } }

            public static string Book { get { return "Book"; } }
        }

        /// <summary>
        /// Inside the per-user folder and not created by this getter.
        /// </summary>
        public static string FreeHandDir { get { return Path.Combine(UserPath, "Freehand"); } }

        /// <summary>
        /// A bare file name for the certificate bundle; no folder is joined to it.
        /// </summary>
        public static string CAINFO_FILE_NAME { get { return "cacert.pem"; } }

        /// <summary>
        /// Returns the PlatformID enum's name, for example "Win32NT" on NT-based Windows, not a
        /// product name or version.
        /// </summary>
        public static string getOsName() { return Environment.OSVersion.Platform.ToString(); }

        /// <summary>
        /// Environment.OSVersion gives an empty string when no service pack is installed.
        /// </summary>
        public static string GetOSServicePackVersion() { return Environment.OSVersion.ServicePack; }

        /// <summary>
        /// nameof makes the key "IsExternal", the member's own name, so renaming the member changes
        /// the key that is read.
        /// </summary>
        public static bool IsExternal() { return Flag(nameof(IsExternal)); }

        /// <summary>The rights checks are always on: no setting turns them off.</summary>
        public static bool IsReadingLimitEnabled { get { return true; } }

        /// <summary>
        /// Fixed at true, like IsReadingLimitEnabled; no setting is read.
        /// </summary>
        public static bool SampleCheckEnabled { get { return true; } }

        public static bool PreorderFlag { get { return Flag(nameof(PreorderFlag)); } }

        /// <summary>
        /// DeviceType, SyncType and ManagerId go through Number: an unset key gives 0, and a
        /// malformed one throws on every read.
        /// </summary>
        public static int DeviceType { get { return Number(nameof(DeviceType)); } }

        public static int SyncType { get { return Number(nameof(SyncType)); } }

        public static int ManagerId { get { return Number(nameof(ManagerId)); } }
        /// <summary>Books with a reading limit ask the licence server each time, as the sync host's toggle does: always on.</summary>
        public static bool DemoEnable { get { return true; } }
        /// <summary>
        /// These four switches use Flag, so each is off unless its key holds "true".
        /// </summary>
        public static bool IsSyncDeleteAll { get { return Flag(nameof(IsSyncDeleteAll)); } }
        public static bool IsSyncDeletePartial { get { return Flag(nameof(IsSyncDeletePartial)); } }
        public static bool IsSyncSecret { get { return Flag(nameof(IsSyncSecret)); } }
        public static bool IsUseGraffiti { get { return Flag(nameof(IsUseGraffiti)); } }

        /// <summary>
        /// Every string setting from here on is null when its key is absent, so callers must handle
        /// a null host, path or header. The key is the property name: Host reads
        /// appSettings["Host"].
        /// </summary>
        public static string AppName { get { return Setting(nameof(AppName)); } }
        public static string Host { get { return Setting(nameof(Host)); } }
        public static string DownloadHost { get { return Setting(nameof(DownloadHost)); } }
        public static string Scheme { get { return Setting(nameof(Scheme)); } }
        public static string StoreCommonPath { get { return Setting(nameof(StoreCommonPath)); } }
        public static string LibraryCommonPath { get { return Setting(nameof(LibraryCommonPath)); } }
        public static string LibraryBackgroundPath { get { return Setting(nameof(LibraryBackgroundPath)); } }
        public static string DeviceHeaderName { get { return Setting(nameof(DeviceHeaderName)); } }
        public static string ExtHeaderName { get { return Setting(nameof(ExtHeaderName)); } }
        public static string ExtHeaderValue { get { return Setting(nameof(ExtHeaderValue)); } }
        public static string UserAgent { get { return Setting(nameof(UserAgent)); } }
        public static string AppControlPath { get { return Setting(nameof(AppControlPath)); } }
        public static string DeviceCode2 { get { return Setting(nameof(DeviceCode2)); } }
        public static string StoreId { get { return Setting(nameof(StoreId)); } }
        public static string Locale { get { return Setting(nameof(Locale)); } }
        public static string LoginUrl { get { return Setting(nameof(LoginUrl)); } }
        public static string TextToSpeechArgument { get { return Setting(nameof(TextToSpeechArgument)); } }
        /// <summary>
        /// One version string for each store call, each keyed by its property name;
        /// ApiVersionLogin, for example, reads appSettings["ApiVersionLogin"].
        /// </summary>
        public static string ApiVersionAuthAssertion { get { return Setting(nameof(ApiVersionAuthAssertion)); } }
        public static string ApiVersionAuthStore { get { return Setting(nameof(ApiVersionAuthStore)); } }
        public static string ApiVersionCancelPreorder { get { return Setting(nameof(ApiVersionCancelPreorder)); } }
        public static string ApiVersionCheckContentDownloadable { get { return Setting(nameof(ApiVersionCheckContentDownloadable)); } }
        public static string ApiVersionCheckThumbnailUpload { get { return Setting(nameof(ApiVersionCheckThumbnailUpload)); } }
        public static string ApiVersionDeleteAnnotation { get { return Setting(nameof(ApiVersionDeleteAnnotation)); } }
        public static string ApiVersionDeleteBook { get { return Setting(nameof(ApiVersionDeleteBook)); } }
        public static string ApiVersionDeleteBookmark { get { return Setting(nameof(ApiVersionDeleteBookmark)); } }
        public static string ApiVersionDeleteShelf { get { return Setting(nameof(ApiVersionDeleteShelf)); } }
        public static string ApiVersionGetAnnotation { get { return Setting(nameof(ApiVersionGetAnnotation)); } }
        public static string ApiVersionGetAnnotationDeleted { get { return Setting(nameof(ApiVersionGetAnnotationDeleted)); } }
        public static string ApiVersionGetAuthToken { get { return Setting(nameof(ApiVersionGetAuthToken)); } }
        public static string ApiVersionGetBibliography { get { return Setting(nameof(ApiVersionGetBibliography)); } }
        public static string ApiVersionGetBook { get { return Setting(nameof(ApiVersionGetBook)); } }
        public static string ApiVersionGetBookList { get { return Setting(nameof(ApiVersionGetBookList)); } }
        public static string ApiVersionGetBookRating { get { return Setting(nameof(ApiVersionGetBookRating)); } }
        public static string ApiVersionGetBookWebCartUrl { get { return Setting(nameof(ApiVersionGetBookWebCartUrl)); } }
        public static string ApiVersionGetBookmark { get { return Setting(nameof(ApiVersionGetBookmark)); } }
        public static string ApiVersionGetDRMServerURL { get { return Setting(nameof(ApiVersionGetDRMServerURL)); } }
        public static string ApiVersionGetDeletedAnnotation { get { return Setting(nameof(ApiVersionGetDeletedAnnotation)); } }
        public static string ApiVersionGetDeletedBook { get { return Setting(nameof(ApiVersionGetDeletedBook)); } }
        public static string ApiVersionGetDeletedBookmark { get { return Setting(nameof(ApiVersionGetDeletedBookmark)); } }
        public static string ApiVersionGetDeletedShelf { get { return Setting(nameof(ApiVersionGetDeletedShelf)); } }
        public static string ApiVersionGetDevice { get { return Setting(nameof(ApiVersionGetDevice)); } }
        public static string ApiVersionGetFeaturedBooks { get { return Setting(nameof(ApiVersionGetFeaturedBooks)); } }
        public static string ApiVersionGetMachines { get { return Setting(nameof(ApiVersionGetMachines)); } }
        public static string ApiVersionGetMenuList { get { return Setting(nameof(ApiVersionGetMenuList)); } }
        public static string ApiVersionGetNotificationBookList { get { return Setting(nameof(ApiVersionGetNotificationBookList)); } }
        public static string ApiVersionGetRanking { get { return Setting(nameof(ApiVersionGetRanking)); } }
        public static string ApiVersionGetRecommendBooks { get { return Setting(nameof(ApiVersionGetRecommendBooks)); } }
        public static string ApiVersionGetRegisteredMachines { get { return Setting(nameof(ApiVersionGetRegisteredMachines)); } }
        public static string ApiVersionGetSequelPublished { get { return Setting(nameof(ApiVersionGetSequelPublished)); } }
        public static string ApiVersionGetShelf { get { return Setting(nameof(ApiVersionGetShelf)); } }
        public static string ApiVersionGetStoreItemDetailUrl { get { return Setting(nameof(ApiVersionGetStoreItemDetailUrl)); } }
        public static string ApiVersionGetStoreThumbnailUrl { get { return Setting(nameof(ApiVersionGetStoreThumbnailUrl)); } }
        public static string ApiVersionGetSyncRevision { get { return Setting(nameof(ApiVersionGetSyncRevision)); } }
        public static string ApiVersionGetSyncThumbnailUrl { get { return Setting(nameof(ApiVersionGetSyncThumbnailUrl)); } }
        public static string ApiVersionGetWishList { get { return Setting(nameof(ApiVersionGetWishList)); } }
        public static string ApiVersionLogin { get { return Setting(nameof(ApiVersionLogin)); } }
        public static string ApiVersionLoginCheck { get { return Setting(nameof(ApiVersionLoginCheck)); } }
        public static string ApiVersionLogout { get { return Setting(nameof(ApiVersionLogout)); } }
        public static string ApiVersionRegisterBookRating { get { return Setting(nameof(ApiVersionRegisterBookRating)); } }
        public static string ApiVersionRegisterDevice { get { return Setting(nameof(ApiVersionRegisterDevice)); } }
        public static string ApiVersionRegisterDummyMember { get { return Setting(nameof(ApiVersionRegisterDummyMember)); } }
        public static string ApiVersionRegisterPurchaseHistoryIAPInBulk { get { return Setting(nameof(ApiVersionRegisterPurchaseHistoryIAPInBulk)); } }
        public static string ApiVersionRegisterRequest { get { return Setting(nameof(ApiVersionRegisterRequest)); } }
        public static string ApiVersionReservePurchaseInBulk { get { return Setting(nameof(ApiVersionReservePurchaseInBulk)); } }
        public static string ApiVersionSampleFile { get { return Setting(nameof(ApiVersionSampleFile)); } }
        public static string ApiVersionSearchBooks { get { return Setting(nameof(ApiVersionSearchBooks)); } }
        public static string ApiVersionSendSecretBookshelfResetMail { get { return Setting(nameof(ApiVersionSendSecretBookshelfResetMail)); } }
        public static string ApiVersionUpdateAnnotation { get { return Setting(nameof(ApiVersionUpdateAnnotation)); } }
        public static string ApiVersionUpdateBook { get { return Setting(nameof(ApiVersionUpdateBook)); } }
        public static string ApiVersionUpdateBookmark { get { return Setting(nameof(ApiVersionUpdateBookmark)); } }
        public static string ApiVersionUpdateDigitalized { get { return Setting(nameof(ApiVersionUpdateDigitalized)); } }
        public static string ApiVersionUpdateSequelPublished { get { return Setting(nameof(ApiVersionUpdateSequelPublished)); } }
        public static string ApiVersionUpdateShelf { get { return Setting(nameof(ApiVersionUpdateShelf)); } }
        public static string ApiVersionUploadThumbnail { get { return Setting(nameof(ApiVersionUploadThumbnail)); } }
        /// <summary>
        /// The key is "ApiVersiongetListConditions", with the lower-case "get" exactly as the
        /// member is spelled.
        /// </summary>
        public static string ApiVersiongetListConditions { get { return Setting(nameof(ApiVersiongetListConditions)); } }
    }
}
