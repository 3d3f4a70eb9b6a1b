// Stand-in for the sync host's string decoder: the product hides its own strings and the encoded
// data is not in the tree (README.md, "Hidden strings"). No id is decoded: every call returns null.
internal static class StringDecoder
{
    public static string GetString(int id)
    {
        return null;
    }
}
