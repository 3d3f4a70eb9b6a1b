/*
 * Holds application-wide settings as static fields, most left at their declared defaults, plus
 * feature flags built during static initialization. The application name is read from the resource
 * string table on every access. Each FeatureFlag applies its initial on/off state first and then a
 * mode that is kept only when composition is supported.
 */
#region using


#endregion

#pragma warning disable 1591
internal sealed partial class AppConstants {
    private static string _applicationVersion;
    private static string _systemAvailableVersion;
    private static string _applicationProductVersion;
    private static string _rwVersion;
    private static string _licenseToolRedirectPath;
    private static string _contentMailForwardRedirectPath;
    private static bool _emptyVersionAsExcluded;
    private static string _redirectPath;
    private static string _templatePath = null;
    private static string _licenseValidCheckPath = null;
    private static string _systemAvailableProductVersion = null;
    private static bool _useProxyDefaultCredentials = false;
    private static double _defaultFormDpi = 6d;
    private static string _serverEncoding = "UTF-8";
    /// <summary>
    /// Public mutable field starting false. Unlike the private settings, any caller can write it
    /// directly.
    /// </summary>
    public static bool IsEnabled = false;
    /// <summary>
    /// Every flag is constructed during static initialization, so IsCompositionSupported is
    /// consulted then, once per flag.
    /// </summary>
    private static FeatureFlag _compositeState = new FeatureFlag(false, FlagMode.StartUp);
    private static FeatureFlag _confineMachineContentArrangeMenuState = new FeatureFlag(true, FlagMode.StartUp);
    private static FeatureFlag _confineMachineContentDownloadMenuState = new FeatureFlag(true, FlagMode.StartUp);
    private static FeatureFlag _displayContentPropertySimplyState = new FeatureFlag(false, FlagMode.StartUp);
    private static FeatureFlag _unsupportedContentReplaceImageExceptExtensionState = new FeatureFlag(true, FlagMode.StartUp);

    /// <summary>
    /// アプリケーション名
    /// </summary>
    public static string AppName {
        get { return ResourceStrings.LoadString(1043342401); }
    }

    public sealed partial class FeatureFlag {
        private bool _state;
        private FlagMode _mode;

        public FeatureFlag(bool initialState, FlagMode availableItems) {
            SetState(initialState);
            // Only the mode argument depends on composition support. When it is unsupported,
            // FlagMode.None replaces the caller's mode, while the boolean passed just before is
            // applied as given.
            SetState(AppConstants.IsCompositionSupported() ? availableItems : FlagMode.None);
        }
    }
}
#pragma warning restore 1591
