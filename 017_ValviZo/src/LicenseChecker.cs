using System.Configuration;
using System.Globalization;

/// <summary>
/// The viewer's product checks, which the first commit calls and does not hold. The switches of
/// the book-info screen (tweet, rating, related link, file size) and the tweet texts are the
/// product's own values, read from the configuration file (appSettings, by member name) and off
/// or null when unset. The licence check (clt) has no licence server here and always refuses.
/// </summary>
internal static class LicenseChecker
{
    public static string AppName
    {
        get { return AppConstants.AppName; }
    }

    public static bool IsJapaneseCulture()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja";
    }

    /// <summary>ツイート可能か</summary>
    public static bool cld() { return Flag(nameof(cld)); }

    /// <summary>評価を行えるか</summary>
    public static bool ckg() { return Flag(nameof(ckg)); }

    /// <summary>関連リンク</summary>
    public static bool clc() { return Flag(nameof(clc)); }

    /// <summary>ファイルサイズの表示</summary>
    public static bool ckx() { return Flag(nameof(ckx)); }

    /// <summary>ライセンス確認: ライセンスサーバーがないため常に拒否する</summary>
    public static bool clt() { return false; }

    public static string pa() { return Setting(nameof(pa)); }

    public static string pb() { return Setting(nameof(pb)); }

    /// <summary>ツイート画面の URL</summary>
    public static string pd() { return Setting(nameof(pd)); }

    private static string Setting(string name) { return ConfigurationManager.AppSettings[name]; }

    private static bool Flag(string name) { return string.Equals(Setting(name), "true", System.StringComparison.OrdinalIgnoreCase); }
}
