/*
 * Picks a content source for a set of paths according to their extensions.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ContentSourceFactory
{
    public ContentSourceFactory()
    {
    }

    /// <summary>
    /// Paths are checked in order, and the multi-part test comes first for each path. If nothing
    /// matches, the fallback gets the first path, or null for an empty list.
    /// </summary>
    public static IStringHolder CreateContentSource(IEnumerable<string> paths)
    {
        foreach (string path in paths)
        {
            if (MultiExtensionSource.IsMultiPartExtension(path))
            {
                return new MultiExtensionSource(path);
            }
            if (SingleExtensionSource.IsSingleExtensionFile(path))
            {
                return new SingleExtensionSource(path);
            }
        }
        return new FallbackContentSource(paths.FirstOrDefault());
    }
}
