/*
 * A static holder for the IBookPathResolver that turns URLs, directories and book files into local
 * file names. SetService must run before any Request method, because each one forwards straight to
 * a GetFileName overload on the stored resolver, and a missing resolver raises
 * NullReferenceException.
 */
using System;
using GarbeLia.Core.Book;
using Info.GarbeLia.Database;

internal sealed class ServiceHost
{
    private static IBookPathResolver service;

    public static IBookPathResolver GetService()
    {
        return service;
    }

    public static void SetService(IBookPathResolver value)
    {
        service = value;
    }

    public static string RequestUrlForFile(int programId, string downloadPath, EbookFile file)
    {
        return GetService().GetFileName(programId, downloadPath, file);
    }

    public static string RequestUrlByFormat(string url, string headPath, int formatId, bool encryptFlag)
    {
        // The numeric format id is mapped through GetFormatType, so an unmapped id passes an empty
        // format; new Uri throws UriFormatException for a relative or malformed url.
        string format = DownloadHelper.GetFormatType((CLI_FILE_FORMAT_ID)formatId);
        return GetService().GetFileName(new Uri(url), headPath, format, encryptFlag);
    }

    public static string RequestUrlForPath(string path, Uri uri)
    {
        return GetService().GetFileName(path, uri);
    }

    public static string RequestUrlForUri(Uri uri, string path)
    {
        return GetService().GetFileName(uri, path);
    }

    public static string RequestUrlWithType(string directory, string name, string type)
    {
        return GetService().GetFileName(directory, name, type);
    }

    public static string RequestUrlWithFlag(string directory, string name, bool flag)
    {
        return GetService().GetFileName(directory, name, flag);
    }
}
