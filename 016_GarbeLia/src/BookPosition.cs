/*
 * Wraps one BookPositionWrapper and reads and writes its shelf ids, shelf index, order and shelf
 * name directly through get and set methods. The wrapper is passed in, created empty, or created
 * with bookShelfId, shelfId and order already filled.
 */
using Info.GarbeLia.Database;

public sealed class BookPosition
{
    /// <summary>
    /// 櫃子狀況
    /// </summary>
    private Info.GarbeLia.Database.BookPositionWrapper shelfPositionWrapper;
    /// <summary>
    /// 櫃子狀況
    /// </summary>
    /// <param name="positionWrapper"></param>
    public BookPosition(Info.GarbeLia.Database.BookPositionWrapper positionWrapper)
    {
        this.shelfPositionWrapper = positionWrapper;
    }

    public BookPosition()
    {
        this.shelfPositionWrapper = new Info.GarbeLia.Database.BookPositionWrapper();
    }

    /// <summary>
    /// shelfIndex is not set here and keeps whatever the new wrapper starts with.
    /// </summary>
    public BookPosition(int bookShelfId, int shelfId, int order)
    {
        this.shelfPositionWrapper = new Info.GarbeLia.Database.BookPositionWrapper();
        this.shelfPositionWrapper.bookShelfId = bookShelfId;
        this.shelfPositionWrapper.shelfId = shelfId;
        this.shelfPositionWrapper.order = order;
    }
    /// <summary>
    /// Callers test this before using the accessors, none of which check the wrapper for null.
    /// </summary>
    public bool HasPosition()
    {
        if (this.shelfPositionWrapper == null)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// 櫃的識別代號
    /// </summary>
    /// <returns></returns>
    public int GetBookShelfId()
    {
        return shelfPositionWrapper.bookShelfId;
    }
    /// <summary>
    /// 櫃的識別代號
    /// </summary>
    /// <param name="id"></param>
    public void SetBookShelfId(int id)
    {
        shelfPositionWrapper.bookShelfId = id;
    }
    public int GetShelfId()
    {
        return shelfPositionWrapper.shelfId;
    }
    public void SetShelfId(int id)
    {
        shelfPositionWrapper.shelfId = id;
    }
    public int GetShelfIndex()
    {
        return shelfPositionWrapper.shelfIndex;
    }
    public void SetShelfIndex(int value)
    {
        shelfPositionWrapper.shelfIndex = value;
    }
    /// <summary>
    /// 櫃位
    /// </summary>
    /// <returns></returns>
    public int GetOrder()
    {
        return shelfPositionWrapper.order;
    }
    /// <summary>
    /// 設置櫃位置
    /// </summary>
    /// <param name="order"></param>
    public void SetOrder(int order)
    {
        shelfPositionWrapper.order = order;
    }
    /// <summary>
    /// 書架名稱
    /// </summary>
    /// <returns></returns>
    public string GetShelfName()
    {
        // There is no setter for the name; it comes only from whatever filled the wrapper.
        return shelfPositionWrapper.shelfName;            
    }
}
