/*
 * Wraps a path in a multi-part format and deletes that path's two companion files, which share its
 * name with other extensions.
 */
using System.IO;

internal sealed class MultiExtensionSource : IStringHolder
{
    private string path;

    public MultiExtensionSource(string path)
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

    /// <summary>
    /// Deletes the companion files of the given path; the stored path does not change.
    /// </summary>
    public void SetValue(string value)
    {
        DeleteSidecarFiles(value);
    }

    /// <summary>
    /// Each delete has its own try, so a failure on the first still lets the second run;
    /// ChangeExtension replaces only the last extension.
    /// </summary>
    public static void DeleteSidecarFiles(string path)
    {
        try
        {
            File.Delete(Path.ChangeExtension(path, StringTable.Get(1605471062)));
        }
        catch (IOException)
        {
        }
        try
        {
            File.Delete(Path.ChangeExtension(path, StringTable.Get(1605471067)));
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Matches the extension case-insensitively, leading dot included, against three table strings.
    /// A null path makes ToLower throw. IsMultiPartFile below runs the same test.
    /// </summary>
    public static bool IsMultiPartExtension(string path)
    {
        string extension = Path.GetExtension(path);
        if (extension.ToLower() == StringTable.Get(1605471052) || extension.ToLower() == StringTable.Get(1605471088) || extension.ToLower() == StringTable.Get(1605471077))
        {
            return true;
        }
        return false;
    }

    public static bool IsMultiPartFile(string path)
    {
        string extension = Path.GetExtension(path);
        if (extension.ToLower() == StringTable.Get(1605471052) || extension.ToLower() == StringTable.Get(1605471088) || extension.ToLower() == StringTable.Get(1605471077))
        {
            return true;
        }
        return false;
    }
}
