/*
 * Builds unique file paths for downloaded book files. Each overload derives a base name and
 * extension, mostly from a URL's last segment. It passes them, with a folder from the user
 * repository's UserOption or UserPreference, to the three-string overload. That overload appends a
 * counter until no existing file has the name.
 */
using GarbeLia.Core.Book;
using System;
using System.IO;

internal class FileNameGenerator : IBookPathResolver
{
    public virtual string GetFileName(int index, string title, EbookFile fileInfo)
    {
        Uri uRI = new Uri(fileInfo.FileUrl);
        // A URL with no path segments falls back to a decoded default name; the index goes after a
        // decoded separator.
        string text = (uRI.Segments.Length != 0) ? uRI.Segments[uRI.Segments.Length - 1] : StringDecoder.GetString(-905200048);
        string text2 = Path.GetFileNameWithoutExtension(text) + StringDecoder.GetString(-905200057) + index;
        string extension = Path.GetExtension(text);
        return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserOption(), text2, extension);
    }

    public virtual string GetFileName(Uri fileUrl, string title, string fileExt, bool useOption)
    {
        string text = (fileUrl.Segments.Length != 0) ? fileUrl.Segments[fileUrl.Segments.Length - 1] : StringDecoder.GetString(-905200048);
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(text);
        string extension = Path.GetExtension(text);
        return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserOption(), fileNameWithoutExtension, extension);
    }

    public virtual string GetFileName(string suffix, Uri fileUrl)
    {
        string text = (fileUrl.Segments.Length != 0) ? fileUrl.Segments[fileUrl.Segments.Length - 1] : StringDecoder.GetString(-905200052);
        string text2 = Path.GetFileNameWithoutExtension(text) + StringDecoder.GetString(-905200068) + suffix;
        string extension = Path.GetExtension(text);
        return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserOption(), text2, extension);
    }

    public virtual string GetFileName(Uri fileUrl, string fileExt)
    {
        string text = (fileUrl.Segments.Length != 0) ? fileUrl.Segments[fileUrl.Segments.Length - 1] : StringDecoder.GetString(-905200092);
        // A non-blank fileExt wins over the URL's extension; leading dots are trimmed and a
        // decoded prefix added. The base name is a decoded constant.
        string text2 = (!string.IsNullOrWhiteSpace(fileExt)) ? fileExt : Path.GetExtension(text);
        text2 = StringDecoder.GetString(-905203984) + text2.TrimStart(new char[]
        {
            '.'
        });
        return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserPreference(), StringDecoder.GetString(-905200092), text2);
    }

    /// <summary>
    /// Tries name plus ext first, then the decoded separator with a counter from 1 upward until
    /// File.Exists is false; each try starts from the base name, so counters never stack.
    /// </summary>
    public virtual string GetFileName(string folder, string fileName, string fileExt)
    {
        string text = Path.Combine(folder, fileName + fileExt);
        int num = 1;
        while (File.Exists(text))
        {
            text = Path.Combine(folder, fileName + StringDecoder.GetString(-905200068) + num.ToString() + fileExt);
            num++;
        }
        return text;
    }

    public virtual string GetFileName(string path, string fileExt, bool useOption)
    {
        // An empty path falls back to a decoded default. The decoded prefix is added only when the
        // chosen extension differs from fileExt; useOption picks UserOption over UserPreference.
        string text = (path.Length > 0) ? path : StringDecoder.GetString(-905200087);
        string text2 = (!string.IsNullOrWhiteSpace(fileExt)) ? fileExt : Path.GetExtension(text);
        if (string.Compare(text2, fileExt) != 0)
        {
            text2 = StringDecoder.GetString(-905203984) + text2.TrimStart(new char[]
            {
                '.'
            });
        }
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(text);
        if (!useOption)
        {
            return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserPreference(), fileNameWithoutExtension, text2);
        }
        return this.GetFileName(GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().UserOption(), fileNameWithoutExtension, text2);
    }
}
