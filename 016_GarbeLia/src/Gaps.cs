using System.Collections.Generic;
using System.Configuration;
using Info.GarbeLia.Database;

/// <summary>Report ids of the sync host.</summary>
internal static class Error
{
    public const int GarbeLiaBug = 1;
}

/// <summary>Trace ids of the sync host's login and sync steps.</summary>
internal enum EBOOK_LOG_CODE
{
    SYNC_CONNECT = 6000,
    ERROR_NECESAARY_PARAM = 6001
}

/// <summary>Trace ids by class.</summary>
internal static class Category
{
    public const int UserRepository = 8000;
}

/// <summary>The download states of a book that is read while it is still being downloaded.</summary>
internal enum eCdtContentDownloadStatus
{
    CDT_CDS_INCREASING = (int)CLI_DOWNLOAD_STATUS.Downloading,
    CDT_CDS_INCREASE_INTERRUPTED = (int)CLI_DOWNLOAD_STATUS.PartStop,
    CDT_CDS_INCREASED = (int)CLI_DOWNLOAD_STATUS.Downloaded
}

internal static class ArrayHelper
{
    /// <summary>The parts joined into one path.</summary>
    public static string joinPath<T>(IEnumerable<T> parts)
    {
        return System.IO.Path.Combine(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(parts, part => part.ToString())));
    }
}

/// <summary>Query string helpers.</summary>
internal static class HttpUtil
{
    public static string GetQueryStringValue(string url, string key)
    {
        return System.Web.HttpUtility.ParseQueryString(new System.Uri(url).Query)[key];
    }
}

/// <summary>
/// Store values that the first commit does not hold; they are read from the program's
/// configuration file (appSettings) and are null when unset.
/// </summary>
internal static class OauthTwitter
{
    public static readonly string SHELF_CODE_KEY = ConfigurationManager.AppSettings["SHELF_CODE_KEY"];
}

internal static class LIST_DEVICE
{
    public static readonly string LIST_DEVICE_BOOK_TEXT = ConfigurationManager.AppSettings["LIST_DEVICE_BOOK_TEXT"];
}
