/*
 * Holds the viewer's shelf and book model types. ShelfViewModel wraps a BookShelfInfo with a
 * collection of ShelfGroup items and relays their collection changes and its own property changes
 * to one IChangeListener host. BookShelfCollection is an observable list of shelves that finds
 * shelves by id and passes dropped OneShelfInfo data to one drop target. The other classes are
 * small holders for shelf pairs, book-to-shelf assignments, book lists and per-book database
 * details. In both listener classes a setter detaches what was wired to the old state, stores the
 * new value and attaches again, so subscriptions follow whatever is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using GalaSoft.MvvmLight.Messaging;
using GarbeLia.Two.Business;

#region copy from GarbeLia.Two.Model.BookShelfEx

/// <summary>
/// 本棚情報
/// </summary>
public sealed class ShelfViewModel : GarbeLia.Two.Model.BookShelfInfo, IDisposable
{
    /// <summary>
    /// One lock guards both the books and host setters, because both call Attach and Detach, which
    /// read both fields.
    /// </summary>
    object booksLock = new object();
    object hostLock = new object();

    /// <summary>
    /// Set once by Dispose2; later calls return early, so the books are released only once.
    /// </summary>
    bool disposed = false;

    /// <summary>
    /// Groups of this shelf. Replace them only through SetBooks, so the old collection's handler
    /// and host links are removed first; null after Dispose.
    /// </summary>
    ObservableCollection<ShelfGroup> books;
    /// <summary>
    /// Receives the relayed changes; while null, Attach and Detach do nothing, so nothing is wired.
    /// </summary>
    IChangeListener host;
    /// <summary>
    /// Subscribers added by AddCollectionChangedHandler; OnBooksChanged raises it with this view as
    /// sender and the original event args.
    /// </summary>
    NotifyCollectionChangedEventHandler collectionChanged;
    /// <summary>
    /// Backing delegate of the PropertyChanged event, raised by OnPropertyChanged with the caller's
    /// sender.
    /// </summary>
    PropertyChangedEventHandler propertyChanged;

    #region コンストラクター

    /// <summary>
    /// The constructors only pass their argument to the base class; books and host start null, so
    /// nothing is wired until SetBooks and SetHost are called.
    /// </summary>
    public ShelfViewModel(Info.GarbeLia.Database.BookShelfWrapper bookShelf)
        : base(bookShelf)
    {
    }

    public ShelfViewModel(Info.GarbeLia.Database.SmartBookShelfWrapper bookShelf)
        : base(bookShelf)
    {
    }

    public ShelfViewModel(GarbeLia.Two.Model.BookShelfInfo other)
        : base(other)
    {
    }

    #endregion

    public void Dispose()
    {
        // Dispose2 releases the books, then finalization is suppressed for this instance.
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose2(bool disposing)
    {
        if (false != disposed)
        {
            return;
        }

        disposed = true;
        // SetBooks(null) runs Detach on the current books, unhooking book and host handlers, and
        // leaves books null.
        SetBooks(null);
    }

    /// <summary>
    /// 比較オペレーター
    /// </summary>
    /// <returns>true:等しい, false:等しくない</returns>
    public override bool Equals(object otherInfo)
    {
        // Only another ShelfViewModel can be equal; a plain BookShelfInfo with the same data gives
        // false.
        if (null == otherInfo || !(otherInfo is ShelfViewModel))
        {
            return false;
        }

        // The base comparison runs first on the BookShelfInfo part; only if it matches are the
        // groups checked.
        var otherBookshelf = otherInfo as GarbeLia.Two.Model.BookShelfInfo;

        // 親objの比較
        if (false == base.Equals(otherBookshelf))
        {
            return false;
        }

        // 派生後objの比較
        var otherViewModel = otherInfo as ShelfViewModel;

        // BignBooks
        if (this.books != otherViewModel.books)
        {
            // != on ObservableCollection compares references, so two views holding equal contents
            // in distinct collections count as unequal.
            return false;
        }


        return true;
    }

    /// <summary>
    /// 等値オペレーター
    /// </summary>
    public static bool operator ==(ShelfViewModel info1, ShelfViewModel info2)
    {
        // 参照先が同じか判定
        if (object.ReferenceEquals(info1, null) && object.ReferenceEquals(info2, null))
        {
            // Two null references are equal.
            return true;
        }

        if (object.ReferenceEquals(info1, null) || object.ReferenceEquals(info2, null))
        {
            return false;
        }

        // Equals is virtual, so the override above runs even though the argument is typed as the
        // base class.
        return info1.Equals(info2 as GarbeLia.Two.Model.BookShelfInfo);
    }
    /// <summary>
    /// 非等値オペレーター
    /// </summary>
    public static bool operator !=(ShelfViewModel info1, ShelfViewModel info2)
    {
        return !(info1 == info2);
    }

    public ObservableCollection<ShelfGroup> GetBooks()
    {
        // Null before SetBooks and after Dispose.
        return books;
    }

    public void SetBooks(ObservableCollection<ShelfGroup> bignBooks)
    {
        // Detach must run while books still holds the old collection, so its handlers come off
        // that collection; Attach then wires the new one. With no host both do nothing, so books
        // can be stored before SetHost.
        lock (booksLock)
        {
            Detach();

            books = bignBooks;

            Attach();
        }
    }

    public IChangeListener GetHost()
    {
        return host;
    }

    public void SetHost(IChangeListener bignCommonListSetting)
    {
        // Detach runs with the old host so its handlers are removed; a null new host leaves the
        // view unhooked.
        lock (booksLock)
        {
            if(host != null)
                Detach();

            host = bignCommonListSetting;

            if(host != null)
                Attach();
        }
    }

    void Attach()
    {
        if(host == null)
            return;

        if(books != null)
        {
            // Later adds and removes reach OnBooksChanged, which gives new groups the host and
            // clears it on removed ones.
            books.CollectionChanged += OnBooksChanged;

            foreach (var oneBignCommonInfoItem in books)
            {
                // Groups already present get the host now, since they raise no add event.
                oneBignCommonInfoItem.SetHost(host);
            }
        }

        // Property changes go to the host's UnobservePropertyChange, and relayed collection
        // changes to its ObserveCollectionChange.
        PropertyChanged += host.UnobservePropertyChange;

        AddCollectionChangedHandler(host.ObserveCollectionChange);
    }

    void Detach()
    {
        // Uses the current host and books, so callers must invoke it before replacing either.
        if(host == null)
            return;

        if(books != null)
        {
            books.CollectionChanged -= OnBooksChanged;

            foreach (var oneBignCommonInfoItem in books)
            {
                // Groups are cut off from the host before this view lets go of them.
                oneBignCommonInfoItem.SetHost(null);
            }
        }

        PropertyChanged -= host.UnobservePropertyChange;

        RemoveCollectionChangedHandler(host.ObserveCollectionChange);
    }

    /// <summary>
    /// Attach also puts the host's ObserveCollectionChange here, so caller handlers and the host's
    /// are raised together by OnBooksChanged.
    /// </summary>
    public void AddCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        collectionChanged += handler;
    }

    public void RemoveCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        collectionChanged -= handler;
    }

    protected event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            propertyChanged += value;
        }
        remove
        {
            propertyChanged -= value;
        }
    }

    public void OnBooksChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only the first item's type is checked before every item is cast; removed groups lose the
        // host.
        if(e.OldItems != null && e.OldItems[0] is ShelfGroup)
        {
            foreach (var oldItem in e.OldItems)
            {
                ((ShelfGroup)oldItem).SetHost(null);
            }
        }

        // Added groups get the current host.
        if(e.NewItems != null && e.NewItems[0] is ShelfGroup)
        {
            foreach (var newItem in e.NewItems)
            {
                ((ShelfGroup)newItem).SetHost(host);
            }
        }

        // After the groups are updated, the change is relayed with this view as sender.
        if(collectionChanged != null)
        {
            collectionChanged(this, e);
        }
    }

    /// <summary>
    /// Relays a property change with the original sender, not this view, to the PropertyChanged
    /// subscribers.
    /// </summary>
    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if(propertyChanged != null)
        {
            propertyChanged(sender, e);
        }
    }

    /// <summary>
    /// Flattens the books of every group, in order, into a new list; for example, groups holding 2
    /// and 3 books give 5 entries. books must be set, since a null collection throws here.
    /// </summary>
    public List<GarbeLia.Two.Model.OneBookInfo> GetAllBooks()
    {
        var allBooks = new List<GarbeLia.Two.Model.OneBookInfo>();
        for (var i = 0; i < books.Count; ++i)
        {
            foreach (GarbeLia.Two.Model.OneBookInfo book in books[i].GetBooks())
            {
                allBooks.Add(book);
            }
        }

        return allBooks;
    }

    /// <summary>
    /// Returns a new list holding each group, in order, as a OneShelfInfo; changing the list does
    /// not touch books.
    /// </summary>
    public List<GarbeLia.Two.Model.OneShelfInfo> GetAllShelves()
    {
        var allShelves = new List<GarbeLia.Two.Model.OneShelfInfo>();
        for (var i = 0; i < books.Count; ++i)
        {
            var shelf = books[i];
            allShelves.Add(shelf);
        }

        return allShelves;
    }
}

#endregion

#region copy from GarbeLia.Two.Model.BookShelfPair

/// <summary>
/// 本棚情報ペア
/// </summary>
public class BookShelfPair
{
    GarbeLia.Two.Model.BookShelfInfo first;
    GarbeLia.Two.Model.BookShelfInfo second;

    public BookShelfPair(GarbeLia.Two.Model.BookShelfInfo o, GarbeLia.Two.Model.BookShelfInfo n)
    {
        first = o;
        second = n;
    }

    public GarbeLia.Two.Model.BookShelfInfo GetFirst()
    {
        return first;
    }

    public GarbeLia.Two.Model.BookShelfInfo GetSecond()
    {
        return second;
    }

    public bool HasFirst()
    {
        return IsValid(first);
    }

    public bool HasSecond()
    {
        return IsValid(second);
    }

    /// <summary>
    /// A shelf counts as present only when it is non-null and its BookShelfId is not -1.
    /// </summary>
    private static bool IsValid(GarbeLia.Two.Model.BookShelfInfo target)
    {
        if (null == target)
        {
            return false;
        }

        if (-1 == target.BookShelfId)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 本棚の情報が同じかどうかを判定する
    /// </summary>        
    /// <returns>true: 本棚情報一緒, false: 本棚情報一緒ではない</returns>
    public bool IsSameShelf()
    {
        // Two missing shelves count as the same.
        if (null == first &&
            null == second)
        {
            return true;
        }

        if(null == first ||
           null == second)
        {
            return false;
        }

        // Id, smart flag and display type must all match; ids 5 and 5 with different display types
        // give false. Unlike HasFirst, an id of -1 is not treated as missing here.
        if (this.first.BookShelfId == this.second.BookShelfId &&
            this.first.IsSmartBookshelf == this.second.IsSmartBookshelf &&
            this.first.DisplayType == this.second.DisplayType)
        {
            return true;
        }

        return false;
    }
}

#endregion

#region copy from GarbeLia.Two.Model.BookShelfInfoCollection

/// <summary>
/// 本棚情報コレクション
/// </summary>
public sealed class BookShelfCollection : ObservableCollection<GarbeLia.Two.Model.BookShelfInfo>, Dalneto.Utils.Controls.Utils.IHasDroppableGrandChild
{
    #region - フィールド -

    /// <summary>
    /// Handlers that may veto a drop in CanAcceptData.
    /// </summary>
    EventHandler<AcceptDataEventArgs> acceptHandler;
    /// <summary>
    /// Raised by GrandChildDataDropped; SetDropTarget adds the target's OnItemsDropped here.
    /// </summary>
    NotifyCollectionChangedEventHandler droppedHandler;

    ICollectionChangeListener dropTarget;
    /// <summary>
    /// Makes SetDropTarget's detach of the old target and attach of the new one one step.
    /// </summary>
    object dropTargetLock = new object();

    #endregion

    #region - コンストラクタ -

    public BookShelfCollection()
    {
    }

    #endregion

    #region - メソッド -

    /// <summary>
    /// 指定の蔵書IDのインデックスを取得する
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <param name="result">[out]戻り値：蔵書情報</param>
    /// <returns>蔵書情報</returns>
    GarbeLia.Two.Model.BookShelfInfo _GetIndex(int bookId, ref int result)
    {
        // Linear scan in list order; the first match wins. For ids [3, 7, 7], id 7 gives index 1
        // and later duplicates are never found.
        var counter = 0;
        foreach (var bookShelf in this)
        {
            if (bookId == bookShelf.BookShelfId)
            {
                result = counter;
                return bookShelf;
            }

            ++counter;
        }

        // No match gives index -1 and a null shelf.
        result = -1;
        return null;
    }

    /// <summary>
    /// 指定の蔵書IDのインデックスを取得する
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>蔵書情報</returns>
    public int IndexOfShelfId(int bookId)
    {
        // Returns only the index, -1 when absent.
        int result = -1;
        _GetIndex(bookId, ref result);
        return result;
    }

    /// <summary>
    /// 指定の蔵書IDに対する本棚情報を取得する
    /// </summary>
    /// <param name="bookId">蔵書ID</param>
    /// <returns>蔵書情報</returns>
    public GarbeLia.Two.Model.BookShelfInfo FindShelfById(int bookId)
    {
        // The index is discarded; returns the shelf or null.
        int result = -1;
        return _GetIndex(bookId, ref result);
    }

    #region (IHasDroppableGrandChild)

    public bool IsGrandChildData(object droppedInfo)
    {
        // Only OneShelfInfo counts as droppable grandchild data.
        if (droppedInfo is GarbeLia.Two.Model.OneShelfInfo)
        {
            return true;
        }

        return false;
    }

    public bool CanAcceptData(object droppedInfo)
    {
        if(false == IsGrandChildData(droppedInfo))
        {
            return false;
        }

        var shelfInfo = droppedInfo as GarbeLia.Two.Model.OneShelfInfo;

        // The args carry the shelf to the accept handlers, which record their verdict in them;
        // with several handlers, the state left after all have run decides.
        var impossibleArgs = new AcceptDataEventArgs();
        impossibleArgs.SetData(shelfInfo);
        // With no handler attached, any OneShelfInfo is accepted.
        if(acceptHandler != null)
        {
            // ドロップしても良いかどうかを判定する
            acceptHandler(this, impossibleArgs);
            if(false == impossibleArgs.IsAccepted())
            {
                return false;
            }
        }

        return true;
    }

    #region - イベント -

    public void AddAcceptHandler(EventHandler<AcceptDataEventArgs> handler)
    {
        acceptHandler += handler;
    }
    public void RemoveAcceptHandler(EventHandler<AcceptDataEventArgs> handler)
    {
        acceptHandler -= handler;
    }

    public void GrandChildDataDropped(object sender, object data)
    {
        // Without subscribers, or when the data is not a OneShelfInfo, the drop is ignored.
        if(droppedHandler != null)
        {
            var shelfInfo = data as GarbeLia.Two.Model.OneShelfInfo;
            if (null != shelfInfo)
            {
                var list = new List<GarbeLia.Two.Model.OneShelfInfo>();
                list.Add(shelfInfo);
                // The single shelf is wrapped as an Add change so listeners can treat a drop like
                // an insertion; the original sender is passed on.
                var ea = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list);       

                droppedHandler(sender, ea);
            }
        }
    }
    /// <summary>
    /// These handlers receive dropped shelves; changes to this list itself go out through the
    /// inherited CollectionChanged event.
    /// </summary>
    public void AddCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        droppedHandler += handler;
    }
    public void RemoveCollectionChangedHandler(NotifyCollectionChangedEventHandler handler)
    {
        droppedHandler -= handler;
    }

    #endregion

    #endregion

    public ICollectionChangeListener GetDropTarget()
    {
        return dropTarget;
    }

    public void SetDropTarget(ICollectionChangeListener bignCommonListSetting)
    {
        // The old target is detached before the field changes, since Detach reads dropTarget.
        lock (dropTargetLock)
        {
            if(dropTarget != null)
                Detach();

            dropTarget = bignCommonListSetting;

            if(dropTarget != null)
                Attach();
        }
    }

    void Attach()
    {
        if(dropTarget == null)
            return;
        
        // Changes to this list go to OnItemsAdded, and dropped shelves to OnItemsDropped.
        this.CollectionChanged += dropTarget.OnItemsAdded;
        AddCollectionChangedHandler(dropTarget.OnItemsDropped); 
    }

    void Detach()
    {
        if(dropTarget == null)
            return;
        
        this.CollectionChanged -= dropTarget.OnItemsAdded;
        RemoveCollectionChangedHandler(dropTarget.OnItemsDropped); 
    }

    #endregion
}

#endregion

#region copy from Service.Dto.FilterInfo

/// <summary>
/// 絞込み情報
/// </summary>
public sealed class BookShelfPairItem : BookShelfPair
{
    public BookShelfPairItem(GarbeLia.Two.Model.BookShelfInfo o, GarbeLia.Two.Model.BookShelfInfo n) : base(o, n)
    { }
}

#endregion

#region copy from Service.Dto.LibraryManagerDomainService

public sealed class TitleLoader : IErrorCallbackHost
{
    public TitleLoader()
    {
    }

    /// <summary>
    /// Calls the handler at once with a BookTitle built from a string-table entry and a null
    /// exception; the handler is not stored, and a null handler throws.
    /// </summary>
    public void SetErrorHandler(Action<BookTitle, Exception> handler)
    {
        var finData = new BookTitle(StringTable.GetString(1605479187));
        handler(finData, null);
    }
}

#endregion

#region copy form GarbeLia.Viewer.Two.ClassLibrary.Dialogs.SingletonOkAndCancelDialogs

public sealed class EmptyPlaceholder
{
}

#endregion

/// <summary>
/// Fixed link of one book to one shelf, plus the flag passed as select and read back by IsPrimary.
/// </summary>
public sealed class BookShelfAssignment
{
    bool isPrimary;
    GarbeLia.Two.Model.OneBookInfo book;
    GarbeLia.Two.Model.OneShelfInfo shelf;

    public BookShelfAssignment(GarbeLia.Two.Model.OneBookInfo bookInfo, GarbeLia.Two.Model.OneShelfInfo shelfInfo, bool select)
    {
        isPrimary = select;
        book = bookInfo;
        shelf = shelfInfo;
    }

    public GarbeLia.Two.Model.OneBookInfo GetBook()
    {
        return book;
    }

    public GarbeLia.Two.Model.OneShelfInfo GetShelf()
    {
        return shelf;
    }

    public bool IsPrimary()
    {
        return isPrimary;
    }
}

#region copy from GarbeLia.Two.Model.OneBookInfoCollection
/// <summary>
/// 本情報コレクション
/// </summary>
public sealed class BookInfoCollection : ObservableCollection<GarbeLia.Two.Model.OneBookInfo>
{
    #region - コンストラクタ -

    public BookInfoCollection()
        : base()
    {}

    /// <summary>
    /// Both constructors copy the given items, so later changes to the source list are not
    /// reflected.
    /// </summary>
    public BookInfoCollection(List<GarbeLia.Two.Model.OneBookInfo> list)
        : base(list)
    {}

    public BookInfoCollection(ObservableCollection<GarbeLia.Two.Model.OneBookInfo> list)
        : base(list)
    {}

    #endregion
}
#endregion

#region copy from GarbeLia.Two.Model.OneBookInfoEx
/// <summary>
/// 本情報
/// </summary>
public class BookDetail : GarbeLia.Two.Model.OneBookInfo
{
    /// <summary>
    /// Database details attached after construction through the setters; all start null, and only
    /// the file paths have a public getter.
    /// </summary>
    Info.GarbeLia.Database.ReadingWrapper reading;
    Info.GarbeLia.Database.AnnotationWrapper[] annotations;
    Info.GarbeLia.Database.AnnotationWrapper[] bookmarks;
    Info.GarbeLia.Database.LibraryProgramDetailWrapper libraryDetail;
    string[] filePaths;

    public BookDetail()
    {
    }

    public BookDetail(GarbeLia.Two.Model.OneBookInfo other)
        :base(other)
    {
    }

    public BookDetail(Info.GarbeLia.Database.LibraryProgramDetailWrapper libraryProgramDetail)
        : base(libraryProgramDetail)
    {
    }

    public void SetReading(Info.GarbeLia.Database.ReadingWrapper readingInfo)
    {
        reading = readingInfo;
    }

    protected Info.GarbeLia.Database.ReadingWrapper GetReading()
    {
        return reading;
    }

    public void SetAnnotations(Info.GarbeLia.Database.AnnotationWrapper[] annotations)
    {
        this.annotations = annotations;
    }

    protected Info.GarbeLia.Database.AnnotationWrapper[] GetAnnotations()
    {
        return annotations;
    }

    public void SetBookmarks(Info.GarbeLia.Database.AnnotationWrapper[] bookmarks)
    {
        this.bookmarks = bookmarks;
    }

    protected Info.GarbeLia.Database.AnnotationWrapper[] GetBookmarks()
    {
        return bookmarks;
    }

    public void SetLibraryDetail(Info.GarbeLia.Database.LibraryProgramDetailWrapper libraryProgramDetail)
    {
        libraryDetail = libraryProgramDetail;
    }

    protected Info.GarbeLia.Database.LibraryProgramDetailWrapper GetLibraryDetail()
    {
        return libraryDetail;
    }

    public string[] GetFilePaths()
    {
        return filePaths;
    }

    public void SetFilePaths(string[] filepath)
    {
        filePaths = filepath;
    }
}
#endregion
