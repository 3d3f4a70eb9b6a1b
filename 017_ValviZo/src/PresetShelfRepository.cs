using System.Collections.Generic;
using Info.GarbeLia.Database;

/// <summary>
/// Preset smart bookshelves: their definitions are a resource of the sync host that this viewer
/// does not carry, so there are none (null, which BookShelfBootstrap passes on).
/// </summary>
internal static class PresetShelfRepository
{
    public static List<PresetSmartBookShelfWrapper> GetPresetSmartBookShelfList()
    {
        return null;
    }
}
