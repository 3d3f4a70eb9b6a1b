/// <summary>
/// The shelf ids the settings view model keeps a display for, one per kind of shelf.
/// </summary>
internal static class BookShelfType
{
    public const string Default = "Default";

    public const string Normal = "Normal";

    public const string Smart = "Smart";
}
