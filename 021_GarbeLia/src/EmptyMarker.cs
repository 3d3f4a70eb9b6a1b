/// <summary>
/// A marker type with no state or members.
/// </summary>
internal sealed class EmptyMarker
{
    public EmptyMarker()
    {
    }

    /// <summary>
    /// The preset smart shelves ship as an application resource whose name is hidden (the sync
    /// host reads it through hidden strings), so none is loaded: null keeps the engine's presets.
    /// </summary>
    public static System.Collections.Generic.List<Info.GarbeLia.Database.PresetSmartBookShelfWrapper> GetPresetSmartBookShelfList()
    {
        return null;
    }
}
