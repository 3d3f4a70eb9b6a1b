/*
 * Deletes a book file together with the companion files of its format, ignoring file errors along
 * the way.
 */
using System;
using System.IO;
using GarbeLia.Core.App.Ebook.IBE;
using GarbeLia.Core.Ebook;

internal sealed class ContentCleaner
{
    public ContentCleaner()
    {
    }

    /// <summary>
    /// Only the first matching format has its companion files removed. Its errors are swallowed, so
    /// the book file itself is still deleted below.
    /// </summary>
    public static void DeleteBookFiles(string path)
    {
        try
        {
            if (IbeFile.IsIbeFile(path))
            {
                IbeFile file = IbeFile.Open(path);
                if (file != null)
                {
                    file.DeleteRelatedFiles();
                    file.Dispose();
                }
            }
            else if (MultiExtensionSource.IsMultiPartFile(path))
            {
                MultiExtensionSource.DeleteSidecarFiles(path);
            }
            else if (SingleExtensionSource.HasSingleExtension(path))
            {
                SingleExtensionSource.DeleteSidecarFile(path);
            }
        }
        catch (FileNotFoundException)
        {
        }
        catch (EbookException)
        {
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
        try
        {
            // An UnauthorizedAccessException thrown here is not caught and reaches the caller.
            File.Delete(path);
        }
        catch (IOException)
        {
        }
    }
}
