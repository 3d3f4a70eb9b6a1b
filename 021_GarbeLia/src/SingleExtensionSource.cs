/*
 * Wraps a path in the single-extension format and deletes its one companion file.
 */
using System.IO;

internal sealed class SingleExtensionSource : IStringHolder
{
    private string path;

    public SingleExtensionSource(string path)
    {
        SetPath(path);
    }

    public string GetValue()
    {
        return path;
    }

    private void SetPath(string value)
    {
        path = value;
    }

    public void SetValue(string value)
    {
        DeleteSidecarFile(value);
    }

    /// <summary>
    /// Unlike the multi-part source, this appends the table string to the full path, so the
    /// original extension is kept.
    /// </summary>
    public static void DeleteSidecarFile(string path)
    {
        try
        {
            File.Delete(path + StringTable.Get(1605471081));
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Case-insensitive extension match against one table string; HasSingleExtension runs the same
    /// test.
    /// </summary>
    public static bool IsSingleExtensionFile(string path)
    {
        if (Path.GetExtension(path).ToLower() == StringTable.Get(1605470994))
        {
            return true;
        }
        return false;
    }

    public static bool HasSingleExtension(string path)
    {
        if (Path.GetExtension(path).ToLower() == StringTable.Get(1605470994))
        {
            return true;
        }
        return false;
    }
}
