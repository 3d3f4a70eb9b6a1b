/*
 * Represents one shelf holding an observable collection of books, with one
 * IChangeNotificationHandler attached. While a handler is set, the shelf watches the collection
 * for added and removed books, subscribes the handler's OnChangeNotified to each book's
 * PropertyChanged and to its own item-change callbacks, and its OnParentChanged to the shelf's
 * PropertyChanged. SetBooks and SetListener detach under the current collection and handler before
 * replacing either and attaching again. BookShelfGroup supplies the handler through SetListener
 * when it attaches.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Info.GarbeLia.Database;
using GarbeLia.Two.Model;

  #region ShelfWithBooks
/// <summary>
/// 書架每一格
/// </summary>
public sealed class ShelfWithBooks : OneShelfInfo, IDisposable
{
    /// <summary>
    /// Makes a second Dispose a no-op.
    /// </summary>
    private bool disposed;
    #region Property
    private Object lockBookShelfReadOnly = new Object();
    private Object lockListener = new Object();
    /// <summary>
    /// 書籍陣列
    /// </summary>
    private ObservableCollection<OneBookInfo> observableBookList;
    /// <summary>
    /// 介面互動方法
    /// </summary>
    private IChangeNotificationHandler listener;
    /// <summary>
    /// NotifyCollectionChangedEventHandler 回呼項目異動
    /// </summary>
    private NotifyCollectionChangedEventHandler observableListPropertyChanged;

    /// <summary>
    /// Raised only through OnShelfPropertyChanged, with this shelf as sender.
    /// </summary>
    protected event PropertyChangedEventHandler PropertyChanged;
    #endregion
    #region Constructor
    /// <summary>
    /// 對話框初始化
    /// </summary>
    /// <param name="shelf"></param>
    public ShelfWithBooks(ShelfWrapper shelf) : base(shelf)
    {
 
    }
    /// <summary>
    /// 對話框初始化
    /// </summary>
    /// <param name="shelf"></param>
    public ShelfWithBooks(ShelfSectionWrapper shelf) : base(shelf)
    {
 
    }
    /// <summary>
    /// 對話框初始化
    /// </summary>
    /// <param name="shelf"></param>
    public ShelfWithBooks(OneShelfInfo shelf)
        : base(shelf)
    {

    }

    public ShelfWithBooks()
        : base()
    {
    }
    #endregion

    #region Dispose
    // Implement IDisposable
    public void Dispose()
    {
        Dispose3(true);

        // Suppress finalization.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the specified disposing.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected void Dispose3(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        this.disposed = true;
        // Null detaches the books and their subscriptions; the handler's shelf-level subscriptions
        // are added again because the listener stays set.
        this.SetBooks(null);
    }
    #endregion

    /// <summary>
    /// 對物件進行判斷
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is ShelfWithBooks))
        {
            return false;
        }
        else
        {
            // Base equality on shelf data comes first; then both must share the exact same book
            // collection object, and two shelves with no collection count as equal here.
            if (!base.Equals(obj))
            {
                return false;
            }
            //同物件類別
            ShelfWithBooks s = obj as ShelfWithBooks;
            return (Object.ReferenceEquals(this.observableBookList, s.observableBookList));
        }
    }

    /// <summary>
    /// 書架運算式 相等
    /// </summary>
    /// <param name="s1"></param>
    /// <param name="s2"></param>
    /// <returns></returns>
    public static bool operator ==(ShelfWithBooks s1, ShelfWithBooks s2)
    {
        // 如果兩個比較元素都是 null
        if (((object)s1 == null) && ((object)s2 == null))
        {
            // true.
            return true;
        }
        // Object casts keep these null tests from recursing into this operator.
        if ((object)s1 == null || (object)s2 == null)
        {
            // false.
            return false;
        }
        // Different runtime types are unequal before Equals is consulted.
        if (!s1.GetType().Equals(s2.GetType()))
        {
            return false;
        }
        return s1.Equals((object)s2);
    }

    /// <summary>
    /// 為靜態成員方法定義「不等於運算子」（也就是 "!=" 式）
    /// </summary>
    /// <param name="s1">引數 1</param>
    /// <param name="s2">引數 2</param>
    /// <returns>bool</returns>
    public static bool operator !=(ShelfWithBooks s1, ShelfWithBooks s2)
    {
        // return true/false.
        return (!(s1 == s2));
    }        

    /// <summary>
    /// 取回書籍陣列
    /// </summary>
    /// <returns></returns>
    public ObservableCollection<OneBookInfo> GetBooks()
    {
        return observableBookList;
    }
    /// <summary>
    /// 設置書籍陣列
    /// </summary>
    /// <param name="value"></param>
    public void SetBooks(ObservableCollection<OneBookInfo> value)
    {
        // Detaching must see the old collection, since it unsubscribes from it and from each book
        // it holds; the new collection is attached afterwards.
        lock (this.lockBookShelfReadOnly)
        {
            // Unregister eventhandler
            AthorizeObservableList();
            observableBookList = value;
            BootstrapObservableList();
        }
    }

    /// <summary>
    /// 取回介面互動方法
    /// </summary>
    /// <returns></returns>
    public IChangeNotificationHandler GetListener()
    {
        return listener;
    }

    /// <summary>
    /// 設置介面互動方法
    /// </summary>
    /// <param name="value"></param>
    public void SetListener(IChangeNotificationHandler value)
    {
        lock (this.lockListener)
        {
            // The old handler is removed while still in the field, because removal uses its
            // methods.
            if (listener != null)
            {
                AthorizeObservableList();
            }
            listener = value;
            if (listener != null)
            {
                BootstrapObservableList();
            }
        }
    }

    /// <summary>
    /// 資料回呼
    /// </summary>
    private void BootstrapObservableList()
    {
        if (listener == null)
        {
            return;
        }
        if (observableBookList != null)
        {
            // Register eventhandler
            observableBookList.CollectionChanged += new NotifyCollectionChangedEventHandler(OnBooksCollectionChanged);
            foreach (OneBookInfo book in observableBookList)
            {
                // Books already in the collection are subscribed here; later additions are handled
                // by OnBooksCollectionChanged.
                book.PropertyChanged += new PropertyChangedEventHandler(listener.OnChangeNotified);
            }
        }
        // These two subscriptions are made even when no book collection is set.
        AddCollectionChangedHandler(new NotifyCollectionChangedEventHandler(listener.OnChangeNotified));
        PropertyChanged += new PropertyChangedEventHandler(listener.OnParentChanged);
    }
    /// <summary>
    /// 取消資料回呼
    /// </summary>
    private void AthorizeObservableList()
    {
        if (listener == null)
        {
            return;
        }
        // Each removal builds a new delegate, which still matches the one added earlier because
        // delegates compare equal by target and method.
        if (observableBookList != null)
        {
            // Unregister eventhandler
            observableBookList.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnBooksCollectionChanged);
            foreach (OneBookInfo book in observableBookList)
            {
                book.PropertyChanged -= new PropertyChangedEventHandler(listener.OnChangeNotified);
            }
        }
        RemoveCollectionChangedHandler(new NotifyCollectionChangedEventHandler(listener.OnChangeNotified));
        PropertyChanged -= new PropertyChangedEventHandler(listener.OnParentChanged);
    }

    /// <summary>
    /// 加入項目異動回呼
    /// </summary>
    /// <param name="handler"></param>
    public void AddCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        observableListPropertyChanged += handler;
    }

    /// <summary>
    /// 移除項目異動回呼
    /// </summary>
    /// <param name="handler"></param>
    public void RemoveCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        observableListPropertyChanged -= handler;
    }

    /// <summary>
    /// 書籍陣列-發生集合改變
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnBooksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // This method is subscribed only while a listener is set, so when the collection raises it
        // the listener is there. Removed books are unsubscribed and added ones subscribed, with
        // the first item's type deciding for each batch.
        if (e.OldItems != null
            && e.OldItems[0] is OneBookInfo)
        {
            foreach (OneBookInfo book in e.OldItems)
            {
                book.PropertyChanged -= new PropertyChangedEventHandler(listener.OnChangeNotified);
            }
        }
        if (e.NewItems != null
            && e.NewItems[0] is OneBookInfo)
        {
            foreach (OneBookInfo book in e.NewItems)
            {
                book.PropertyChanged += new PropertyChangedEventHandler(listener.OnChangeNotified);
            }
        }
        if (observableListPropertyChanged != null)
        {
            // Subscribers, including the handler's OnChangeNotified, get the shelf as sender with
            // the original arguments.
            observableListPropertyChanged(this, e);
        }

    }

    /// <summary>
    /// 書架-發生屬性改變
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnShelfPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (PropertyChanged != null)
        {
            // Re-raises with this shelf as sender, so the handler's OnParentChanged sees the shelf
            // rather than the original source.
            PropertyChanged(this, e);
        }
    }

    public int GetBookIndex(int bookId)
    {
        int i = 0;
        // Needs a book collection; returns the position of the first book with that BookId, or -1.
        // Example: ids [7, 3, 3] with bookId 3 give 1.
        foreach (OneBookInfo book in GetBooks())
        {
            if (book.BookId == bookId)
            {
                return i;
            }
            i++;
        }
        return -1;
    }
}
#endregion
