/// <summary>
/// Left and right cache items fixed at construction; without arguments both stay null.
/// </summary>
public sealed class ItemTuple
{
    private CacheItem left;
    private CacheItem right;

    public ItemTuple()
    {
    }

    public ItemTuple(CacheItem left, CacheItem right)
    {
        this.left = left;
        this.right = right;
    }

    public CacheItem GetLeft()
    {
        return left;
    }

    public CacheItem GetRight()
    {
        return right;
    }
}
