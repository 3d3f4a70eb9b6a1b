/// <summary>
/// Pair of cache items fixed at construction; the parameterless constructor leaves both items null.
/// </summary>
public sealed class ItemPair
{
    private CacheItem first;
    private CacheItem second;

    public ItemPair()
    {
    }

    public ItemPair(CacheItem first, CacheItem second)
    {
        this.first = first;
        this.second = second;
    }

    public CacheItem GetFirst()
    {
        return first;
    }

    public CacheItem GetSecond()
    {
        return second;
    }
}
