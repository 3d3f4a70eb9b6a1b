/*
 * Central static source of the app's fixed settings: names, relative and absolute folder paths,
 * log and archive file names, mutex names, link strings and update retry policies. Path getters
 * build on one another, with GetAppLocalDir and GetAppDataDirName forming a relative data folder
 * that the absolute getters root under the roaming application data folder. Version and GL details
 * are computed on first request and cached in static fields, and getAppVersion joins them with the
 * OS version. Single-instance checks either probe named mutexes without waiting or scan running
 * processes of the main and report executables in this assembly's folder. Per-user mutex names end
 * in an MD5 hash of the user name.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GarbeLia
{
    internal sealed partial class AppInfo
    {
        /// <summary>
        /// Each of these caches a getter's result: the ?? assignment in the getter fills it on the
        /// first call and later calls reuse it.
        /// </summary>
        private static string _appDescription;
        private static string _appCopyRight;
        private static string _appLegalCopyRight;
        private static string _appFileVersion;
        private static string _appProduct;
        private static string _appConfiguration;
        /// <summary>
        /// Result of CheckGlSeriesSupport as stored by GetGlSeriesSupport; it only has meaning once
        /// _isReadGlSeriesSupport is true.
        /// </summary>
        private static bool _isGlSupport;
        private static string _randomAppKey;
        /// <summary>
        /// Product version read by getAppVersion; a null or whitespace value makes the next call
        /// read the assembly again.
        /// </summary>
        private static string _appVersion = null;
        /// <summary>
        /// Raw GL version text and its first space-separated token, filled lazily by GetGlVersion
        /// and GetGlSeries.
        /// </summary>
        private static string _glVersion = null;
        private static string _glSeries = null;
        /// <summary>
        /// Set by CheckGlSeriesSupport, so GetGlSeriesSupport runs the check only on its first
        /// call.
        /// </summary>
        private static bool _isReadGlSeriesSupport = false;
        /// <summary>
        /// Compared with the OS major.minor number built in CheckGlSeriesSupport, not with a GL
        /// version; 6.0 is the boundary where the service pack test applies.
        /// </summary>
        private static double _glMinimumAcceptableSeries = 6.0;
        /// <summary>
        /// Exact service pack text accepted at the boundary version; CompareTo must return 0, so
        /// any other text fails.
        /// </summary>
        private static string _windowsAcceptableServicePack = @"Service Pack 1";
        /// <summary>
        /// Public and also exposed through GetIsReset and SetIsReset; both paths read and write
        /// this same field.
        /// </summary>
        public static bool IsReset = false;
        /// <summary>
        /// Each retry policy pairs a continue-to-next-try flag with wait mode None. The constructor
        /// calls GetIsUpdatable, which reads no field, so these initializers do not depend on field
        /// order.
        /// </summary>
        private static UpdateTryInfo _onUpdateTryFailed = new UpdateTryInfo(false, UpdateTryWaitMode.None);
        private static UpdateTryInfo _onUpdateTryNoInet = new UpdateTryInfo(true, UpdateTryWaitMode.None);
        private static UpdateTryInfo _onGetLatestReleaseTryFailed = new UpdateTryInfo(true, UpdateTryWaitMode.None);
        private static UpdateTryInfo _onGetLatestReleaseTryNoInet = new UpdateTryInfo(false, UpdateTryWaitMode.None);
        private static UpdateTryInfo _onCompareTryFailed = new UpdateTryInfo(true, UpdateTryWaitMode.None);

        #region Static Properties

        public static bool GetIsStandalone() { return true; }

        public static string AppName { get { return @"garbelia#report"; } }

        public static string GetAppName() { return @"garbelia-report"; }

        /// <summary>
        /// Only the product version is cached; the OS version and GL series are read again on each
        /// call.
        /// </summary>
        private static string getAppVersion()
        {
            if (string.IsNullOrWhiteSpace(_appVersion))
                _appVersion = getProductVersion(Assembly.GetExecutingAssembly());

            // Example: product version 1.2.0, OS version 10.0.19045.0 and GL series 4.6.0 give
            // "1.2.0 | 10.0.19045.0 | 4.6.0.x".
            return _appVersion + @" | " + Environment.OSVersion.Version.ToString() + @" | " + GetGlSeries() + @".x";
        }

        /// <summary>
        /// Prefers the informational version attribute's text and falls back to the four-part
        /// assembly version when the attribute is absent or its text is blank.
        /// </summary>
        private static string getProductVersion(Assembly assembly)
        {
            string retVal = string.Empty;
            var attribute = assembly.GetCustomAttribute(typeof(AssemblyInformationalVersionAttribute))
                                        as AssemblyInformationalVersionAttribute;

            if (attribute != null)
                retVal = attribute.InformationalVersion;

            if (string.IsNullOrWhiteSpace(retVal))
                retVal = assembly.GetName().Version.ToString();

            return retVal;
        }

        public static string GetAppDescription()
        {
            return _appDescription ?? (_appDescription = @", description: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static string GetAppCopyRight()
        {
            return _appCopyRight ?? (_appCopyRight = @", copyright: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static string GetAppLegalCopyright()
        {
            return _appLegalCopyRight ?? (_appLegalCopyRight = @", atur-copyright: " +
                                                                Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static string GetAppFileVersion()
        {
            return _appFileVersion ?? (_appFileVersion = @"file-version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static string GetAppTitle()
        {
            return @"";
        }

        public static string GetAppProduct()
        {
            return _appProduct ?? (_appProduct = @"");
        }

        public static string GetAppConfiguration()
        {
            return _appConfiguration ?? (_appConfiguration = @"config: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        public static string GetCredit() { return @"Resources/credit.txt"; }

        public static int GetNumOfStartupProgressImages() { return 5000; }

        public static int GetBootLogoPauseDuration() { return 3; }

        public static string GetRestLang() { return GarbeLia.Properties.Resources.RestLang; }

        public static string GetDataDirName() { return @"data"; }

        public static string GetLocalSubDirName() { return @"Local"; }

        /// <summary>
        /// Relative path GarbeLia\My Documents; unlike GetLogDirPersonal it is not rooted in any
        /// folder.
        /// </summary>
        public static string GetLocalMyDocDir() { return Path.Combine(GetAppLocalDir(), @"My Documents"); }

        /// <summary>
        /// Returns a relative path such as "GarbeLia\AppData". The methods below root it under the
        /// roaming application data folder.
        /// </summary>
        public static string GetDataDir() { return Path.Combine(GetAppLocalDir(), GetAppDataDirName()); }

        public static string GetAppDataDirName() { return @"AppData"; }

        public static string GetAppBinDirName() { return @"Base"; }

        public static string GetAppLocalDir() { return @"GarbeLia"; }

        public static string GetProfileDir() { return @"User"; }

        /// <summary>
        /// Yields garbelia-report.user. GetAppName uses a hyphen, unlike the AppName property, so
        /// names built from it never contain '#'.
        /// </summary>
        public static string GetProfileFileName() { return GetAppName() + @".user"; }

        public static string GetDataSubDirName() { return @"data"; }

        public static string GetErrorFileName() { return @"lasterr.dat"; }

        public static string GetDefaultArguments() { return string.Empty; }

        /// <summary>
        /// Session-local mutex names derived from GetAppName. IsAppAlreadyRunning probes the name
        /// this method returns and IsMutexAlreadyCreated probes the report name below.
        /// </summary>
        public static string GetMutexName() { return GetAppName() + @"-mutex"; }

        public static string GetBootstrapMutexName() { return GetAppName() + @"-bootstrap"; }

        public static string GetUpdaterMutexName() { return GetAppName() + @"-updater"; }

        public static string GetReportMutexName() { return GetAppName() + @"-report"; }

        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, where it is visible
        /// across sessions, and the user hash keeps different accounts from sharing it.
        /// </summary>
        public static string GetGlobalMutexName() { return @"Global\" + GetAppName() + @"-" + GetUserHash(); }

        /// <summary>
        /// Per-user variants append the 32-character user hash, so each account name maps to its
        /// own mutex.
        /// </summary>
        public static string GetUserMainMutexName() { return GetAppName() + @"-main-" + GetUserHash(); }

        public static string GetUserBootstrapMutexName() { return GetAppName() + @"-bootstrap-" + GetUserHash(); }

        public static string GetUserUpdaterMutexName() { return GetAppName() + @"-updater-" + GetUserHash(); }

        public static string GetUserReportMutexName() { return GetAppName() + @"-report-" + GetUserHash(); }

        public static string GetLastReportErrorDirName() { return @"Last.ReportErrorInformation"; }

        public static string GetErrorLocalDirName() { return @"Last.ErrorInformation"; }

        public static string GetErrorMasterFileName() { return @"Last.Err.zip"; }

        public static string GetProfileInfoLog() { return @"Profile/log.xml"; }

        public static string GetProfileInfoThumb() { return @"Profile/thumb.png"; }

        /// <summary>
        /// Asks the GL library once. A null result is not cached, because ?? treats null as
        /// missing, so the next call asks again.
        /// </summary>
        public static string GetGlVersion() { return _glVersion ?? (_glVersion = OpenGlVersionLibrary.OpenGlVersionLibrary.getGlVersion()); }

        /// <summary>
        /// Takes the text before the first space, e.g. "4.6.0 Build 27" gives "4.6.0"; with no
        /// space the whole version string is used.
        /// </summary>
        public static string GetGlSeries() { return _glSeries ?? (_glSeries = GetGlVersion().Split(' ')[0]); }

        /// <summary>
        /// Parses the leading major.minor number from the GL version text by copying characters
        /// until a second dot or a whitespace character.
        /// </summary>
        private static double getGlSeries()
        {
            string val = string.Empty;
            int dotCout = 0;
            int digitCount = 0;
            string s = GetGlVersion();

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (char.IsNumber(c))
                {
                    digitCount++;
                    val += c.ToString();
                }
                else
                {
                    if (c.Equals('.'))
                    {
                        dotCout++;

                        // Breaking before the second dot is appended keeps only major.minor:
                        // "4.6.0 Build" collects "4", ".", "6" and then stops, giving 4.6.
                        if (dotCout > 1)
                            break;
                    }

                    val += c.ToString();
                }

                // The whitespace character has already been appended, so "3.3 Core" yields "3.3 ".
                // Invariant parsing accepts trailing white space and returns 3.3.
                if (char.IsWhiteSpace(c))
                    break;
            }

            // With no digits at all, including an empty version string, the result is 0.0 and no
            // parse is attempted.
            if (digitCount > 0)
            {
                return double.Parse(val, CultureInfo.InvariantCulture);
            }

            return 0.0;
        }

        /// <summary>
        /// Runs the check only on the first call and stores its result; later calls return the
        /// stored value.
        /// </summary>
        public static bool GetGlSeriesSupport()
        {
            if (!_isReadGlSeriesSupport)
                return _isGlSupport = CheckGlSeriesSupport();
            return _isGlSupport;
        }

        public static bool CheckGlSeriesSupport()
        {
            _isReadGlSeriesSupport = true;

            // Builds a number from the OS major and minor parts, e.g. 6.1 becomes 6.1 and 10.0
            // becomes 10.0, so any version above 6.0 passes at once.
            double majorMinorVersion = (double.Parse(Environment.OSVersion.Version.Major.ToString() + @"." +
                                                    Environment.OSVersion.Version.Minor.ToString(), CultureInfo.InvariantCulture));

            // any Windows version newer than Vista is acceptable
            if (majorMinorVersion > _glMinimumAcceptableSeries) return true;

            // check if it is equivalent to Windows Vista
            if (majorMinorVersion == _glMinimumAcceptableSeries)
            {
                // get the service pack
                string servicePack = Environment.OSVersion.ServicePack;

                // if empty then this is not acceptable
                if (string.IsNullOrWhiteSpace(servicePack))
                    return false;

                // if does not contain 'Service Pack' key
                if (servicePack.IndexOf(@"Service Pack") < 0)
                    return false;

                // only the expected service pack is acceptable
                if (servicePack.CompareTo(_windowsAcceptableServicePack) == 0
                    && File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"calc.exe")))
                    return true;
            }

            // Versions below 6.0 end here. So does 6.0 unless it has the exact service pack and a
            // calc.exe file in the system folder.
            return false;
        }

        /// <summary>
        /// Tries to take the main mutex without waiting. Failing means another holder owns it,
        /// which is reported as already running.
        /// </summary>
        public static bool IsAppAlreadyRunning()
        {
            var mutex = new System.Threading.Mutex(false, GetMutexName());
            try
            {
                if (!mutex.WaitOne(0, false))
                {
                    mutex.Close();
                    return true;
                }
                return false;
            }
            finally
            {
                mutex.Dispose();
            }
        }

        /// <summary>
        /// Checks the main executable first and the report executable only if no main instance
        /// matched; both scans skip the current process.
        /// </summary>
        public static bool AreOtherBootstrapIsRunning()
        {
            bool a = AreOtherInstanceOfBinaryIsRunning(GetAppMainName(), true);

            if (a)
                return true;

            bool b = AreOtherInstanceOfBinaryIsRunning(GetAppReportName(), true);

            if (b)
                return true;

            return false;
        }

        /// <summary>
        /// A process counts only if it is not skipped as the current one, its StartInfo user name
        /// equals this process's, and its executable sits in this assembly's folder, compared
        /// case-insensitively.
        /// </summary>
        private static bool AreOtherInstanceOfBinaryIsRunning(string procName, bool IgnoreCurrentProcess)
        {
            bool isRunning = false;

            // check if the file bootstrap is running
            string currDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var userName = Process.GetCurrentProcess().StartInfo.UserName;
            Process[] processes = Process.GetProcessesByName(procName);

            foreach (Process p in processes)
            {
                string path = null;
                if (IgnoreCurrentProcess && p.Id == Process.GetCurrentProcess().Id) continue;
                // Reading another process's details can fail; each of the three caught exceptions
                // skips that process instead of ending the scan.
                try
                {
                    if (p.StartInfo == null) continue;
                    if (string.Compare(p.StartInfo.UserName, userName) != 0) continue;
                    path = Path.GetDirectoryName(p.MainModule.FileName);
                }
                catch (System.NotSupportedException)
                {
                    continue;
                }
                catch (System.InvalidOperationException)
                {
                    continue;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    continue;
                }

                // The first match ends the scan, so the result is true as soon as one qualifying
                // process is found.
                if (string.Equals(currDir, path, StringComparison.OrdinalIgnoreCase))
                {
                    isRunning = true;
                    break;
                }
            }

            return isRunning;
        }

        /// <summary>
        /// Same non-blocking probe as IsAppAlreadyRunning, but on the report mutex name.
        /// </summary>
        public static bool IsMutexAlreadyCreated()
        {
            var mutex = new System.Threading.Mutex(false, GetReportMutexName());
            try
            {
                if (!mutex.WaitOne(0, false))
                {
                    mutex.Close();
                    return true;
                }
                return false;
            }
            finally
            {
                mutex.Dispose();
            }
        }

        public static string GetWebDevToolUrl() { return @"https://github.com/chromedevtools/devtools-protocol/wiki/TargetDomain"; }

        public static bool GetIsUsingGlobalExceptionHandler() { return false; }

        public static bool GetIsUsingLocalLogger() { return false; }

        public static bool GetIsUsingFileAppender() { return false; }

        public static bool GetIsReset() { return IsReset; }

        public static void SetIsReset(bool value) { IsReset = value; }

        public static bool GetIsUpdatable() { return true; }

        public static bool GetIsAutoSearchWhenEnableChecked() { return false; }

        public static string GetDefaultStateXrefType() { return @"st"; }

        public static string GetDefaultProfile() { return string.Empty; }

        public static int GetDefaultMaxResultsCapacity() { return 0; }

        public static string GetDefaultDatabase() { return @"Local"; }

        public static UpdateTryInfo GetOnUpdateTryFailed() { return _onUpdateTryFailed; }

        public static UpdateTryInfo GetOnUpdateTryNoInet() { return _onUpdateTryNoInet; }

        public static UpdateTryInfo GetOnGetLatestReleaseTryFailed() { return _onGetLatestReleaseTryFailed; }

        public static UpdateTryInfo GetOnGetLatestReleaseTryNoInet() { return _onGetLatestReleaseTryNoInet; }

        public static UpdateTryInfo GetOnCompareTryFailed() { return _onCompareTryFailed; }

        public static bool GetIsUpdateCheckEnabled() { return true; }

        /// <summary>
        /// Null until SetRandomAppKey is called; nothing in this class generates it.
        /// </summary>
        public static string GetRandomAppKey() { return _randomAppKey; }

        public static void SetRandomAppKey(string value) { _randomAppKey = value; }

        public static string GetConfigDirectory()
        {
            return @"Config/";
        }

        /// <summary>
        /// Resolves to &lt;roaming app data&gt;\GarbeLia\AppData\Cache. The sibling methods below
        /// differ only in the last folder name.
        /// </summary>
        public static string GetLogDirLocal()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(), @"Cache");
        }

        public static string GetLogDirLocalNonPersistent()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(),
                @"Temp");
        }

        public static string GetLogDirLocalPersistent()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(), @"Archive");
        }

        public static string GetLogDirUserDefined()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(), "Resources");
        }

        /// <summary>
        /// Returns the same path as GetMyAppLocalDir. MainViewModel reads its source folder from
        /// this value.
        /// </summary>
        public static string GetAppDataDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir());
        }

        public static string GetLogDirUserStoreData()
        {
            // Roots Cache beside the running executable, whose path comes from the first
            // command-line argument, not under application data.
            return Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), @"Cache");
        }

        public static string GetLogDirPersonal()
        {
            // Appends My Documents to the user's Personal folder itself, which gives a nested
            // folder of that name.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                @"My Documents");
        }

        public static string GetMyAppLocalDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir());
        }

        public static string GetMyAppLocalVarDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(), @"Var");
        }

        public static string GetMyAppLocalVarLogDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                GetDataDir(), @"Sys");
        }

        public static int GetMaxKeepDuplicateInSeconds() { return 30000; }

        public static string GetDefaultErrorInstruction()
        {
            return "";
        }

        public static string GetAfterLastErrorInstruction()
        {
            return "";
        }

        public static string GetErrorLine()
        {
            return @"________________________________________________________________________________________________";
        }

        public static string GetErrorMiddleChunk()
        {
            return "";
        }

        public static string GetAssemblyLogName() { return @"assembly-lasterr.dat"; }

        public static string GetErrorCredit()
        {
            return "";
        }

        public static string GetReportLogName() { return @"report-lasterr.dat"; }

        public static string GetAppMainName() { return @"GarbeLia_Main"; }

        public static string GetMainExecutableName() { return @"GarbeLia_Main.exe"; }

        public static string GetAppReportName() { return @"GarbeLia_Report"; }

        public static string GetReportExecutableName() { return @"GarbeLia_Report.exe"; }

        public static string GetAppMainProperName() { return @"Garbelia"; }

        public static string GetAppReportProperName() { return @"Garbelia – Laporan"; }

        public static string GetMainLogName() { return @"main-lasterr.dat"; }

        public static string GetMinOsVersion() { return @"6.1"; }

        public static string GetMinOsServicePack() { return @"Service Pack 1"; }

        public static bool GetCompatible() { return true; }

        /// <summary>
        /// Both values come from the profile object returned by ProfileInfo.GetProfileInfo and are
        /// read on every call.
        /// </summary>
        public static string GetCurDate() { return ProfileInfo.GetProfileInfo().GetModTime(); }

        public static string GetListFileName() { return ProfileInfo.GetProfileInfo().GetListFileName(); }

        public static string GetWikiHref()
        {
            return "";
        }

        public static string GetDevelopHref()
        {
            return "";
        }

        public static string GetLatestReleaseWikiHref()
        {
            return "";
        }

        public static string GetReleaseHref()
        {
            return "";
        }

        public static string GetSourceForgeHref()
        {
            return "";
        }

        public static string GetBinGitHref()
        {
            return "";
        }

        public static string GetBinGitCdnHref()
        {
            return "";
        }

        public static string GetBinSourceForgeHref()
        {
            return "";
        }

        public static string GetBinSfJsDelivrHref()
        {
            return "";
        }

        public static string GetBinSfRawGitHubHref()
        {
            return "";
        }

        public static string GetBinDataGitHref()
        {
            return "";
        }

        public static string GetBinDataGitCdnHref()
        {
            return "";
        }

        /// <summary>
        /// Every mirror, data and document link getter from here to the end of the region returns
        /// an empty string, as do the query and fragment getters.
        /// </summary>
        public static string GetMirrorHref01() { return ""; }

        public static string GetMirrorHref02() { return ""; }

        public static string GetMirrorHref03() { return ""; }

        public static string GetMirrorHref04() { return ""; }

        public static string GetMirrorHref05() { return ""; }

        public static string GetMirrorHref06() { return ""; }

        public static string GetMirrorHref07() { return ""; }

        public static string GetMirrorHref08() { return ""; }

        public static string GetMirrorHref09() { return ""; }

        public static string GetMirrorHref10() { return ""; }

        public static string GetMirrorHref11() { return ""; }

        public static string GetMirrorHref12() { return ""; }

        public static string GetMirrorHref13() { return ""; }

        public static string GetMirrorHref14() { return ""; }

        public static string GetMirrorHref15() { return ""; }

        public static string GetMirrorHref16() { return ""; }

        public static string GetMirrorHref17() { return ""; }

        public static string GetMirrorHref18() { return ""; }

        public static string GetMirrorHref19() { return ""; }

        public static string GetMirrorHref20() { return ""; }

        public static string GetMirrorHref21() { return ""; }

        public static string GetMirrorHref22() { return ""; }

        public static string GetMirrorIndexHref() { return ""; }

        public static string GetMirrorQuery() { return string.Empty; }

        public static string GetMirrorFragment() { return string.Empty; }

        public static string GetDataIndexHref() { return ""; }

        public static string GetDataHref01() { return ""; }

        public static string GetDataHref02() { return ""; }

        public static string GetDataHref03() { return ""; }

        public static string GetDataHref04() { return ""; }

        public static string GetDataHref05() { return ""; }

        public static string GetDataHref06() { return ""; }

        public static string GetDataHref07() { return ""; }

        public static string GetDataHref08() { return ""; }

        public static string GetDataHref09() { return ""; }

        public static string GetDataHref10() { return ""; }

        public static string GetDataHref11() { return ""; }

        public static string GetDataHref12() { return ""; }

        public static string GetDataHref13() { return ""; }

        public static string GetDataHref14() { return ""; }

        public static string GetDataHref15() { return ""; }

        public static string GetDataHref16() { return ""; }

        public static string GetDataListHref() { return ""; }

        public static string GetDocHref01() { return ""; }

        public static string GetDocHref02() { return ""; }

        public static string GetDocHref03() { return ""; }

        public static string GetDocHref04() { return ""; }

        public static string GetDocHref05() { return ""; }

        public static string GetDocHref06() { return ""; }

        public static string GetDocHref07() { return ""; }

        public static string GetDocHref08() { return ""; }

        public static string GetDocHref09() { return ""; }

        public static string GetDocHref10() { return ""; }

        public static string GetDocHref11() { return ""; }

        public static string GetDocIndexHref() { return ""; }

        public static string GetDocExtraHref() { return ""; }

        /// <summary>
        /// Hashes the UTF-8 bytes of the current user name with MD5. The same name always gives the
        /// same hash, which keeps the per-user mutex names stable.
        /// </summary>
        public static string GetUserHash()
        {
            byte[] data = Encoding.UTF8.GetBytes(Environment.UserName);
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(data);
            md5.Clear();
            // The result is 32 lowercase hex characters, e.g. bytes 0x0A and 0xFF become "0A-FF",
            // then "0a-ff", then "0aff".
            return BitConverter.ToString(hash).ToLower().Replace(@"-", string.Empty);
        }

        public static bool GetIsCredentialProvided() { return false; }

        /// <summary>
        /// Returns the rooted app data folder path, not credential text.
        /// </summary>
        public static string GetCredential() { return GetMyAppLocalDir(); }

        public static bool GetIsLicenseProvided() { return false; }

        public static string GetLicense() { return @"Source/Code/Core/NumSys/Files/Jatiwangi.cs"; }

        public static string GetCopyRightRef() { return @"https://garbelia.example/copyright"; }

        public static string GetLanguageDir() { return @"Language/"; }

        public static string GetRecommendation() { return string.Empty; }

        #endregion

        public sealed partial class UpdateTryInfo
        {
            private bool _isContinueNextTry;
            private UpdateTryWaitMode _waitMode;
            /// <summary>
            /// The flag is stored as given. The wait mode is kept only while GetIsUpdatable is
            /// true; otherwise it becomes the enum's default value.
            /// </summary>
            public UpdateTryInfo(bool isContinueNextTry, UpdateTryWaitMode waitMode)
            {
                setContinueNextTry(isContinueNextTry);
                setTryWaitMode(AppInfo.GetIsUpdatable() ? waitMode : default(UpdateTryWaitMode));
            }
        }
    }
}
