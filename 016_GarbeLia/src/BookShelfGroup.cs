/*
 * Wraps a bookshelf with an observable collection of ShelfWithBooks and wires one
 * IChangeNotificationHandler into it. While a handler is set, the group watches shelf additions
 * and removals, passes the handler down to each shelf through SetListener, sends its own property
 * changes to OnChangeApplied and its shelf-set changes to OnParentChanged. SetShelves and
 * SetChangeListener detach everything registered under the current collection and handler before
 * swapping in the new value and attaching again, so registrations follow the current pair. Dispose
 * detaches by setting the shelves to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Info.GarbeLia.Database;
using GarbeLia.Two.Model;

#region BookShelf

/// <summary>
/// 可操作的BookShelfInfo
/// </summary>
public sealed class BookShelfGroup : BookShelfInfo, IDisposable
{
    /// <summary>
    /// Set on the first dispose so later calls return without detaching again.
    /// </summary>
    private bool disposed;

    #region Property
    #region Shelf & Callback
    /// <summary>
    /// Guards SetShelves; SetChangeListener locks lockCallBack instead, so the two setters do not
    /// exclude each other.
    /// </summary>
    private object lockCloudShelfObserList = new object();
    private object lockCallBack = new object();
    /// <summary>
    /// 書架項目
    /// </summary>
    private ObservableCollection<ShelfWithBooks> cloudShelfObservableList;
    /// <summary>
    /// 介面互動方法
    /// </summary>
    private IChangeNotificationHandler callBack;
    /// <summary>
    /// 書架集合改變回呼
    /// </summary>
    private NotifyCollectionChangedEventHandler shelvesChanged;
    /// <summary>
    /// 目前已設置介面互動方法的書架
    /// </summary>
    private List<ShelfWithBooks> attachedShelves;
    #endregion

    /// <summary>
    /// Raised only through OnShelfGroupPropertyChanged; while a handler is attached, its
    /// OnChangeApplied is subscribed here.
    /// </summary>
    protected event PropertyChangedEventHandler PropertyChanged;
    #endregion
    #region Constructor
    public BookShelfGroup(Info.GarbeLia.Database.BookShelfWrapper o)
        : base(o)
    {            
    }
    public BookShelfGroup(Info.GarbeLia.Database.SmartBookShelfWrapper o)
        : base(o)
    {
    }
    public BookShelfGroup(BookShelfInfo o)
        : base(o)
    {            
    }
    #endregion

    #region Dispose
    // Implement IDisposable
    public void Dispose()
    {
        Dispose2(true);

        // Suppress finalization.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 執行釋放資源
    /// </summary>
    /// <param name="disposing"></param>
    protected void Dispose2(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        this.disposed = true;
        // Null detaches the shelves and clears their listeners; since the handler itself is kept,
        // its group-level subscriptions are added again by the attach step.
        this.SetShelves(null);
    }
    #endregion

    /// <summary>
    /// 對物件進行判斷
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        // Only another BookShelfGroup can be equal; a plain BookShelfInfo with the same data
        // returns false.
        if (obj == null || !(obj is BookShelfGroup))
        {
            return false;
        }
        else
        {
            BookShelfInfo bso = obj as BookShelfInfo;
            if (!base.Equals(bso))
            {
                return false;
            }
            //同物件類別
            BookShelfGroup bs = obj as BookShelfGroup;
            // Beyond base equality, both must hold the very same shelf collection object, not just
            // equal contents; two groups with no collection set count as equal here.
            return (Object.ReferenceEquals(this.cloudShelfObservableList, bs.cloudShelfObservableList));
        }
    }

    /// <summary>
    /// 書架運算式 相等
    /// 為靜態成員方法定義「等於運算子」（也就是 "==" 式）
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    public static bool operator ==(BookShelfGroup s1, BookShelfGroup s2)
    {
        // 如果兩個比較元素都是 null
        if (((object)s1 == null) && ((object)s2 == null))
        {
            // true.
            return true;
        }
        // The casts to object keep these null tests from calling this operator again.
        if ((object)s1 == null || (object)s2 == null)
        {
            // false.
            return false;
        }
        return s1.Equals(s2);

    }

    /// <summary>
    /// 為靜態成員方法定義「不等於運算子」（也就是 "!=" 式）
    /// </summary>
    /// <param name="s1">引數 1</param>
    /// <param name="s2">引數 2</param>
    /// <returns>bool</returns>
    public static bool operator !=(BookShelfGroup s1, BookShelfGroup s2)
    {
        // return true/false.
        return (!(s1 == s2));
    }

    #region SetShelves 設置書架
    /// <summary>
    /// 取回書架內容
    /// </summary>
    /// <returns></returns>
    public ObservableCollection<ShelfWithBooks> GetShelves()
    {
        return cloudShelfObservableList;
    }
    /// <summary>
    /// 放入書架內容
    /// </summary>
    /// <param name="value"></param>
    public void SetShelves(ObservableCollection<ShelfWithBooks> value)
    {            
        // Detaching must run while the old collection is still in the field, because it
        // unsubscribes from that exact collection and clears its shelves' listeners.
        lock (this.lockCloudShelfObserList)
        {
            // Unregister eventhandler
            AthorizeCloudShelfObservableList();
            cloudShelfObservableList = value;
            BootstrapCloudShelfObservableList();
        }
    }

    /// <summary>
    /// 取回介面互動方法
    /// </summary>
    /// <returns></returns>
    public IChangeNotificationHandler GetChangeListener()
    {
        return callBack;
    }

    /// <summary>
    /// 設置介面互動方法
    /// </summary>
    /// <param name="value"></param>
    public void SetChangeListener(IChangeNotificationHandler value)
    {
        lock (this.lockCallBack)
        {
            // Removal uses the current callBack's methods, so it has to happen before the field is
            // replaced, or the old handler could no longer be unsubscribed.
            if (callBack != null)
            {
                AthorizeCloudShelfObservableList();
            }
            callBack = value;
            if (callBack != null)
            {
                BootstrapCloudShelfObservableList();
            }
        }
    }

    /// <summary>
    /// 註冊書架
    /// </summary>
    private void BootstrapCloudShelfObservableList()
    {
        // With no handler nothing is attached, and the collection is not watched until one is set.
        if (callBack == null)
            return;
        if (cloudShelfObservableList != null)
        {
            // Register eventhandler
            this.cloudShelfObservableList.CollectionChanged += this.OnShelvesCollectionChanged;
            foreach (var item in this.cloudShelfObservableList)
            {
                item.SetListener(this.callBack);
            }
            // Snapshot of the shelves that now carry the handler, used by
            // OnShelvesCollectionChanged to find shelves dropped by a Reset.
            this.attachedShelves = new List<ShelfWithBooks>(this.cloudShelfObservableList);
        }
        // These two subscriptions are made even without a collection, so the handler still hears
        // group property changes and shelf-set changes.
        this.PropertyChanged += callBack.OnChangeApplied;
        this.AddShelvesChangedHandler(this.callBack.OnParentChanged);
    }

    /// <summary>
    /// 取消書架
    /// </summary>
    private void AthorizeCloudShelfObservableList()
    {
        // Mirrors the attach step and returns early when no handler is set, because nothing was
        // attached then.
        if (callBack == null)
            return;

        if (cloudShelfObservableList != null)
        {
            // Unregister eventhandler
            this.cloudShelfObservableList.CollectionChanged -= this.OnShelvesCollectionChanged;
            foreach (var item in this.cloudShelfObservableList)
            {
                item.SetListener(null);
            }
            this.attachedShelves = null;
        }
        this.PropertyChanged -= callBack.OnChangeApplied;
        this.RemoveShelvesChangedHandler(this.callBack.OnParentChanged);
    }

    /// <summary>
    /// 加入書架集合改變回呼
    /// </summary>
    /// <param name="handler"></param>
    public void AddShelvesChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        this.shelvesChanged += handler;
    }

    /// <summary>
    /// 移除書架集合改變回呼
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveShelvesChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        this.shelvesChanged -= handler;
    }

    /// <summary>
    /// 書架-發生集合改變
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnShelvesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {           

        // A Reset, such as from Clear, carries no OldItems, so the snapshot is the only record of
        // which shelves held the handler. Example: with shelves A and B attached, Clear leaves the
        // collection empty, neither passes Contains, and both get SetListener(null).
        if (e.Action == NotifyCollectionChangedAction.Reset && attachedShelves != null)
        {
            foreach (ShelfWithBooks shelf in attachedShelves)
            {
                if (cloudShelfObservableList == null || !cloudShelfObservableList.Contains(shelf))
                {
                    shelf.SetListener(null);
                }
            }
        }
        // The type of the first old item decides whether the whole batch is treated as shelves.
        if (e.OldItems != null
            && e.OldItems[0] is ShelfWithBooks)
        {
            foreach (ShelfWithBooks shelf in e.OldItems)
            {
                shelf.SetListener(null);
            }
        }
        if (e.NewItems != null
            && e.NewItems[0] is ShelfWithBooks)
        {
            foreach (ShelfWithBooks shelf in e.NewItems)
            {
                // This method is subscribed only while a handler is set, so added shelves receive
                // that handler and report like the existing ones.
                shelf.SetListener(callBack);
            }
        }
        // The snapshot is refreshed after each change so the next Reset compares against the
        // shelves attached now.
        if (callBack != null && cloudShelfObservableList != null)
        {
            attachedShelves = new List<ShelfWithBooks>(cloudShelfObservableList);
        }
        if (shelvesChanged != null)
        {
            // Receivers, including the handler's OnParentChanged, get the group as sender with the
            // original arguments.
            shelvesChanged(this, e);
        }
    }

    /// <summary>
    /// 書架-發生屬性改變
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnShelfGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (PropertyChanged != null)
        {
            // Passes the incoming sender on unchanged, unlike the shelf-level forwarder, which
            // substitutes itself.
            PropertyChanged(sender, e);
        }
    }

    #endregion

    public List<OneBookInfo> GetAllBooks()
    {
        List<OneBookInfo> allBook = new List<OneBookInfo>();
        // Needs a shelf collection to be set; books are gathered shelf by shelf in collection
        // order, and a book on two shelves appears twice.
        for (int i = 0; i < cloudShelfObservableList.Count; i++)
        {
            foreach (OneBookInfo book in cloudShelfObservableList[i].GetBooks())
            {
                allBook.Add(book);
            }
        }
        return allBook;
    }

    public List<OneShelfInfo> GetAllShelfInfos()
    {
        List<OneShelfInfo> allShelf = new List<OneShelfInfo>();
        for (int i = 0; i < cloudShelfObservableList.Count; i++)
        {
            ShelfWithBooks shelfWrapper = cloudShelfObservableList[i];
            // Each ShelfWithBooks is added as itself, being a OneShelfInfo; the result is a new
            // list, so editing it does not change the group.
            allShelf.Add(shelfWrapper);
        }
        return allShelf;
    }
}
#endregion
