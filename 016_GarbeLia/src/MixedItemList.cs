/*
 * Observable list of arbitrary objects that can pull the books and the shelves it holds out into
 * separate new lists. Each filter walks the items in order, keeps those of the matching type and
 * skips the rest, nulls included.
 */
using System.Collections.ObjectModel;
using GarbeLia.Two.Model;

/// <summary>
/// MixedItemList
/// </summary>
public sealed class MixedItemList : ObservableCollection<object>
{
    public MixedItemList()
        : base()
    {
    }
    public MixedItemList(System.Collections.Generic.List<object> list)
        : base(list)
    {
    }
    public MixedItemList(ObservableCollection<object> list) : base(list)
    {
    }

    /// <summary>
    /// 傳回書籍
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<OneBookInfo> GetBooks()
    {
        var list = new System.Collections.Generic.List<OneBookInfo>();
        OneBookInfo book;
        for (var i = 0; i < this.Count; i++)
        {
            book = this[i] as OneBookInfo;
            if (book == null)
            {
                continue;
            }
            else
            {
                list.Add(book);
            }
        }
        return list;
    }
    /// <summary>
    /// 傳回書架
    /// 
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<OneShelfInfo> GetShelves()
    {
        var list = new System.Collections.Generic.List<OneShelfInfo>();
        OneShelfInfo shelf;
        for (var i = 0; i < this.Count; i++)
        {
            shelf = this[i] as OneShelfInfo;
            // Casting to object keeps the null test a reference check instead of any overloaded ==
            // on shelf types.
            if ((object)shelf != null)
            {
                list.Add(shelf);
            }
        }
        return list;
    }
}
