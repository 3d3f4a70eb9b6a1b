/*
 * Wraps a path for the single format matched by one decoded extension. Its path-taking
 * AccessStoredValue overload deletes a companion file named by appending a decoded suffix to the
 * full path.
 */
using System;
using System.IO;

internal sealed class SingleFormatBookFile : IValueHolder
{
    private string filePath;

    public SingleFormatBookFile(string path)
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
        SingleFormatBookFile.DeleteFile(path);
        return;
    }

    /// <summary>
    /// Cover thumbnails are made by the reader's renderer, which is not part of the sync host.
    /// </summary>
    public static void CreateOpaxThumbnail(string path)
    {
    }

    public static void DeleteFile(string path)
    {
        try
        {
            // Appends rather than replaces: "x.ext" becomes "x.ext" plus the suffix. An
            // IOException is ignored.
            File.Delete(path + StringDecoder.GetString(-905201617));
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Lowercases the extension, dot included, before comparing; HasMatchingExtension is the same
    /// test.
    /// </summary>
    public static bool IsMatchingExtension(string path)
    {
        bool result;
        if (Path.GetExtension(path).ToLower() == StringDecoder.GetString(-905201646))
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    public static bool HasMatchingExtension(string path)
    {
        bool result;
        if (Path.GetExtension(path).ToLower() == StringDecoder.GetString(-905201646))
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
