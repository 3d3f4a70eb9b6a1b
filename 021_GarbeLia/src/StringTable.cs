// Stand-in for the viewer's string table: the product hides its own strings and the encoded data
// is not in the tree (README.md, "Hidden strings"). No id is decoded: every call returns null.
internal static class StringTable
{
    public static string Get(int id)
    {
        return null;
    }

    public static string GetString(int id)
    {
        return null;
    }

    public static string pl(int id)
    {
        return null;
    }
}
