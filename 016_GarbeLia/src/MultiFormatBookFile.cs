/*
 * Wraps a book path for formats matched by three decoded extensions. The path-taking
 * AccessStoredValue overload removes two side files named by swapping the path's extension for two
 * decoded ones. Each delete catches IOException on its own, so a failure on the first does not
 * stop the second; other exception types propagate.
 */
using System;
using System.IO;

internal sealed class MultiFormatBookFile : IValueHolder
{
    private string filePath;

    public MultiFormatBookFile(string path)
    {
        this.SetFilePath(path);
    }

    public string AccessStoredValue()
    {
        return this.filePath;
    }

    private void SetFilePath(string path)
    {
        this.filePath = path;
        return;
    }

    public void AccessStoredValue(string path)
    {
        MultiFormatBookFile.DeleteTempFiles(path);
        return;
    }

    /// <summary>
    /// Cover thumbnails are made by the reader's renderer, which is not part of the sync host.
    /// </summary>
    public static void CreateOpaxThumbnail(string path)
    {
    }

    public static void DeleteTempFiles(string path)
    {
        try
        {
            File.Delete(Path.ChangeExtension(path, StringDecoder.GetString(-905201578)));
        }
        catch (IOException)
        {
        }
        try
        {
            File.Delete(Path.ChangeExtension(path, StringDecoder.GetString(-905201571)));
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Path.GetExtension keeps the leading dot, and the result is lowercased before comparison;
    /// HasSupportedExtension runs the same test.
    /// </summary>
    public static bool IsSupportedExtension(string path)
    {
        string extension = Path.GetExtension(path);
        bool result;
        if (extension.ToLower() == StringDecoder.GetString(-905201600) || extension.ToLower() == StringDecoder.GetString(-905201612) || extension.ToLower() == StringDecoder.GetString(-905201605))
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public static bool HasSupportedExtension(string path)
    {
        string extension = Path.GetExtension(path);
        bool result;
        if (extension.ToLower() == StringDecoder.GetString(-905201600) || extension.ToLower() == StringDecoder.GetString(-905201612) || extension.ToLower() == StringDecoder.GetString(-905201605))
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }
}
