/*
 * Holds bookshelves in an observable collection that also serves as a drop target for shelf
 * objects. A drop is first checked by CanAcceptData, which asks grandChildDropping handlers to
 * approve the shelf, and is then reported by GrandChildDataDropped as an Add event to dataDropped
 * handlers. One ICollectionChangeHandler can be set to receive both this list's own collection
 * changes and those drop events. Shelves are looked up by BookShelfId with a linear scan.
 */
using System.Collections.ObjectModel;
using GarbeLia.Two.Model;

public sealed class BookShelfList : ObservableCollection<BookShelfInfo>, Dalneto.Utils.Controls.Utils.IHasDroppableGrandChild
{
    #region Property
    // 寫入書架更新
    private System.EventHandler<ShelfDropEventArgs> grandChildDropping;
    // 資料放下回呼
    private System.Collections.Specialized.NotifyCollectionChangedEventHandler dataDropped;

    #endregion
    #region Constructor
    /// <summary>
    /// 初始化
    /// </summary>
    public BookShelfList()
    {
                    
    }
    #endregion
    #region GetData
    /// <summary>
    /// 搜尋書架
    /// </summary>
    /// <param name="shelfId"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private BookShelfInfo GetById(int shelfId, ref int index)
    {
        // Counts positions while scanning; the first shelf whose BookShelfId matches wins, so
        // later duplicates are never found. Example: ids [4, 9, 4] with shelfId 4 give index 0.
        int i = 0;
        foreach (BookShelfInfo shelf in this)
        {
            if (shelfId == shelf.BookShelfId)
            {
                index = i;
                return shelf;
            }
            i++;
        }
        // Not found yields index -1 and null, which both public lookups pass on.
        index = -1;
        return null;
    }
    /// <summary>
    /// 傳回索引位置
    /// </summary>
    /// <param name="shelfId"></param>
    /// <returns></returns>
    public int IndexOfShelfId(int shelfId)
    {
        int idx = -1;
        this.GetById(shelfId, ref idx);
        return idx;
    }
    /// <summary>
    /// 傳回書架
    /// 
    /// </summary>
    /// <param name="shelfId"></param>
    /// <returns></returns>
    public BookShelfInfo GetShelfById(int shelfId)
    {
        int idx = -1;
        return this.GetById(shelfId, ref idx);
    }

    /// <summary>
    /// Check whether the data is a droppable grand child.
    /// </summary>
    /// <param name="sourceData">source data</param>
    /// <returns>true when droppable</returns>
    public bool IsGrandChildData(object sourceData)
    {
        // Only OneShelfInfo objects, ShelfWithBooks included, count as droppable; books and other
        // data are rejected.
        if (sourceData is OneShelfInfo)
        {
            return true;
        }
        return false;
    }
    #endregion


    // Check droppable data
    public bool CanAcceptData(object d)
    {
        if (!this.IsGrandChildData(d))
        {
            return false;
        }
        OneShelfInfo para = d as OneShelfInfo;
        var e = new ShelfDropEventArgs();
        e.SetShelf(para);
        // With no handlers the shelf is accepted by default. With handlers, accepted starts false,
        // so one of them must call SetAccepted(true); all handlers share the same arguments, so
        // the last value set decides.
        if (grandChildDropping != null)
        {
            this.grandChildDropping(this, e);
            if (!e.IsAccepted())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 加入放下前檢查回呼
    /// </summary>
    /// <param name="handler"></param>
    public void AddGrandChildDroppingHandler(System.EventHandler<ShelfDropEventArgs> handler)
    {
        this.grandChildDropping += handler;
    }

    /// <summary>
    /// 移除放下前檢查回呼
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveGrandChildDroppingHandler(System.EventHandler<ShelfDropEventArgs> handler)
    {
        this.grandChildDropping -= handler;
    }

    /// <summary>
    /// Data dropped
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="child">dropped data</param>
    public void GrandChildDataDropped(object sender, object child)
    {
        if (this.dataDropped != null)
        {
            var shelf = child as OneShelfInfo;
            // The cast to object makes this a plain reference null check rather than any
            // overloaded ==.
            if ((object)shelf != null)
            {
                // Only for shelf
                var shelves = new System.Collections.Generic.List<OneShelfInfo>();
                shelves.Add(shelf);
                // The single dropped shelf is wrapped in a one-item list as the new items of an
                // Add event, so receivers can treat a drop like an addition; nothing is raised
                // when no handler is set or the data is not a shelf.
                var e = new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Add,
                    shelves /*As a source data*/);
                this.dataDropped(sender, e);
            }
        }
    }

    /// <summary>
    /// 加入資料放下回呼
    /// </summary>
    /// <param name="handler"></param>
    public void AddDataDroppedHandler(System.Collections.Specialized.NotifyCollectionChangedEventHandler handler)
    {
        this.dataDropped += handler;
    }

    /// <summary>
    /// 移除資料放下回呼
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveDataDroppedHandler(System.Collections.Specialized.NotifyCollectionChangedEventHandler handler)
    {
        this.dataDropped -= handler;
    }

    #region SetShelfCollectionListener 設置書架內容
    /// <summary>
    /// 同上述方法
    /// </summary>
    private object lockBookShelfDataLock = new object();

    /// <summary>
    /// 資料
    /// </summary>
    private ICollectionChangeHandler dataX;
    /// <summary>
    /// 取回資料
    /// </summary>
    public ICollectionChangeHandler GetShelfCollectionListener()
    {
        return dataX;
    }
    /// <summary>
    /// 放入資料
    /// </summary>
    /// <param name="value"></param>
    public void SetShelfCollectionListener(ICollectionChangeHandler value)
    {
        // The old listener is detached before dataX changes, because removal needs the same
        // handler methods that were added.
        lock (lockBookShelfDataLock)
        {
            // 取消註冊
            AthorizeView();
            dataX = value;
            if (dataX != null)
            {
                BootstrapView();
            }
        }
    }

    private void BootstrapView()
    {
        if (dataX == null)
        {
            return;
        }
        // Item changes of this list go to OnCollectionItemsChanged, while drops go to
        // OnCollectionSourceChanged.
        this.CollectionChanged += this.dataX.OnCollectionItemsChanged;
        this.AddDataDroppedHandler(this.dataX.OnCollectionSourceChanged);
    }

    private void AthorizeView()
    {
        if (dataX == null)
        {
            return;
        }
        this.CollectionChanged -= this.dataX.OnCollectionItemsChanged;
        this.RemoveDataDroppedHandler(this.dataX.OnCollectionSourceChanged);

    }
    #endregion
}
