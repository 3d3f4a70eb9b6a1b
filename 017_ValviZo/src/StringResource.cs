using GarbeLia.Properties;

/// <summary>
/// Fixed texts that the bookmark storage, the rating view and the viewer repository compare or
/// send: the default bookmark title is the viewer's own "Bookmark" text, the store id is the
/// configured one (AppConstants), and the rating tweet's text format is the product's own, read
/// from the configuration file (appSettings, by member name) and null when unset.
/// </summary>
internal static class StringResource
{
    public static string BOOKMARK_DEFAULT_TITLE
    {
        get { return Resources.Bookmark; }
    }

    public static string USER_STORE_ID
    {
        get { return AppConstants.GetStoreId(); }
    }

    /// <summary>Format of the rating tweet: {0} the book name, {1} and {2} the viewer code and password.</summary>
    public static string path_MyLibraryEvaluate
    {
        get { return System.Configuration.ConfigurationManager.AppSettings[nameof(path_MyLibraryEvaluate)]; }
    }
}
