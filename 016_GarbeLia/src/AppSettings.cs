internal sealed partial class AppSettings
{
    private static string textSetting1;

    private static string textSetting2;

    private static string textSetting3;

    private static string textSetting4;

    private static string textSetting5;

    private static string textSetting6;

    private static bool flagSetting1;

    private static string textSetting7;

    public AppSettings()
    {
    }

    private static string optionalText1 = null;

    private static string optionalText2 = null;

    private static string optionalText3 = null;

    private static bool flagSetting2 = false;

    /// <summary>
    /// Defaults to 6.
    /// </summary>
    private static double numericSetting = 6d;

    /// <summary>
    /// Decoded once, when the static fields are initialised, and then kept for the life of the
    /// process.
    /// </summary>
    private static string defaultText = StringDecoder.GetString(-905204842);

    /// <summary>
    /// Public and writable, so any code can switch it at run time, and it starts off.
    /// </summary>
    public static bool DebugMode = false;

    /// <summary>
    /// Each toggle's level goes through the FeatureToggle constructor, which replaces it with
    /// FlagLevel.None when AppSettings.ku() returns false.
    /// </summary>
    private static AppSettings.FeatureToggle toggle1 = new AppSettings.FeatureToggle(false, AppSettings.FlagLevel.Standard);

    private static AppSettings.FeatureToggle toggle2 = new AppSettings.FeatureToggle(true, AppSettings.FlagLevel.Standard);

    private static AppSettings.FeatureToggle toggle3 = new AppSettings.FeatureToggle(true, AppSettings.FlagLevel.Standard);

    private static AppSettings.FeatureToggle toggle4 = new AppSettings.FeatureToggle(false, AppSettings.FlagLevel.Standard);

    private static AppSettings.FeatureToggle toggle5 = new AppSettings.FeatureToggle(true, AppSettings.FlagLevel.Standard);

    public static string AppName
    {
        get
        {
            // Decoded afresh on every read rather than cached in a field.
            return StringDecoder.GetString(-905204861);
        }
    }

    public sealed partial class FeatureToggle
    {
        private bool enabled;

        private AppSettings.FlagLevel level;

        public FeatureToggle(bool enabled, AppSettings.FlagLevel level)
        {
            ajy(enabled);
            // The requested level is passed on only when AppSettings.ku() returns true, and
            // otherwise FlagLevel.None is passed whatever the caller asked for.
            ajy(AppSettings.ku() ? level : AppSettings.FlagLevel.None);
        }
    }
}
