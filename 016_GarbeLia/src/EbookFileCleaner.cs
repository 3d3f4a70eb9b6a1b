/*
 * Deletes a book file after letting its format handler clean up. IBE files delete their book data,
 * multi-format files their temporary files, and single-format files the file itself; the file is
 * then deleted directly.
 */
using System.IO;
using GarbeLia.Core.App.Ebook.IBE;
using GarbeLia.Core.Ebook;

internal sealed class EbookFileCleaner
{
    public static void DeleteEbookFile(string filePath)
    {
        try
        {
            if (IbeFile.IsEbookPath(filePath))
            {
                var ebook = IbeFile.Open(filePath);
                if (ebook != null)
                {
                    ebook.DeleteBook();
                    ebook.Dispose();
                }
            }
            else if (MultiFormatBookFile.HasSupportedExtension(filePath))
            {
                MultiFormatBookFile.DeleteTempFiles(filePath);
            }
            else if (SingleFormatBookFile.HasMatchingExtension(filePath))
            {
                SingleFormatBookFile.DeleteFile(filePath);
            }
        }
        catch (FileNotFoundException)
        {
        }
        catch (EbookException)
        {
        }

        // Runs even when the cleanup above failed. File.Delete does nothing for a missing file,
        // and IO errors are ignored.
        try
        {
            File.Delete(filePath);
        }
        catch (IOException)
        {
        }
    }
}
