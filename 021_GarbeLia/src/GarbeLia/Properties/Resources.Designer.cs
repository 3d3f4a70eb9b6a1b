#pragma warning disable 1591

namespace GarbeLia.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.pl(1605473185), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string APP_library_smart_condition_all {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472835), resourceCulture);
            }
        }

        public static string APP_library_smart_condition_recent_purchased {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472873), resourceCulture);
            }
        }

        public static string APP_library_smart_condition_recent_read {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472826), resourceCulture);
            }
        }

        public static string APP_library_smart_condition_unread {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472968), resourceCulture);
            }
        }

        public static string AppInitError {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472915), resourceCulture);
            }
        }

        public static string AppLaunchDuplicated {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472908), resourceCulture);
            }
        }

        public static string AppRunning {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472934), resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472593), resourceCulture);
            }
        }

        public static string CloseDisabled {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472580), resourceCulture);
            }
        }

        public static string CloseHover {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472624), resourceCulture);
            }
        }

        public static string CloseNormal {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472611), resourceCulture);
            }
        }

        public static string ClosePressed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472541), resourceCulture);
            }
        }

        public static string CloseWindow {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472526), resourceCulture);
            }
        }

        public static string Continue {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472568), resourceCulture);
            }
        }

        public static string CopyCommandStr {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472553), resourceCulture);
            }
        }

        public static string DownloadFailed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472708), resourceCulture);
            }
        }

        public static string DownloadingEbook {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472755), resourceCulture);
            }
        }

        public static string ErrorCannotOpenEbook {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472744), resourceCulture);
            }
        }

        public static string ErrorCannotReadOnPC {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472653), resourceCulture);
            }
        }

        public static string ErrorDownloadLimitOver {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472679), resourceCulture);
            }
        }

        public static string ErrorEbookIDNotPresent {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472346), resourceCulture);
            }
        }

        public static string ErrorEbookNotFound {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472377), resourceCulture);
            }
        }

        public static string ErrorInvalidEbookFormat {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472272), resourceCulture);
            }
        }

        public static string ErrorLoginDoing {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472310), resourceCulture);
            }
        }

        public static string ErrorUnknownEbookFormat {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472300), resourceCulture);
            }
        }

        public static string ErrorUnsupportedEbookVersion {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472450), resourceCulture);
            }
        }

        public static string ExpiredReadingLimit {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472495), resourceCulture);
            }
        }

        public static string FullScreen {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472385), resourceCulture);
            }
        }

        public static string InternalError {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472432), resourceCulture);
            }
        }

        public static string InternalErrorPleaseRetryLogin {
            get {
                return ResourceManager.GetString(StringTable.pl(1605472428), resourceCulture);
            }
        }

        public static string InvalidLicense {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476168), resourceCulture);
            }
        }

        public static string License {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476199), resourceCulture);
            }
        }

        public static string LicenseError {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476117), resourceCulture);
            }
        }

        public static string LicenseErrorCannotProvide {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476102), resourceCulture);
            }
        }

        public static string LicenseErrorInvalidFormat {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476134), resourceCulture);
            }
        }

        public static string LicenseErrorLimit {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476294), resourceCulture);
            }
        }

        public static string LicenseNotFound {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476350), resourceCulture);
            }
        }

        public static string LicenseOrReadingLimitOverError {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476244), resourceCulture);
            }
        }

        public static string Login {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476275), resourceCulture);
            }
        }

        public static string LoginCancelled {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476263), resourceCulture);
            }
        }

        public static string LoginDoing {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475922), resourceCulture);
            }
        }

        public static string LoginFailed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475917), resourceCulture);
            }
        }

        public static string LoginRequired {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475967), resourceCulture);
            }
        }

        public static string Logout {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475947), resourceCulture);
            }
        }

        public static string LogoutDoing {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475870), resourceCulture);
            }
        }

        public static string LogoutFailed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475848), resourceCulture);
            }
        }

        public static string MachineLimitReached {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475877), resourceCulture);
            }
        }

        public static string MachineRegisterFailed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476063), resourceCulture);
            }
        }

        public static string MachineRegistering {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476083), resourceCulture);
            }
        }

        public static string MachineUnregisterRequired {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476074), resourceCulture);
            }
        }

        public static string Mailaddress {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475978), resourceCulture);
            }
        }

        public static string MailaddressRequired {
            get {
                return ResourceManager.GetString(StringTable.pl(1605476004), resourceCulture);
            }
        }

        public static string MaximizeWindow {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475678), resourceCulture);
            }
        }

        public static string MinimizeWindow {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475701), resourceCulture);
            }
        }

        public static string NameOfDefaultBookshelf {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475680), resourceCulture);
            }
        }

        public static string NameOfDefaultshelf {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475591), resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475646), resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475617), resourceCulture);
            }
        }

        public static string PasswordRequired {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475798), resourceCulture);
            }
        }

        public static string ReadingLimitDateTime {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475791), resourceCulture);
            }
        }

        public static string RestLang {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475808), resourceCulture);
            }
        }

        public static string RestoreWindow {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475729), resourceCulture);
            }
        }

        public static string SearchDictionary {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475725), resourceCulture);
            }
        }

        public static string SearchWeb {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475770), resourceCulture);
            }
        }

        public static string SearchWiki {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475754), resourceCulture);
            }
        }

        public static string ShallICloseViewer {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475397), resourceCulture);
            }
        }

        public static string Unregister {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475453), resourceCulture);
            }
        }

        public static string WebErrorAccessDenied {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475436), resourceCulture);
            }
        }

        public static string WebErrorCannotAccess {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475329), resourceCulture);
            }
        }

        public static string WebErrorConnectionFailed {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475386), resourceCulture);
            }
        }

        public static string WebErrorDisconnected {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475547), resourceCulture);
            }
        }

        public static string WebErrorNotFound {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475580), resourceCulture);
            }
        }

        public static string WebErrorProtocolError {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475477), resourceCulture);
            }
        }

        public static string WebErrorProxyAuthRequired {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475465), resourceCulture);
            }
        }

        public static string WebErrorTimeout {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475497), resourceCulture);
            }
        }

        public static string Yes {
            get {
                return ResourceManager.GetString(StringTable.pl(1605475143), resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
