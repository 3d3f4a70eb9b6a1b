/*
 * Lists the three graffiti stroke widths, picked by one, two or three taps.
 */
namespace Info.GarbeLia.Database
{
    public enum CLI_GRAFFITI_LINE_WIDTH
    {
        LINEWIDTH_THIN, // 1回タップ
        LINEWIDTH_MIDDLE, // 2回タップ
        LINEWIDTH_THICK, // 3回タップ
    }
}
