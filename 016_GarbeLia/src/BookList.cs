/*
 * Observable list of OneBookInfo that starts empty or copied from a given list or collection, and
 * raises change events on edits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarbeLia.Two.Model;

/// <summary>
/// 書籍列表
/// </summary>
public sealed class BookList : ObservableCollection<OneBookInfo>
{
    public BookList()
    {
    }

    public BookList(List<OneBookInfo> list)
        : base(list)
    {
    }

    public BookList(ObservableCollection<OneBookInfo> list)
        : base(list)
    {
    }
}
