/*
 * Picks an IValueHolder for a list of paths, testing each path in order against the multi-format
 * check and then the single-format check, and returning the first match.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class BookFileFactory
{
    public static IValueHolder Create(IEnumerable<string> paths)
    {
        foreach (string path in paths)
        {
            if (MultiFormatBookFile.IsSupportedExtension(path))
            {
                return new MultiFormatBookFile(path);
            }
            if (SingleFormatBookFile.IsMatchingExtension(path))
            {
                return new SingleFormatBookFile(path);
            }
        }
        // With no match, the fallback wraps the first path, or null for an empty sequence.
        return new FallbackBookFile(paths.FirstOrDefault<string>());
    }
}
