/*
 * Holds bookshelf display settings (a title, a subtitle and a display type) as plain get/set pairs
 * with no validation, plus three static key strings shared across the process.
 */
using Info.GarbeLia.Database;

public sealed class BookshelfOptions
{
    private string _title;

    private string _subtitle;

    private CLI_BOOKSHELF_DISPLAY_TYPE _displayType;

    public BookshelfOptions()
    {
    }

    /// <summary>
    /// Decoded once, when the type is first initialized; the other two keys are literals.
    /// </summary>
    public static string PrimaryKey = StringDecoder.GetString(-905200844);

    public static string SecondaryKey = @"NoData";

    public static string TertiaryKey = @"PlaySideDataInLocalPlayer.plsvs";

    public string GetTitle() => _title;

    public void SetTitle(string value)
    {
        _title = value;
    }

    public string GetSubtitle() => _subtitle;

    public void SetSubtitle(string value)
    {
        _subtitle = value;
    }

    public CLI_BOOKSHELF_DISPLAY_TYPE GetDisplayType()
    {
        return _displayType;
    }

    public void SetDisplayType(CLI_BOOKSHELF_DISPLAY_TYPE value)
    {
        _displayType = value;
    }
}
