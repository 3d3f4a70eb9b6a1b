/*
 * Keeps id-keyed indexes of books and shelves over a library's observable lists and rebuilds those
 * lists in other shapes. OneShelfInfo is an observable view over either a ShelfWrapper or a
 * ShelfSectionWrapper, reading and writing shelf fields through whichever one is set. ShelveBooks
 * takes a BookShelfGroup, MixedItemList or BookList through Assign or the setters, subscribes to
 * their change events, and fills BookIds and ShelfIds in one full pass; later add, remove and
 * replace events patch those dictionaries item by item. Lookups and filters read only the
 * dictionaries, while the ExportBooks overloads either walk the held lists directly or group the
 * indexed books under the indexed shelves.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Info.GarbeLia.Database;
using Dalneto.Utils.Data;

namespace GarbeLia.Two.Model
{
    /// <summary>
    /// Every property checks ShelfWrapInf before the section wrapper, so if both were set (possible
    /// only through the copy constructor), name, BookCount and ShelfOrderIndex would use the shelf
    /// wrapper and ignore the section.
    /// </summary>
    public class OneShelfInfo : GalaSoft.MvvmLight.ObservableObject
    {
        public OneShelfInfo(ShelfWrapper srcVal)
        {
            this.ShelfWrapInf = srcVal;
        }
        public OneShelfInfo(ShelfSectionWrapper srcVal)
        {
            this.shelfSectionWrapInf = srcVal;
        }
        /// <summary>
        /// Takes both wrapper fields from the source, whichever of them are set, so the new object
        /// reads the same backing data.
        /// </summary>
        public OneShelfInfo(OneShelfInfo srcVal)
        {
            this.ShelfWrapInf = srcVal.ShelfWrapInf;
            this.shelfSectionWrapInf = srcVal.shelfSectionWrapInf;
        }

        /// <summary>
        /// With both wrappers null, name reads as empty, BookCount as 0, the ids and order index as
        /// -1, and every setter does nothing.
        /// </summary>
        public OneShelfInfo() { }

        private ShelfWrapper shelfWrapInf;
        protected ShelfWrapper ShelfWrapInf
        {
            get { return shelfWrapInf; }
            set 
            {
                shelfWrapInf = value;
            }
        }


        private ShelfSectionWrapper shelfSectionWrapInf;

        /// <summary>
        /// True whenever no ShelfWrapper is set, which covers a section-backed shelf and also an
        /// empty one made by the parameterless constructor.
        /// </summary>
        public bool IsSmartBookshelf()
        {
            if (ShelfWrapInf != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares backing data by public properties, not by reference: shelf wrappers when both
        /// sides have one, otherwise section wrappers when both have one; two empty shelves are
        /// equal, and a shelf-backed one never equals a section-backed one.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is OneShelfInfo))
                return false;

            OneShelfInfo dataObj = obj as OneShelfInfo;
            if (this.ShelfWrapInf != null && dataObj.ShelfWrapInf != null)
            {
                return ObjectUtil.PublicInstancePropertiesEqual<ShelfWrapper>(this.ShelfWrapInf, dataObj.ShelfWrapInf);
            }
            else if(this.shelfSectionWrapInf !=null && dataObj.shelfSectionWrapInf!=null)
            {
                return ObjectUtil.PublicInstancePropertiesEqual<ShelfSectionWrapper>(this.shelfSectionWrapInf, dataObj.shelfSectionWrapInf);
            }

            if (this.ShelfWrapInf == null && dataObj.ShelfWrapInf == null && this.shelfSectionWrapInf == null && dataObj.shelfSectionWrapInf == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the five projected values instead of the wrappers. Two section-backed shelves
        /// both report -1 for BookShelfId and ShelfId, so they match on count, name and order index
        /// alone.
        /// </summary>
        public bool EqualsQuick(OneShelfInfo obj)
        {
            if (obj == null)
            {
                return false;
            }

            OneShelfInfo left = this;
            OneShelfInfo right = obj;

            if (!left.BookCount.Equals(right.BookCount))
            {
                return false;
            }
            if (!left.BookShelfId.Equals(right.BookShelfId))
            {
                return false;
            }
            if (!left.name.Equals(right.name))
            {
                return false;
            }
            if (!left.ShelfId.Equals(right.ShelfId))
            {
                return false;
            }
            if (!left.ShelfOrderIndex.Equals(right.ShelfOrderIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads through the shelf wrapper first, then the section; an unbacked shelf reads as the
        /// empty string.
        /// </summary>
        public string name
        {
            get
            {
                if (this.ShelfWrapInf != null)
                {
                    return this.ShelfWrapInf.name;
                }
                else if (this.shelfSectionWrapInf != null)
                {
                    return this.shelfSectionWrapInf.name;
                }

                return string.Empty;
            }
            set
            {
                // Null is stored as empty, matching what the getter returns with no wrapper, so
                // the comparison below never sees null.
                if (value == null)
                    value = string.Empty;

                if (this.ShelfWrapInf != null)
                {
                    // Raises a change only when the text really differs; with no wrapper the
                    // assignment is dropped without notice.
                    if (!value.Equals(this.ShelfWrapInf.name))
                    {
                        this.ShelfWrapInf.name = value;
                        this.RaisePropertyChanged(() => name);
                    }
                }
                else if (this.shelfSectionWrapInf != null)
                {
                    if (!value.Equals(this.shelfSectionWrapInf.name))
                    {
                        this.shelfSectionWrapInf.name = value;
                        this.RaisePropertyChanged(() => name);
                    }
                }
            }
        }

        public int BookCount
        {
            get
            {
                if (this.ShelfWrapInf != null)
                {
                    return this.ShelfWrapInf.bookCount;
                }
                if (this.shelfSectionWrapInf != null)
                {
                    return this.shelfSectionWrapInf.bookCount;
                }

                return 0;
            }
            // Unlike name, this raises a change on every assignment, even when the count is
            // unchanged, and does nothing without a wrapper.
            set
            {
                if (this.ShelfWrapInf != null)
                {
                    this.ShelfWrapInf.bookCount = value;
                    this.RaisePropertyChanged(() => BookCount);
                }
                else if (this.shelfSectionWrapInf != null)
                {
                    this.shelfSectionWrapInf.bookCount = value;
                    this.RaisePropertyChanged(() => BookCount);
                }
            }
        }

        /// <summary>
        /// Only shelf-wrapper data carries this id; section-backed and empty shelves report -1.
        /// </summary>
        public int BookShelfId
        {
            get
            {
                if (this.ShelfWrapInf != null)
                {
                    return this.ShelfWrapInf.bookShelfId;
                }

                return -1;
            }

        }

        /// <summary>
        /// Section-backed and empty shelves report -1 here, so in ShelveBooks they all share key -1
        /// in ShelfIds.
        /// </summary>
        public int ShelfId
        {
            get
            {
                if (this.ShelfWrapInf != null)
                {
                    return this.ShelfWrapInf.shelfId;
                }
                return -1;
            }

        }

        public int ShelfOrderIndex
        {
            get
            {
                if (this.ShelfWrapInf != null)
                {
                    return this.ShelfWrapInf.index;
                }
                else if (this.shelfSectionWrapInf != null)
                {
                    return this.shelfSectionWrapInf.index;
                }

                return -1;
            }
            // Writes the order index through to the wrapper but raises no property change, so
            // bound views are not told.
            set
            {

                if (this.ShelfWrapInf != null)
                {
                    this.ShelfWrapInf.index = value;
                }
                else if (this.shelfSectionWrapInf != null)
                {
                    this.shelfSectionWrapInf.index = value;
                }
            }

        }
    }

    /// <summary>
    /// Each public list field may be null; the index dictionaries stay empty until a full pass or a
    /// change event fills them.
    /// </summary>
    public sealed class ShelveBooks
    {
        /// <summary>
        /// Distinct per instance and fixed at construction; nothing here reads it.
        /// </summary>
        public readonly Guid InstanceId = Guid.NewGuid();
        /// <summary>
        /// The initializer is always overwritten by the constructor, so the effective default is
        /// false.
        /// </summary>
        private bool _reverse = true;

        public ShelveBooks(bool reverse = false)
        {
            _reverse = reverse;
        }

        /// <summary>
        /// A plain flag stored by SetCommitted and returned by GetCommitted; nothing else here
        /// reads or changes it.
        /// </summary>
        private bool needDownload;
        public bool GetCommitted()
        {
            return this.needDownload;
        }
        public void SetCommitted(bool needDownload)
        {
            this.needDownload = needDownload;
        }

        /// <summary>
        /// Keyed by BookId. Change events overwrite an existing key, so the last book added wins,
        /// while a full pass uses TryAdd and keeps the first.
        /// </summary>
        private ConcurrentDictionary<int, OneBookInfo> BookIds = new ConcurrentDictionary<int, OneBookInfo>();
        /// <summary>
        /// Keyed by ShelfId; all section-backed shelves collide on -1, so at most one of them is
        /// held at a time.
        /// </summary>
        private ConcurrentDictionary<int, OneShelfInfo> ShelfIds = new ConcurrentDictionary<int, OneShelfInfo>();

        public BookList Books;
        public MixedItemList Items;
        public BookShelfGroup Shelves;

        /// <summary>
        /// When _reverse is true the lists are only stored: no events are subscribed and the
        /// dictionaries are not filled, so FindBook and the filters see nothing from them.
        /// </summary>
        public void Assign(BookShelfGroup shelves, MixedItemList items, BookList books)
        {
            if (this._reverse)
            {
                this.Shelves = shelves;
                this.Items = items;
                this.Books = books;
            }
            else
            {
                // Subscribing comes before the full pass, so changes made after the pass reach the
                // dictionaries through events.
                this.SetShelves(shelves);
                this.SetItems(items);
                this.SetBooks(books);

                ProcessCollection();
            }
        }
        public BookList GetBooks()
        {
            return this.Books;
        }
        /// <summary>
        /// Each call adds one more subscription; passing the same list twice makes every change be
        /// handled twice. A null list just clears the field.
        /// </summary>
        public void SetBooks(BookList books)
        {
            this.Books = books;

            if (this.Books == null)
                return;

            Books.CollectionChanged += new NotifyCollectionChangedEventHandler(ReadingQueue_CollectionChanged);
        }
        public MixedItemList GetItems()
        {
            return this.Items;
        }
        public void SetItems(MixedItemList items)
        {
            this.Items = items;

            if (this.Items == null)
                return;

            // Subscribes the same handler used for books, so mixed lists of shelves and books are
            // sorted by item type in the handler.
            Items.CollectionChanged += new NotifyCollectionChangedEventHandler(ReadingQueue_CollectionChanged);
        }
        public BookShelfGroup GetShelves()
        {
            return this.Shelves;
        }
        public void SetShelves(BookShelfGroup shelves)
        {
            this.Shelves = shelves;

            if (this.Shelves == null)
                return;
            // Shelf changes are routed to the same handler, so shelves added or removed in the
            // group update ShelfIds and the books they carry.
            this.Shelves.AddShelvesChangedHandler(new NotifyCollectionChangedEventHandler(ReadingQueue_CollectionChanged));
            this.Shelves.GetShelves();
        }
        //处理书架的回调
        void ReadingQueue_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove and Replace patch the indexes; a Reset, or any other action, throws
            // NotSupportedException, so clearing a subscribed list raises an error.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ProcessAddInfo(e.NewItems);

                    break;
                case NotifyCollectionChangedAction.Remove:
                    ProcessDelInfo(e.OldItems);
                    break;
                // The first argument is the old items and is removed first, then the new items are
                // added, so a replaced id ends up pointing at the new object.
                case NotifyCollectionChangedAction.Replace:
                    ProcessAddReplaceTip(e.OldItems, e.NewItems);
                    break;
                // A move keeps the same items, so the id indexes stay as they are.
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                default:
                    throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Items are tested as books first; a shelf that also carries books indexes each of them
        /// before the shelf itself. Items that are neither are skipped.
        /// </summary>
        private void ProcessAddInfo(IList changedItmes)
        {
            foreach (object item in changedItmes)
            {
                OneBookInfo oneBookInfo = item as OneBookInfo;
                if (oneBookInfo != null)
                {
                    BookIds[oneBookInfo.BookId] = oneBookInfo;
                }
                else
                {
                    OneShelfInfo oneShelfInfo = item as OneShelfInfo;
                    if (oneShelfInfo != null)
                    {
                        ShelfWithBooks bookShelfSection = item as ShelfWithBooks;
                        if (bookShelfSection != null)
                        {
                            foreach (OneBookInfo smallItem in bookShelfSection.GetBooks())
                            {
                                BookIds[smallItem.BookId] = smallItem;
                            }
                        }
                        // Example: two section-backed shelves added one after the other both map
                        // to key -1, and the second overwrites the first.
                        ShelfIds[oneShelfInfo.ShelfId] = oneShelfInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Removal is guarded so that a newer entry with the same id is kept. Items that are
        /// neither books nor shelves are ignored.
        /// </summary>
        private void ProcessDelInfo(IList changedItmes)
        {
            foreach (object item in changedItmes)
            {
                OneBookInfo oneBookInfo = item as OneBookInfo;
                if (oneBookInfo != null)
                {
                    // A plain book is removed by id with no check of which shelf it sat on.
                    BookIds.TryRemove(oneBookInfo.BookId, out oneBookInfo);
                }
                else
                {
                    OneShelfInfo oneShelfInfo = item as OneShelfInfo;
                    if (oneShelfInfo != null)
                    {
                        ShelfWithBooks bookShelfSection = item as ShelfWithBooks;
                        if (bookShelfSection != null)
                        {
                            foreach (OneBookInfo smallItem in bookShelfSection.GetBooks())
                            {
                                OneBookInfo oneBookInfoTemp;
                                if (BookIds.TryGetValue(smallItem.BookId, out oneBookInfoTemp))
                                {
                                    if (oneBookInfoTemp != null)
                                    {
                                        // Example: a removed shelf with id 5 and order index 2
                                        // lists book 9; if BookIds maps 9 to a book whose ShelfId
                                        // is 5 and ShelfIndex is 2, it is removed, but if that
                                        // book now reports shelf 7, it was re-added elsewhere and
                                        // is kept.
                                        if (oneBookInfoTemp.ShelfId == bookShelfSection.ShelfId &&
                                            oneBookInfoTemp.ShelfIndex == bookShelfSection.ShelfOrderIndex)
                                        {
                                            BookIds.TryRemove(smallItem.BookId, out oneBookInfoTemp);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }

                                // Reached when the id is absent or its entry is null; for an
                                // absent id TryRemove does nothing.
                                BookIds.TryRemove(smallItem.BookId, out oneBookInfoTemp);
                            }
                        }

                        // The shelf entry is removed only when its order index matches the removed
                        // shelf, or when the stored value is null; a different order index means
                        // another shelf now owns the key.
                        OneShelfInfo oneShelfInfoTemp;
                        if (ShelfIds.TryGetValue(oneShelfInfo.ShelfId, out oneShelfInfoTemp))
                        {
                            if (oneShelfInfoTemp != null)
                            {
                                if (oneShelfInfoTemp.ShelfOrderIndex == oneShelfInfo.ShelfOrderIndex)
                                {
                                    ShelfIds.TryRemove(oneShelfInfo.ShelfId, out oneShelfInfoTemp);
                                }
                            }
                            else
                            {
                                ShelfIds.TryRemove(oneShelfInfo.ShelfId, out oneShelfInfoTemp);
                            }
                        }
                    }
                }
            }
        }

        private void ProcessAddReplaceTip(IList changedItmes, IList oldItems)
        {
            ProcessDelInfo(changedItmes);
            ProcessAddInfo(oldItems);
        }

        /// <summary>
        /// A held shelf group takes priority over Items; with neither set, both dictionaries keep
        /// their current contents.
        /// </summary>
        private void ProcessCollection()
        {
            if (this.GetShelves() != null)
            {
                ProcessCollection(this.Shelves.GetAllShelfInfos());
                ProcessCollection(this.Shelves.GetAllBooks());
            }
            else if (this.Items != null)
            {
                LoadFromItems();
            }
        }

        /// <summary>
        /// Public entry that replaces both dictionaries from Items; Items must be non-null.
        /// </summary>
        public void LoadFromItems()
        {
            ProcessCollection(this.Items.GetShelves());
            ProcessCollection(this.Items.GetBooks());
        }

        /// <summary>
        /// Clears first, so this replaces the book index rather than merging into it.
        /// </summary>
        private void ProcessCollection(IList<OneBookInfo> bookInfoCollection)
        {
            BookIds.Clear();

            ProcessBookCollection(bookInfoCollection);
        }

        private void ProcessBookCollection(IList<OneBookInfo> bookInfoCollection)
        {
            foreach (OneBookInfo oneItem in bookInfoCollection)
            {
                // TryAdd keeps the first book for a repeated id, the opposite of the event path,
                // which keeps the last.
                BookIds.TryAdd(oneItem.BookId, oneItem);
            }
        }

        /// <summary>
        /// Clears first, so the shelf index holds only the given shelves afterwards.
        /// </summary>
        private void ProcessCollection(IList<OneShelfInfo> shelfInfoCollection)
        {
            ShelfIds.Clear();

            ProcessShelfCollection(shelfInfoCollection);
        }

        private void ProcessShelfCollection(IList<OneShelfInfo> shelfInfoCollection)
        {
            foreach (OneShelfInfo oneItem in shelfInfoCollection)
            {
                ShelfIds.TryAdd(oneItem.ShelfId, oneItem);
            }
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public OneBookInfo FindBook(int id)
        {
            if (!BookIds.ContainsKey(id))
            {
                return null;
            }

            return BookIds[id];
        }

        /// <summary>
        /// Calls the condition once per indexed book; the result follows dictionary enumeration
        /// order, which is not defined.
        /// </summary>
        public List<OneBookInfo> FilterBooks(Func<OneBookInfo, bool> condition)
        {
            var query = from c in BookIds
                        where condition(c.Value)
                        select c;

            List<OneBookInfo> bookshelfBookList = new List<OneBookInfo>();
            foreach (KeyValuePair<int, OneBookInfo> oneItem in query)
            {
                bookshelfBookList.Add(oneItem.Value);
            }
            return bookshelfBookList;
        }

        public OneShelfInfo FindShelf(int id)
        {
            if (!ShelfIds.ContainsKey(id))
            {
                return null;
            }

            return ShelfIds[id];

        }

        /// <summary>
        /// Same as FilterBooks for shelves: one condition call per entry and no defined order.
        /// </summary>
        public List<OneShelfInfo> FilterShelves(Func<OneShelfInfo, bool> condition)
        {
            List<OneShelfInfo> bookshelfList = new List<OneShelfInfo>();
            foreach (KeyValuePair<int, OneShelfInfo> oneShelf in ShelfIds)
            {
                OneShelfInfo value = oneShelf.Value;
                if (condition(value))
                {
                    bookshelfList.Add(value);
                }
            }

            return bookshelfList;
        }

        /// <summary>
        /// Entries that are not ShelfWithBooks are skipped before the condition is called, so the
        /// condition never receives null.
        /// </summary>
        public List<ShelfWithBooks> FilterShelvesWithBooks(Func<ShelfWithBooks, bool> condition)
        {
            List<ShelfWithBooks> bookshelfList = new List<ShelfWithBooks>();
            foreach (KeyValuePair<int, OneShelfInfo> oneShelf in ShelfIds)
            {
                ShelfWithBooks value = oneShelf.Value as ShelfWithBooks;
                if (value != null && condition(value))
                {
                    bookshelfList.Add(value);
                }
            }

            return bookshelfList;
        }

        /// <summary>
        /// ToList takes a snapshot, and OrderBy is stable, so equal order indexes keep snapshot
        /// order. Example: order indexes 3, 1, 3 come out as 1, then the two 3s in snapshot order.
        /// </summary>
        public List<OneShelfInfo> GetShelvesOrdered()
        {
            var shelfInfoList = ShelfIds.ToList().OrderBy(kv => kv.Value.ShelfOrderIndex);

            List<OneShelfInfo> sortList = new List<OneShelfInfo>();

            foreach (var item in shelfInfoList)
            {
                sortList.Add(item.Value);
            }

            return sortList;
        }
        public void FlushShelves()
        {

        }

        public void FlushBooks()
        {

        }

        /// <summary>
        /// Visits every indexed book once in dictionary enumeration order; the callback runs on the
        /// caller's thread.
        /// </summary>
        public void ForEachBook(Action<OneBookInfo> callback)
        {
            foreach (var bookItem in BookIds)
            {
                callback(bookItem.Value);
            }
        }

        /// <summary>
        /// Produces a flat list in which each shelf is followed by its books. A held shelf group is
        /// walked directly; otherwise, if Books is set, the list is rebuilt from the dictionaries.
        /// Returns false without calling back when neither is set.
        /// </summary>
        public bool ExportBooks(BookShelfInfo bookShelfInfo, Action<MixedItemList> callback)
        {
            if (this.Shelves != null)
            {
                MixedItemList result = new MixedItemList();
                // Walks shelfCount entries of the group's shelf list, and for each shelf its books
                // in list order.
                for (int i = 0; i < this.Shelves.shelfCount; ++i)
                {
                    ShelfWithBooks oneListItem = this.Shelves.GetShelves()[i];

                    // The shelf entry is a plain OneShelfInfo built from the group's shelf, not
                    // the ShelfWithBooks itself.
                    OneShelfInfo oneShelfInfo = new OneShelfInfo(oneListItem);
                    result.Add(oneShelfInfo);

                    for (int j = 0; j < oneListItem.GetBooks().Count; ++j)
                    {
                        OneBookInfo oneBookInfo = oneListItem.GetBooks()[j];

                        result.Add(oneBookInfo);
                    }
                }

                callback(result);

                return true;
            }
            else if (GetBooks() != null)
            {
                // 先将字典内容排序
                var query = from c in ShelfIds.ToList()
                            orderby c.Value.ShelfOrderIndex
                            select c;

                MixedItemList result = new MixedItemList();
                foreach (var item in query)
                {
                    OneShelfInfo oneShelfInfo = new OneShelfInfo(item.Value);

                    result.Add(oneShelfInfo);

                    // 1.进行分组
                    var bookQuery = from c in BookIds
                                    where c.Value.ShelfId == item.Value.ShelfId
                                    orderby c.Value.ShelfPosition
                                    select c;

                    foreach (var bookItem in bookQuery)
                    {
                        result.Add(bookItem.Value);
                    }
                }

                callback(result);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Flattens to books only, writing each book's shelf name onto it. A held shelf group comes
        /// first, then Items; returns false when neither is set.
        /// </summary>
        public bool ExportBooks(BookShelfInfo bookShelfInfo, Action<BookList> callback)
        {
            if (this.Shelves != null)
            {
                BookList result = new BookList();
                for (int i = 0; i < this.Shelves.shelfCount; ++i)
                {
                    ShelfWithBooks oneListItem = this.Shelves.GetShelves()[i];

                    OneShelfInfo oneShelfInfo = new OneShelfInfo(oneListItem);

                    for (int j = 0; j < oneListItem.GetBooks().Count; ++j)
                    {
                        OneBookInfo oneBookInfo = oneListItem.GetBooks()[j];
                        // Writes BelongShelfName onto the exported book objects themselves.
                        oneBookInfo.BelongShelfName = oneListItem.name;
                        result.Add(oneBookInfo);
                    }
                }

                callback(result);

                return true;
            }
            else if (GetItems() != null)
            {
                BookList result = new BookList();
                BookShelfGroup shelfGroup = new BookShelfGroup(bookShelfInfo);
                shelfGroup.SetShelves(new ObservableCollection<ShelfWithBooks>());
                ShelfWithBooks tempShelf = null;
                // Items are read in order: each non-book entry opens a new shelf and each book
                // joins the latest one. The list must start with a shelf; a leading book would
                // find tempShelf still null.
                for (int i = 0; i < GetItems().Count; ++i)
                {
                    OneBookInfo oneBookInfo = GetItems()[i] as OneBookInfo;
                    if (oneBookInfo == null)
                    {
                        tempShelf = new ShelfWithBooks(GetItems()[i] as OneShelfInfo);
                        tempShelf.SetBooks(new BookList());
                        shelfGroup.GetShelves().Add(tempShelf);
                    }
                    else
                    {
                        oneBookInfo.BelongShelfName = tempShelf.name;
                        result.Add(oneBookInfo);
                        tempShelf.GetBooks().Add(oneBookInfo);
                    }
                }

                callback(result);

                return true;

            }

            return false;
        }

        /// <summary>
        /// Builds a shelf group. Unlike the other overloads, Items is checked before the index
        /// path, and the held shelf group is not consulted.
        /// </summary>
        public bool ExportBooks(BookShelfInfo bookShelfInfo, Action<BookShelfGroup> callback)
        {
            if (this.GetItems() != null)
            {
                BookShelfGroup result = new BookShelfGroup(bookShelfInfo);
                result.SetShelves(new ObservableCollection<ShelfWithBooks>());

                ShelfWithBooks tempShelf = null;
                for (int i = 0; i < GetItems().Count; ++i)
                {
                    // As in the BookList overload, a book must follow some shelf entry, since it
                    // is added to the latest shelf opened.
                    OneBookInfo oneBookInfo = GetItems()[i] as OneBookInfo;
                    if (oneBookInfo == null)
                    {
                        tempShelf = new ShelfWithBooks(GetItems()[i] as OneShelfInfo);
                        tempShelf.SetBooks(new BookList());
                        result.GetShelves().Add(tempShelf);
                    }
                    else
                    {
                        tempShelf.GetBooks().Add(oneBookInfo);
                    }
                }

                callback(result);

                return true;

            }
            else if (GetBooks() != null)
            {
                // Same grouping as the mixed-list export: shelves by ShelfOrderIndex, books by
                // ShelfPosition within matching ShelfId, with each shelf given a fresh BookList.
                var query = from c in ShelfIds.ToList()
                            orderby c.Value.ShelfOrderIndex
                            select c;

                BookShelfGroup result = new BookShelfGroup(bookShelfInfo);
                result.SetShelves(new ObservableCollection<ShelfWithBooks>());
                foreach (var item in query)
                {
                    ShelfWithBooks shelfWithBooks = new ShelfWithBooks(item.Value);
                    shelfWithBooks.SetBooks(new BookList());
                    result.GetShelves().Add(shelfWithBooks);

                    var bookQuery = from c in BookIds
                                    where c.Value.ShelfId == item.Value.ShelfId
                                    orderby c.Value.ShelfPosition
                                    select c;

                    foreach (var bookItem in bookQuery)
                    {
                        shelfWithBooks.GetBooks().Add(bookItem.Value);
                    }
                }

                callback(result);

                return true;

            }

            return false;
        }
    }
}
