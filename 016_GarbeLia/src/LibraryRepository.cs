/*
 * Most methods here forward to a LibraryDatabaseWrapper, opened in the constructor for a library
 * name, usually with the call wrapped in BeginBusy/EndBusy from the BusyScope base. They turn raw
 * wrapper arrays into view-model lists such as BookShelfList, OneShelfInfo and OneBookInfo. Reads
 * run on the calling thread, while most writes go through InvokeOnUiThread so the database call
 * and its busy bracket run inside the dispatched delegate. The ordinary GetShelveAndBookInfo
 * overloads build a bookshelf's sections of books; two of them compare against an earlier result
 * and report each section through sectionInfos, with null for an unchanged section. GetDownloadUrl
 * picks a source URL from the purchase type, starts an asynchronous resolve whose result also
 * feeds the download service, and blocks for that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Info.GarbeLia.Database;
using GarbeLia.Two.Business;
using GarbeLia.Two.Model;
using System.IO;
using Dalneto.Utils.Media.Imaging;
using GarbeLia.Two.ViewModel;
using System.Collections.ObjectModel;
using Dalneto.Utils.Net;

/// <summary>
/// ライブラリに関する各種操作
/// </summary>
public sealed partial class LibraryRepository : BusyScope, IUiDispatcher, ILibraryRepository
{
    // 書庫DBへのアクセスインタフェース。
    private LibraryDatabaseWrapper m_objLibraryDB = null;

    // 様々なリポジトリへのアクセスセレクトビュー
    private ICommonRepository m_objCommonRepository = null;

    /// <summary>
    /// Static, so every instance shares it; SearchBmsBookshelf creates it on first use and reuses
    /// it afterwards.
    /// </summary>
    private static BookServiceWrapper m_objBookService = null;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name_"></param>
    public LibraryRepository( string name_ ) : base()
    {
        // Opening the database wrapper is bracketed by the busy scope, like the other database
        // calls in this class.
        BeginBusy();
        if ( m_objLibraryDB == null )
        {
            m_objLibraryDB = new LibraryDatabaseWrapper( name_ );
        }
        EndBusy();
    }

    /// <summary>
    /// 最後のエラーコードを取得処理を提供します
    /// </summary>
    /// <returns></returns>
    public int GetLastLibraryError()
    {
        BeginBusy();
        // Reads the error code held by the database wrapper; nothing in this class resets it.
        int err = this.m_objLibraryDB.getErrCode();
        EndBusy();
        return err;
    }

    /// <summary>
    /// 書庫の本棚リストを取得します
    /// </summary>
    /// <returns>本棚リスト</returns>
    public List<BookShelfWrapper> GetBookShelf()
    {
        BeginBusy();
        // Passes false to getBookShelfArray, where GetBookShelfEx passes true; the raw wrapper
        // objects are copied into a new list without conversion.
        var bookShelves = new List<BookShelfWrapper>( this.m_objLibraryDB.getBookShelfArray( false ) );
        EndBusy();

        return bookShelves;
    }

    /// <summary>
    /// バインディング本棚リスト情報を取得します
    /// </summary>
    /// <param name="shelfId"></param>
    /// <returns></returns>
    public BookShelfList GetBindedBookShelf( int shelfId )
    {
        BeginBusy();

        // Fetches the bms bookshelf records tied to shelfId; only records with isIncludeSeries > 0
        // are kept, and each kept record is reloaded as a full BookShelfInfo.
        var bookshelves = this.m_objLibraryDB.getBmsBookshelfArray( shelfId );
        var bookshelfs = new BookShelfList();

        foreach ( var shelf in bookshelves )
        {
            // シリーズの本棚のみ
            if ( shelf.isIncludeSeries > 0 )
            {
                // GetBookShelf(int) opens its own BeginBusy/EndBusy pair, so it runs nested inside
                // the outer pair, and it costs one database query per matching record.
                var info = this.GetBookShelf( shelf.bookShelfId );
                // Keeps only unlocked bookshelves; GetBindedBookShelfEx is the same loop with this
                // test inverted, so the two methods split the series bookshelves by LockFlag.
                if ( !info.LockFlag )
                {
                    bookshelfs.Add( info );
                }
            }
        }
        EndBusy();

        return bookshelfs;
    }

    /// <summary>
    /// (ロック)バインディング本棚リスト情報を取得します
    /// </summary>
    /// <param name="shelfId">バインディング参照書棚ID</param>
    /// <returns></returns>
    public BookShelfList GetBindedBookShelfEx( int shelfId )
    {
        BeginBusy();

        // Same query and series filter as GetBindedBookShelf; only the lock test differs.
        var bookshelves = this.m_objLibraryDB.getBmsBookshelfArray( shelfId );
        var bookshelfs = new BookShelfList();

        foreach ( var shelf in bookshelves )
        {
            // シリーズの本棚のみ
            if ( shelf.isIncludeSeries > 0 )
            {
                var info = this.GetBookShelf( shelf.bookShelfId );
                // Locked bookshelves only; an unlocked one is dropped here and is returned by
                // GetBindedBookShelf instead.
                if ( info.LockFlag )
                {
                    bookshelfs.Add( info );
                }
            }
        }
        EndBusy();

        return bookshelfs;
    }

    /// <summary>
    /// 書庫内のバインディング本棚情報を取得します
    /// </summary>
    /// <param name="shelfId"></param>
    /// <param name="includeNotUseBookShelf"></param>
    /// <returns></returns>
    public List<OneShelfInfo> GetBindedLockShelves( int shelfId, int includeNotUseBookShelf )
    {
        BeginBusy();

        // includeNotUseBookShelf reaches only this bms query; the lookup list below comes from
        // GetShelveInfo with its defaults, books included and not-in-use shelves excluded.
        var bookshelves = this.m_objLibraryDB.getBmsShelfArray( shelfId, includeNotUseBookShelf );
        // GetShelveInfo runs its own busy pair inside this one. A bms shelf whose id is missing
        // from this list is left out of the result without any error.
        var shelves = GetShelveInfo( shelfId );
        var ret = new List<OneShelfInfo>();

        // Result order follows the bms array, not the shelf list. For each series shelf the first
        // OneShelfInfo with the same ShelfId is taken and the inner search stops; for example,
        // series bms shelves [7, 3] against the shelf list [3, 5, 7] yield [7, 3].
        foreach ( BmsShelfWrapper shelf in bookshelves )
        {
            if ( shelf.isIncludeSeries > 0 )
            {
                foreach ( OneShelfInfo info in shelves )
                {
                    if ( info.ShelfId == shelf.shelfId )
                    {
                        ret.Add( info );
                        break;
                    }
                }
            }
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// 書庫の本棚リストを取得します
    /// </summary>
    /// <returns>本棚リスト</returns>
    public BookShelfList GetBookShelf( bool isSmartBookShelf )
    {
        BeginBusy();
        var bookShelves = new BookShelfList();

        // The flag picks the source, getBookShelfArray(false) for ordinary bookshelves or
        // getSmartBookShelfArray for smart ones. Each converted item is stamped with the same
        // flag, which GetShelveInfo and GetShelveAndBookInfo test later.
        if ( !isSmartBookShelf )
        {
            foreach ( var oneShelf in this.m_objLibraryDB.getBookShelfArray( false ) )
            {
                var item = new BookShelfInfo( oneShelf );
                item.IsSmartBookshelf = isSmartBookShelf;
                bookShelves.Add( item );
            }
        }
        else
        {
            foreach ( var oneShelf in this.m_objLibraryDB.getSmartBookShelfArray() )
            {
                var item = new BookShelfInfo( oneShelf );
                item.IsSmartBookshelf = isSmartBookShelf;
                bookShelves.Add( item );
            }
        }

        EndBusy();

        return bookShelves;
    }

    /// <summary>
    /// 書庫の本棚リストを取得します
    /// </summary>
    /// <returns>本棚リスト</returns>
    public BookShelfList GetBookShelfEx()
    {
        BeginBusy();
        var bookShelves = new BookShelfList();

        // Reads with the flag set to true, the only difference from GetBookShelf(false); every
        // item is marked as not smart.
        foreach ( var oneShelf in this.m_objLibraryDB.getBookShelfArray( true ) )
        {
            var item = new BookShelfInfo( oneShelf );
            item.IsSmartBookshelf = false;
            bookShelves.Add( item );
        }

        EndBusy();

        return bookShelves;
    }

    /// <summary>
    /// 書棚の状態を取得します
    /// </summary>
    public BookPosition GetBookPosition( int bookShelfId )
    {
        BeginBusy();
        var bookShelf = this.m_objLibraryDB.getBookPosition( bookShelfId );
        EndBusy();

        // The BookPosition wrapper is built after EndBusy, outside the busy scope.
        return new BookPosition( bookShelf );
    }

    /// <summary>
    /// 書棚リストを取得します
    /// </summary>
    /// <param name="bookShelf"></param>
    /// <param name="includeBook"></param>
    /// <param name="includeNotUseShelf"></param>
    /// <returns></returns>
    public List<OneShelfInfo> GetShelveInfo( BookShelfInfo bookShelf, int includeBook = 1, int includeNotUseShelf = 0 )
    {
        // A smart bookshelf has no shelf list here, so callers get null rather than an empty list
        // and must check for it.
        if ( bookShelf.IsSmartBookshelf )
        {
            return null;
        }

        return GetShelveInfo( bookShelf.BookShelfId, includeBook, includeNotUseShelf );
    }

    /// <summary>
    /// 本棚とそれに入った書棚と本の情報を取得します
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="includeBook">書棚にぶつかった本を見つけていれるか</param>
    /// <param name="includeNotUseShelf">本棚に入った削除済みの書棚または削除済みの書棚に入った本を見つけていれるか</param>
    public List<OneShelfInfo> GetShelveInfo( int bookShelfId, int includeBook = 1, int includeNotUseShelf = 0 )
    {
        BeginBusy();
        var shelves = new List<OneShelfInfo>();
        // includeBook and includeNotUseShelf are passed through as ints; the defaults 1 and 0
        // match the arguments the ordinary GetShelveAndBookInfo overloads use for getShelfArray.
        foreach ( var oneShelf in this.m_objLibraryDB.getShelfArray( bookShelfId, includeBook, includeNotUseShelf ) )
        {
            shelves.Add( new OneShelfInfo( oneShelf ) );
        }
        EndBusy();

        return shelves;
    }

    /// <summary>
    /// 書棚と本の情報を取得します
    /// </summary>
    /// <param name="bookShelf">本棚</param>
    /// <param name="shelves">棚情報（更新時取得用）</param>
    /// <param name="sectionInfos">書棚ごとの結果（変更のない書棚はnull）</param>
    /// <returns>書棚情報</returns>
    public ShelveBooks GetShelveAndBookInfo( BookShelfInfo bookShelf, BookShelfGroup shelves, ref List<ShelfWithBooks> sectionInfos )
    {
        // Only ordinary bookshelves are handled; a smart one returns null before any busy scope is
        // entered.
        if ( bookShelf.IsSmartBookshelf )
        {
            return null;
        }

        var returnShelves = new ShelveBooks( true );

        // oldSections is the earlier result to compare against; with no earlier group every
        // section counts as modified.
        ObservableCollection<ShelfWithBooks> oldSections = null;
        if ( shelves != null )
        {
            oldSections = shelves.GetShelves();
        }

        BeginBusy();

        // ret only receives the sections that changed, so it holds a partial group when some
        // sections are unchanged.
        var ret = new BookShelfGroup( bookShelf );
        ret.SetShelves( new ObservableCollection<ShelfWithBooks>() );
        // Running 1-based index over every book of the bookshelf. It also advances past unchanged
        // sections, so a book's TableViewIndex matches its place in the whole bookshelf: an
        // unchanged first section with 2 books moves it from 1 to 3, and the rebuilt second
        // section's books get 3, 4 and so on.
        var pre_progress = 1;
        var shelvesData = this.m_objLibraryDB.getShelfArray( bookShelf.BookShelfId, 1, 0 );
        for ( var i = 0; i < shelvesData.Length; i++ )
        {
            var oneShelf = shelvesData[i];
            var section = new ShelfWithBooks( oneShelf );

            // Books are fetched with the arguments 1 and 0, as in the other ordinary overloads,
            // and old and new sections are paired by position i.
            var booksData = this.m_objLibraryDB.getBookArrayEx( oneShelf.shelfId, 1, 0 );
            var oldBooks = oldSections != null && i < oldSections.Count ? oldSections[i].GetBooks() : null;
            // A missing old section or a different book count marks the section modified without
            // further checks; otherwise the section itself and then each book are compared with
            // EqualsQuick.
            var isModified = oldBooks == null || oldBooks.Count != booksData.Length;
            if ( !isModified )
            {
                var oldSection = oldSections[i];
                isModified = !section.EqualsQuick( oldSection );
                if ( !isModified )
                {
                    for ( var j = 0; j < booksData.Length; j++ )
                    {
                        var bookService = booksData[j];
                        var book = oldBooks[j];
                        // Each new book is wrapped in a fresh OneBookInfo only for this
                        // comparison; the first null or unequal old book ends the scan.
                        if ( book == null || !book.EqualsQuick( new OneBookInfo( bookService ) ) )
                        {
                            isModified = true;
                            break;
                        }
                    }
                }

                if ( !isModified )
                {
                    // sectionInfos gets one entry per shelf in order: null for an unchanged
                    // section here, or the rebuilt section further down. The list is appended to,
                    // never cleared, so it must not be null, and anything it already held stays
                    // ahead of these entries.
                    sectionInfos.Add( null );
                    pre_progress += booksData.Length;
                    // The rebuild is skipped; the old section's book objects are left untouched
                    // and keep their indexes.
                    continue;
                }
            }

            section.SetBooks( new BookList() );
            for ( var j = 0; j < booksData.Length; j++ )
            {
                OneBookInfo book = new OneBookInfo( booksData[j] );
                // Each rebuilt book records its shelf name and its running position across the
                // bookshelf.
                book.BelongShelfName = oneShelf.name;
                book.TableViewIndex = pre_progress;
                pre_progress++;
                section.GetBooks().Add( book );
            }
            ret.GetShelves().Add( section );
            sectionInfos.Add( section );

            // Rebuilding any section marks the result as committed.
            returnShelves.SetCommitted( true );
        }

        // Assign gets only the partial group; this overload passes null for the flat item and book
        // lists.
        returnShelves.Assign( ret, null, null );
        if ( !returnShelves.GetCommitted() )
        {
            // When no section was rebuilt, the result still counts as committed if there was no
            // earlier group or the shelf count changed. For example, 3 old sections against 2 new
            // shelves that both match gives true.
            returnShelves.SetCommitted( oldSections == null || oldSections.Count != shelvesData.Length );
        }

        EndBusy();
        return returnShelves;
    }

    /// <summary>
    /// 書棚と本の情報を取得します
    /// </summary>
    public ShelveBooks GetShelveAndBookInfo( BookShelfInfo bookShelf, MixedItemList shelves, ref List<ShelfWithBooks> sectionInfos )
    {
        if ( bookShelf.IsSmartBookshelf )
        {
            return null;
        }

        // Compares against a flat MixedItemList made of each shelf followed by its books, the same
        // layout that GetShelveAndBookInfo(BookShelfInfo) builds for SetItems.
        var returnShelves = new ShelveBooks( true );

        BeginBusy();

        var books = new BookList();
        var newShelves = new MixedItemList();

        var ret = new BookShelfGroup( bookShelf );
        ret.SetShelves( new ObservableCollection<ShelfWithBooks>() );
        // shilf_index is the read cursor into the old flat list; it moves past one shelf entry and
        // then one or more entries for each new book compared.
        int shilf_index = 0;
        int preProgress = 1;
        var shelvesData = this.m_objLibraryDB.getShelfArray( bookShelf.BookShelfId, 1, 0 );
        for ( int shelf_data_index = 0; shelf_data_index < shelvesData.Length; shelf_data_index++ )
        {
            var oneShelf = shelvesData[shelf_data_index];
            var section = new ShelfWithBooks( oneShelf );

            var newShelf = new OneShelfInfo(oneShelf);
            newShelves.Add(newShelf);

            var booksData = this.m_objLibraryDB.getBookArrayEx( oneShelf.shelfId, 1, 0 );
            // With no old list, or once the cursor has passed its end, the shelf goes straight to
            // the rebuild branch.
            bool isModified = shelves == null;
            if ( !isModified && shilf_index < shelves.Count )
            {
                // The entry at the cursor is cast to OneShelfInfo; if it is a book the cast yields
                // null, and that null is what EqualsQuick receives.
                var oldShelf = shelves[ shilf_index++ ] as OneShelfInfo;
                isModified = !newShelf.EqualsQuick( oldShelf );
                if ( !isModified )
                {
                    for ( int book_data_index = 0; book_data_index < booksData.Length; book_data_index++ )
                    {
                        var book = booksData[book_data_index];
                        // Takes the next old entry as a book. The while loop below moves past
                        // entries that are not OneBookInfo until a book is found or the list ends,
                        // and a missing book marks the shelf modified.
                        var oldBook = shilf_index < shelves.Count ? shelves[ shilf_index++ ] as OneBookInfo : null;
                        while( oldBook == null && shilf_index < shelves.Count )
                        {
                            oldBook = shelves[ shilf_index++ ] as OneBookInfo;
                        }

                        if ( oldBook == null || !oldBook.EqualsQuick( new OneBookInfo( book ) ) )
                        {
                            isModified = true;
                            break;
                        }
                    }
                }

                if ( !isModified )
                {
                    // For an unchanged shelf only its OneShelfInfo goes into newShelves, and a
                    // null goes into sectionInfos; its books are not added to books, newShelves or
                    // ret, and preProgress does not move.
                    sectionInfos.Add(null);
                }
                else
                {
                    // Any change drops the incremental attempt. The local reference to the old
                    // list is cleared (the caller's list is untouched), all output gathered so far
                    // is emptied, including anything sectionInfos held before the call, and -1
                    // lets the loop increment restart at shelf 0 with every shelf rebuilt.
                    // Example: old [S1, B1, B2, S2, B3] with S2 changed stores null for S1, then
                    // restarts and ends with both sections rebuilt and two non-null entries.
                    shelves = null;
                    sectionInfos.Clear();
                    newShelves.Clear();
                    books.Clear();
                    ret.GetShelves().Clear();
                    shelf_data_index = -1;
                }
            }
            else
            {
                // Rebuild path: each book gets the running TableViewIndex and is added to three
                // places, the flat book list, the mixed item list after its shelf, and the
                // section.
                section.SetBooks( new BookList() );
                for (var i = 0; i < booksData.Length; i++)
                {
                    OneBookInfo oneoook = new OneBookInfo(booksData[i]);
                    oneoook.BelongShelfName = oneShelf.name;
                    oneoook.TableViewIndex = preProgress;
                    preProgress++;
                    books.Add(oneoook);
                    newShelves.Add(oneoook);
                    section.GetBooks().Add(oneoook);
                }
                ret.GetShelves().Add(section);

                sectionInfos.Add(section);
                returnShelves.SetCommitted( true );
            }
        }

        // Unlike the BookShelfGroup overload, this one also assigns the flat item and book lists.
        returnShelves.Assign( ret, newShelves, books );
        // Old entries left unread at the end, for example shelves that no longer exist, also mark
        // the result committed; after a restart shelves is null and this check is skipped.
        if ( shelves != null && shilf_index < shelves.Count )
        {
            returnShelves.SetCommitted( true );
        }

        EndBusy();
        return returnShelves;
    }

    /// <summary>
    /// 書棚と本の情報を取得します
    /// </summary>
    public ShelveBooks GetShelveAndBookInfo( BookShelfInfo bookShelf )
    {
        if ( bookShelf.IsSmartBookshelf )
        {
            return null;
        }

        BeginBusy();

        var flattenBooks = new BookList();
        // Holds each OneShelfInfo followed by its OneBookInfo items, the flat layout that the
        // MixedItemList overload reads back.
        var shelves = new MixedItemList();

        var ret = new BookShelfGroup( bookShelf );
        ret.SetShelves( new ObservableCollection<ShelfWithBooks>() );
        // 1-based index across all books of the bookshelf; shelves with 2 and 3 books number their
        // books 1–2 and 3–5.
        int preBookProgress = 1;
        foreach ( var oneShelf in this.m_objLibraryDB.getShelfArray( bookShelf.BookShelfId, 1, 0 ) )
        {
            var shelf = new OneShelfInfo(oneShelf);
            shelves.Add(shelf);
            var section = new ShelfWithBooks( oneShelf );
            section.SetBooks( new BookList() );

            foreach ( var book in this.m_objLibraryDB.getBookArrayEx( oneShelf.shelfId, 1, 0 ) )
            {
                OneBookInfo oneoook = new OneBookInfo(book);
                oneoook.BelongShelfName = oneShelf.name;
                oneoook.TableViewIndex = preBookProgress;
                preBookProgress++;
                flattenBooks.Add(oneoook);
                shelves.Add(oneoook);
                // The same OneBookInfo instance is shared by the flat list, the mixed list and the
                // section, so a change made through one is seen through all three.
                section.GetBooks().Add(oneoook);
            }
            ret.GetShelves().Add(section);
        }

        // Created with false and filled through the setters, whereas the incremental overloads
        // create it with true and use Assign.
        var returnShelves = new ShelveBooks( false );
        returnShelves.SetBooks( flattenBooks );
        returnShelves.SetItems( shelves );
        returnShelves.SetShelves( ret );
        EndBusy();
        return returnShelves;
    }

    /// <summary>
    /// スマート書棚と本の情報を取得します
    /// </summary>
    /// <param name="bookShelf"></param>
    /// <param name="section"></param>
    /// <returns></returns>
    public ShelveBooks GetShelveAndBookInfo(BookShelfInfo bookShelf, CLI_SMART_SECTION section)
    {
        // The reverse of the guard in the other overloads: only smart bookshelves are handled, and
        // any other bookshelf returns null.
        if ( !bookShelf.IsSmartBookshelf )
        {
            return null;
        }

        BeginBusy();

        var flattenBooks = new BookList();
        var shelves = new MixedItemList();

        var ret = new BookShelfGroup(bookShelf);
        ret.SetShelves(new ObservableCollection<ShelfWithBooks>());
        // Sections come from getSectionArray for the given smart section type. Each section's
        // books are fetched by bookshelf id, type and the section's index, with the -1 arguments
        // passed unchanged.
        foreach (var oneShelf in this.m_objLibraryDB.getSectionArray(bookShelf.BookShelfId, section, -1, -1))
        {
            var shelf = new OneShelfInfo(oneShelf);
            shelves.Add(shelf);
            var newSection = new ShelfWithBooks(oneShelf);
            newSection.SetBooks(new BookList());

            foreach (var book in this.m_objLibraryDB.getSmartBookArrayEx(bookShelf.BookShelfId, section, oneShelf.index, -1, -1))
            {
                // Unlike the ordinary overloads, books on smart shelves get no TableViewIndex.
                var b = new OneBookInfo(book);
                b.BelongShelfName = oneShelf.name;
                flattenBooks.Add(b);
                shelves.Add(b);
                newSection.GetBooks().Add(b);
            }
            ret.GetShelves().Add(newSection);
        }

        var returnShelves = new ShelveBooks( false );
        returnShelves.SetBooks( flattenBooks );
        returnShelves.SetItems( shelves );
        returnShelves.SetShelves( ret );
        EndBusy();
        return returnShelves;
    }

    /// <summary>
    /// 書棚に所属する書籍情報の一覧を取得する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="includeIndexDeleted">書籍IDが削除されている書籍を返却の対象に含む場合はtrue/含まない場合はfalse</param>
    /// <param name="includeShelvesNotDeleted">書棚に削除されていない書棚が含まれている場合はtrue/含まれていない場合はfalse</param>
    public List<OneBookInfo> GetBooksInShelf( int shelfId, int includeIndexDeleted, int includeShelvesNotDeleted )
    {
        BeginBusy();

        var ret = new List<OneBookInfo>();

        // Both flags go straight to getBookArrayEx as ints; the GetShelveAndBookInfo overloads
        // call it with 1 and 0.
        foreach ( var book in m_objLibraryDB.getBookArrayEx( shelfId, includeIndexDeleted, includeShelvesNotDeleted ) )
        {
            var oneBook = new OneBookInfo( book );
            ret.Add( oneBook );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// ジャンル一覧を取得する
    /// </summary>
    public List<GenreWrapper> GetGenreList()
    {
        BeginBusy();

        var ret = new List<GenreWrapper>();
        // Genre wrappers are copied into the list as they come, without conversion.
        foreach ( var oneGenre in m_objLibraryDB.getGenreArray() )
        {
            ret.Add( oneGenre );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// プログラムの詳細を取得する
    /// </summary>
    /// <param name="indexID">プログラムのインデックスID</param>
    /// <returns>プログラムの詳細</returns>
    public LibraryProgramDetailWrapper GetLibraryProgramDetails( int indexID )
    {
        BeginBusy();
        var ret = this.m_objLibraryDB.getLibraryProgramDetail( indexID );
        EndBusy();

        return ret;
    }

    /// <summary>
    /// 本を検索する
    /// </summary>
    /// <param name="search_str">検索文字列</param>
    /// <returns></returns>
    public List<OneBookInfo> SearchBook( string search_str )
    {
        BeginBusy();
        // The search string is passed as given; each hit becomes a OneBookInfo in the array's
        // order.
        var searchResult = m_objLibraryDB.getSearchResultBookArray( search_str );

        var ret = new List<OneBookInfo>();
        foreach ( var oneBook in searchResult )
        {
            ret.Add( new OneBookInfo( oneBook ) );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// デフォルト本棚IDを求める
    /// </summary>
    /// <returns></returns>
    public int GetDefaultBookShelfId()
    {
        BeginBusy();
        var id = m_objLibraryDB.getDefaultBookShelfID();
        EndBusy();

        return id;
    }

    /// <summary>
    /// 作っていない書棚・本棚を削除する
    /// </summary>
    /// <returns></returns>
    public bool DeleteUnmakeAlfAndBookshelf( bool onlyShelf )
    {
        // Goes through the common repository's dispatcher rather than this instance's own
        // InvokeOnUiThread, and returns the delegate's bool.
        return ((IUiDispatcher)ViewModelLocator.GetCommonRepository()).InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return DeleteUnmakeAlfAndBookshelfTimeoutSafe(onlyShelf);
        }) );
    }

    /// <summary>
    /// 書棚の名前を設定する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="name">名前</param>
    /// <returns></returns>
    public int SetShelfName( int shelfId, string name )
    {
        // Like DeleteUnmakeAlfAndBookshelf, this is dispatched through the common repository; the
        // other writes below use this instance's InvokeOnUiThread.
        return ((IUiDispatcher)ViewModelLocator.GetCommonRepository()).InvokeOnUiThread( (System.Func<int>)(() =>
        {
            return SetShelfNameTimeoutSafe(shelfId, name);
        }) );
    }

    /// <summary>
    /// 書棚の名前を確認する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="name">名前</param>
    /// <returns></returns>
    public bool CheckShelfName( int shelfId, string name )
    {
        // Dispatched through this instance, unlike SetShelfName, even though it takes the same
        // arguments.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return CheckShelfNameTimeoutSafe(shelfId, name);
        }) );
    }

    /// <summary>
    /// 本棚の背景を更新する
    /// </summary>
    public bool UpdateBookShelfBackground( int shelfId, BookShelfBackgroundDataWrapper backgroundData, bool flagOne, bool flagTwo )
    {
        // The two flags are passed unchanged to the update helper.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return UpdateBookShelfBackgroundTimeoutSafe(shelfId, backgroundData, flagOne, flagTwo);
        }) );
    }

    /// <summary>
    /// スマート本棚の背景を更新する
    /// </summary>
    public bool ShelfSetting( int shelfId, BookShelfBackgroundDataWrapper backgroundData, bool flagOne, bool flagTwo )
    {
        // ShelfSetting has many overloads that do different things, and only the parameter types
        // decide which one runs; this (int, background, bool, bool) one updates a smart
        // bookshelf's background.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return UpdateSmartBookShelfBackgroundTimeoutSafe(shelfId, backgroundData, flagOne, flagTwo);
        }) );
    }

    /// <summary>
    /// 本棚の表示種別を更新する
    /// </summary>
    public bool UpdateBookShelfDisplayType( int shelfId, CLI_BOOKSHELF_DISPLAY_TYPE displayType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return UpdateBookShelfDisplayTypeTimeoutSafe(shelfId, displayType);
        }) );
    }

    /// <summary>
    /// スマート本棚の表示種別を更新する
    /// </summary>
    public bool ShelfSetting( int shelfId, CLI_BOOKSHELF_DISPLAY_TYPE displayType )
    {
        // Chosen over the other ShelfSetting overloads by its CLI_BOOKSHELF_DISPLAY_TYPE argument;
        // it updates a smart bookshelf's display type.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            return UpdateSmartBookShelfDisplayTypeTimeoutSafe(shelfId, displayType);
        }) );
    }

    /// <summary>
    /// 本棚を削除する
    /// </summary>
    /// <param name="shelfId">本棚ID</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool DeleteBookShelf( int shelfId )
    {
        // The pattern most writes here follow: the database call and its busy bracket run inside
        // the dispatched delegate, and the delegate's result is returned to the caller.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.deleteBookShelf(shelfId);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚を登録する
    /// </summary>
    /// <param name="nType"></param>
    /// <param name="nPosition"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public int RegistBookShelf (int nType, int nPosition, string name)
    {
        return this.InvokeOnUiThread( (System.Func<int>)(() =>
        {
            BeginBusy();
            // Returns the int that registShelfBase gives, rather than the bool most writes return.
            var result = m_objLibraryDB.registShelfBase(nType, nPosition, name);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚の名前を変更する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="name">名前</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool ShelfFlag( int shelfId, string name )
    {
        // ShelfFlag is overloaded as well: (int, string) renames a shelf, (int, int) sorts the
        // shelves under a bookshelf, and (int, bool) calls deleteBookNotEncript.
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateShelfName(shelfId, name);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 本棚の表示位置を変更する
    /// </summary>
    /// <param name="destBookShelfIdArray">本棚ID</param>
    /// <param name="destPosition">移動先</param>
    /// <param name="shelfType">書棚種別</param>
    /// <param name="reverse">逆順で反映するかどうか</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool UpdateShelfPosition( int[] destBookShelfIdArray, int destPosition, int shelfType, bool reverse )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The id array, target position, shelf type and reverse flag go to the database in a
            // single call.
            var result = m_objLibraryDB.updateShelfPosition(destBookShelfIdArray, destPosition, shelfType, reverse);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚を削除する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool DeleteShelf( int shelfId )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.deleteShelf(shelfId);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 指定の本棚の下にある書棚の整列
    /// </summary>
    public bool ShelfFlag( int bookShelfId, int sortType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // sortType is passed as a raw int with no check.
            var result = m_objLibraryDB.sortShelf( bookShelfId, sortType );
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 本棚の情報を取得します
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <returns></returns>
    public BookShelfInfo GetBookShelf( int bookShelfId )
    {
        BeginBusy();
        // No null check: BookShelfInfo is built from whatever getBookShelf returns, after the busy
        // scope ends.
        var bookShelf = this.m_objLibraryDB.getBookShelf( bookShelfId );
        EndBusy();

        return new BookShelfInfo( bookShelf );
    }

    /// <summary>
    /// 本棚の名前を取得します
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <returns></returns>
    public string GetBookShelfName( int bookShelfId )
    {
        BeginBusy();
        // Fetches the whole bookshelf record just to read its name.
        var name = this.m_objLibraryDB.getBookShelf( bookShelfId ).name;
        EndBusy();

        return name;
    }

    /// <summary>
    /// 書棚の表示名を取得する
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="shelfId">書棚ID</param>
    /// <returns>書棚名</returns>
    public string GetShelfName( int bookShelfId, int shelfId )
    {
        string name = null;
        BeginBusy();

        // Linear search through the bookshelf's shelves with books included; returns null when no
        // shelf has that id.
        foreach ( var one in this.m_objLibraryDB.getShelfArray( bookShelfId, 1, 0 ) )
        {
            if ( one.shelfId == shelfId )
            {
                name = one.name;
                break;
            }
        }
        EndBusy();

        return name;
    }

    /// <summary>
    /// 本棚または書棚の表示位置を更新する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="displayType">ジャンル情報</param>
    public bool UpdateBookshelfPosition( int shelfId, int displayType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateBookshelfPosition(shelfId, displayType);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 有料書補強版表示更新
    /// </summary>
    /// <param name="shelfId"></param>
    /// <param name="enabled"></param>
    /// <returns></returns>
    public bool UpdateSecretStatus(int shelfId, bool enabled)
    {
        // Calls the inherited InvokeOnUiThread without the this qualifier; the dispatch is the
        // same as the other writes.
        return InvokeOnUiThread((System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateSecretStatus(shelfId, enabled);
            EndBusy();
            return result;
        }));
    }

    /// <summary>
    /// 座標情報を更新する
    /// </summary>
    /// <param name="displayModeArray">IDアレイ</param>
    /// <param name="displayModeCount">IDアレイのサイズ</param>
    /// <param name="sx">座標X</param>
    /// <param name="sy">座標Y</param>
    /// <returns></returns>
    public bool UpdateBookPosition( int[] displayModeArray, int displayModeCount, int sx, int sy )
    {
        BeginBusy();
        // Runs on the caller's thread rather than through the dispatcher, unlike the writes around
        // it; displayModeCount is passed beside the array and is not checked against its length
        // here.
        var result = m_objLibraryDB.updateBookPosition(displayModeArray, displayModeCount, sx, sy);
        EndBusy();
        return result;
    }

    /// <summary>
    /// 書庫図書館表示方法を変える
    /// </summary>
    public bool UpdateDisplayMode( int displayType, CLI_THUMBNAIL_DISPLAY_MODE displayMode )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateDisplayMode(displayType, displayMode);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 図書を削除する
    /// </summary>
    /// <param name="fileId"></param>
    /// <param name="isDeleteFile"></param>
    /// <param name="canRedownload"></param>
    /// <param name="isSave"></param>
    /// <returns></returns>
    public bool DeleteBookBase( int fileId, bool isDeleteFile, bool canRedownload, bool isSave = true )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // isSave defaults to true and is passed through with the other flags.
            var result = m_objLibraryDB.deleteBookBase(fileId, isDeleteFile, canRedownload, isSave);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 再ダウンロード回数を問わず削除する
    /// </summary>
    /// <param name="fileId"></param>
    /// <param name="isDeleteFile"></param>
    /// <returns></returns>
    public bool ShelfSetting( int fileId, bool isDeleteFile )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // This (int, bool) ShelfSetting overload calls deleteBook, which takes no redownload
            // flag, unlike the deleteBookBase call in DeleteBookBase.
            var result = m_objLibraryDB.deleteBook(fileId, isDeleteFile);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 暗号化されていないデータを削除する
    /// </summary>
    /// <param name="fileId"></param>
    /// <param name="isDeleteFile"></param>
    /// <returns></returns>
    public bool ShelfFlag( int fileId, bool isDeleteFile )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The (int, bool) ShelfFlag overload has the same shape as the ShelfSetting overload
            // above, but calls deleteBookNotEncript.
            var result = m_objLibraryDB.deleteBookNotEncript(fileId, isDeleteFile);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 予約図書の一覧を取得する
    /// </summary>
    /// <returns></returns>
    public List<OneBookInfo> GetReservationBooks()
    {
        BeginBusy();

        var ret = new List<OneBookInfo>();
        // Covers the whole library; the two methods below narrow it by shelf and by bookshelf
        // using the same conversion loop.
        foreach ( var book in this.m_objLibraryDB.getReservationBookArray() )
        {
            var bookInfo = new OneBookInfo( book );
            ret.Add( bookInfo );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// 書棚の予約図書の一覧を取得する
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <returns></returns>
    public List<OneBookInfo> GetReservationBooksForShelf( int shelfId )
    {
        BeginBusy();

        var ret = new List<OneBookInfo>();
        foreach ( var book in this.m_objLibraryDB.getReservationBookArrayForShelf( shelfId ) )
        {
            var bookInfo = new OneBookInfo( book );
            ret.Add( bookInfo );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// 本棚の予約図書の一覧を取得する
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <returns></returns>
    public List<OneBookInfo> GetReservationBooksForBookshelf( int bookShelfId )
    {
        BeginBusy();

        var ret = new List<OneBookInfo>();
        foreach ( var book in this.m_objLibraryDB.getReservationBookArrayForBookshelf( bookShelfId ) )
        {
            var bookInfo = new OneBookInfo( book );
            ret.Add( bookInfo );
        }

        EndBusy();
        return ret;
    }

    /// <summary>
    /// 指定したシリーズの図書リストを取得します。
    /// </summary>
    /// <param name="serieasID">対象シリーズのID</param>
    /// <returns></returns>
    public List<OneBookInfo> GetSeriesBooks( int serieasID )
    {
        BeginBusy();

        // The series' books, in the order the database returns them.
        var ary = this.m_objLibraryDB.getBookArrayOfSeries( serieasID );

        List<OneBookInfo> ret = new List<OneBookInfo>();
        foreach ( var book in ary )
        {
            OneBookInfo bookInfo = new OneBookInfo(book);
            ret.Add(bookInfo);
        }

        EndBusy();

        return ret;
    }

    /// <summary>
    /// シリーズ書棚名のデフォルト名を作ります
    /// </summary>
    /// <param name="seriesId"></param>
    /// <returns></returns>
    public string CreateSeriesShelfName( int seriesId )
    {
        BeginBusy();

        // The default name is produced by the database from the series id.
        var shelfName =  m_objLibraryDB.createSeriesShelfName( seriesId );

        EndBusy();

        return shelfName;
    }

    /// <summary>
    /// シリーズ書棚情報を書庫にセットします
    /// </summary>
    /// <returns></returns>
    public bool SetSeriesLibraryInformation(int bookshelfId, int unnecessaryFlag,int shelfPosition,string shelfName )
    {
        BeginBusy();

        // Not dispatched; the name and position go straight to createSeriesShelf, and
        // CreateSeriesShelfName can supply the default name.
        var res =  m_objLibraryDB.createSeriesShelf( bookshelfId, unnecessaryFlag, shelfPosition, shelfName);

        EndBusy();

        return res;
    }

    /// <summary>
    /// 指定した本棚に属する図書の一覧を取得します。
    /// </summary>
    /// <param name="nShelfId">本棚ID</param>
    /// <returns></returns>
    public List<OneBookInfo> GetBookListByBookshelf(int nShelfId)
    {
        BeginBusy();

        // Fetches the books for the whole bookshelf directly, not shelf by shelf.
        var ary = this.m_objLibraryDB.getBookArrayByBookshelf( nShelfId );

        List<OneBookInfo> ret = new List<OneBookInfo>();
        foreach ( var book in ary )
        {
            OneBookInfo bookInfo = new OneBookInfo( book );
            ret.Add( bookInfo );
        }

        EndBusy();

        return ret;
    }

    /// <summary>
    /// 図書を取得します
    /// </summary>
    /// <param name="fileId"></param>
    /// <returns></returns>
    public OneBookInfo GetBookInformation( int fileId )
    {
        // Called without BeginBusy/EndBusy, as are GetProgramId, GetSyncId and
        // GetPurchaseDeviceType below.
        return new OneBookInfo( this.m_objLibraryDB.getBookInformation( fileId ) );
    }

    /// <summary>
    /// ProductIDを取得します
    /// </summary>
    /// <param name="bookId"></param>
    /// <returns></returns>
    public string GetProgramId( int bookId )
    {
        return this.m_objLibraryDB.getProgramId( bookId );
    }

    /// <summary>
    /// 同期IDを取得します
    /// </summary>
    /// <param name="bookId"></param>
    /// <returns></returns>
    public string GetSyncId(int bookId)
    {
        return this.m_objLibraryDB.getSyncId( bookId );
    }

    /// <summary>
    /// 本人認証が必要な書籍一覧を取得します。
    /// （書庫にセットされている書籍の情報）
    /// </summary>
    /// <param name="includeNotUseShelf"></param>
    /// <returns></returns>
    public List<OneBookInfo> GetAuthOnceBookInfo( bool includeNotUseShelf )
    {
        BeginBusy();

        var ret = new List<OneBookInfo>();

        // The bool is passed straight through, and every book that getNotBuyingBooks returns is
        // converted.
        foreach ( var book in this.m_objLibraryDB.getNotBuyingBooks(includeNotUseShelf) )
        {
            var oneBook = new OneBookInfo( book );
            ret.Add( oneBook );
        }
        EndBusy();

        return ret;
    }

    /// <summary>
    /// 購入時の端末を取得
    /// </summary>
    /// <returns></returns>
    public int GetPurchaseDeviceType(int bookid)
    {
        // Returns the raw int; GetDownloadUrl casts the same value to CLI_LOCAL_PURCHASE_TYPE.
        return this.m_objLibraryDB.getPurchaseDeviceType( bookid );
    }

    /// <summary>
    /// ダウンロードのURLを取得する
    /// </summary>
    /// <param name="bookId">図書ID</param>
    /// <param name="useSample"></param>
    /// <param name="preprocess"></param>
    public string GetDownloadUrl( int bookId, bool useSample, string preprocess )
    {
        // The purchase type decides where the source URL comes from; this lookup and the id
        // lookups below run without a busy scope.
        CLI_LOCAL_PURCHASE_TYPE purchaseType = (CLI_LOCAL_PURCHASE_TYPE)this.m_objLibraryDB.getPurchaseDeviceType(bookId);

        string url = string.Empty;
        string syncId = string.Empty;
        string productId = string.Empty;
        string downloadPath = string.Empty;

        bool isWrited = false;
        // For the two current-device purchase types, or whenever
        // AppSettings.IsContainedSecretBook() returns true, the URL is looked up by sync id and
        // product id.
        if ( purchaseType == CLI_LOCAL_PURCHASE_TYPE.ECI_XD_LIB_CURRENT_DEVICE
            || purchaseType == CLI_LOCAL_PURCHASE_TYPE.ECI_XD_LIB_SYNONIM_CURRENT_DEVICE
            || AppSettings.IsContainedSecretBook() )
        {
            syncId = this.m_objLibraryDB.getSyncId(bookId);
            productId = this.m_objLibraryDB.getProgramId(bookId);
            // At least one id must be non-blank. If the lookup with both ids returns empty and a
            // product id exists, it tries again with the sync id alone.
            if ( !string.IsNullOrWhiteSpace(syncId) || !string.IsNullOrWhiteSpace(productId) )
            {
                url = ViewModelLocator.GetThumbnailRepository().GetSyncThumbnailUrl( productId, syncId );
                if ( string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(productId) )
                {
                    url = ViewModelLocator.GetThumbnailRepository().GetSyncThumbnailUrl( null, syncId );
                }
            }
        }
        else if ( string.IsNullOrWhiteSpace(preprocess) == false )
        {
            // Otherwise a non-blank preprocess string is used as the URL, as given.
            url = preprocess;
        }
        else
        {
            // Last choice: the store thumbnail URL for the product id, with 0 as the second
            // argument.
            productId = this.m_objLibraryDB.getProgramId(bookId);
            if ( !string.IsNullOrWhiteSpace(productId) )
            {
                url = ViewModelLocator.GetThumbnailRepository().GetStoreThumbnailUrl( productId, 0 );
            }
        }

        // When every branch leaves the URL blank the method returns null, which callers can tell
        // apart from the empty string returned by the failed fallback further down.
        if ( string.IsNullOrWhiteSpace(url) )
        {
            return null;
        }

        Task<string> downloadUrlTask = null;

        if ( !string.IsNullOrEmpty(url) ) 
        {
            // The book id and the URL become a request path; new Uri(url) throws
            // UriFormatException for text that is not an absolute URI.
            downloadPath = ServiceHost.RequestUrlForPath(bookId.ToString(), new Uri(url));
            // Starts the asynchronous resolve; isWrited records that a task now exists.
            downloadUrlTask = new DownloadHelper().ResolveDownloadAsync(downloadPath, url, bookId, productId, useSample);
            isWrited = true;
        }
        else if (purchaseType == CLI_LOCAL_PURCHASE_TYPE.ECI_XD_LIB_EXTERNAL)
        {
            downloadPath = string.Empty;
            downloadUrlTask = new DownloadHelper().ResolveDownloadAsync(downloadPath, url, bookId, productId, useSample);
            isWrited = true;
        }

        if (isWrited) 
        {
            // When the resolve finishes, its result replaces downloadPath and goes to the download
            // service: a handler is requested for the book, given the path, and passed back to
            // DownloadBook. Nothing happens if the service or the handler is null. The
            // continuation runs apart from the value returned below.
            downloadUrlTask.ContinueWith((t)=> {
                downloadPath = t.Result;
                var service = ViewModelLocator.GetDownloadService();
                IDownloadHandler handler = null;
                if (service != null)
                {
                    handler = service.DownloadBook(bookId, null);

                    if (handler != null)
                    {
                        handler.HandleDownload(downloadPath);
                        service.DownloadBook(handler);
                    }
                }
            });
        }

        // Checked straight after the task starts. A running or finished task is left alone; any
        // other status, such as not yet started or faulted, goes to DownloadSmartInformation, and
        // if that returns false the method returns an empty string.
        switch ( downloadUrlTask.Status )
        {
        case TaskStatus.Running :
        case TaskStatus.RanToCompletion :
            break;

        default :
            if ( !new DownloadHelper().DownloadSmartInformation( bookId, downloadUrlTask ) )
            {
                return string.Empty;
            }
            break;
        }

        // Task.Result blocks until the resolve completes and rethrows a failure wrapped in an
        // AggregateException.
        return downloadUrlTask.Result;
    }

    /// <summary>
    /// ダウンロードのキャンセルを行う
    /// </summary>
    /// <param name="bookId"></param>
    public void CancelDownloadUrl( int bookId )
    {
        DownloadHelper.OpenOrDownloadBook( bookId );
    }

    /// <summary>
    /// ダウンロードのURL取得結果
    /// </summary>
    /// <param name="bookId"></param>
    public IDownloadTaskInfo GetDownloadUrlResult( int bookId )
    {
        return DownloadHelper.GetDownloadInfo( bookId );
    }

    /// <summary>
    /// サムネイルのサイズを求める
    /// </summary>
    public void UpdateThumbnailInfo( int fileId, string msg )
    {
        // msg is used as an image file path; a blank or missing path returns without any update.
        if ( string.IsNullOrWhiteSpace(msg) )
        {
            return;
        }

        // Only FileNotFoundException and ArgumentNullException are caught, which covers a file
        // removed between the Exists check and the read; other errors reach the caller.
        try
        {
            if ( System.IO.File.Exists(msg) )
            {
                int width = 0;
                int height = 0;
                // Reads the image's width and height so the thumbnail record is stored with them.
                ImageFactory.GetImageSize( msg, out width, out height );

                ViewModelLocator.GetCommonRepository().UpdateThumbnail( fileId, msg, width, height );
            }
        }
        catch ( FileNotFoundException ) {}
        catch ( System.ArgumentNullException ) {}
    }

    /// <summary>
    /// ファイルパスから図書IDを取得する
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public int GetBookIdByFilePath( string filePath )
    {
        BeginBusy();
        var id = this.m_objLibraryDB.getBookIdByFilePath(filePath);
        EndBusy();

        return id;
    }

    /// <summary>
    /// 書棚用のライブラリデータをセットする
    /// </summary>
    /// <param name="shelfId"></param>
    /// <param name="condition"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public bool UpdateSmartBookShelf(int shelfId, SmartSearchConditionWrapper condition, string filePath)
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The search condition and file path go to the database in one update.
            var result = m_objLibraryDB.updateSmartBookShelf(shelfId, condition, filePath);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚用のライブラリデータを取得する
    /// </summary>
    /// <param name="shelfId"></param>
    /// <returns></returns>
    public SmartSearchConditionWrapper GetSmartBookShelf(int shelfId)
    {
        BeginBusy();

        SmartSearchConditionWrapper condition = null;

        // The condition is stored as JSON text. Null text returns a null condition, while any
        // other text, even an empty string, is passed to the parser.
        string text = this.m_objLibraryDB.getSearchConditionJson(shelfId);
        if (text != null)
        {
            condition = this.m_objLibraryDB.getSearchConditionClass(text);
        }

        EndBusy();

        return condition;
    }

    /// <summary>
    /// スマート書棚に入っている書棚、本の数を取得する
    /// </summary>
    /// <param name="condition"></param>
    /// <returns></returns>
    public int GetSmartBookShelfPreviewCount( SmartSearchConditionWrapper condition )
    {
        return this.InvokeOnUiThread( (System.Func<int>)(() =>
        {
            BeginBusy();
            // Dispatched like the writes, although it only returns a count for the condition.
            var result = m_objLibraryDB.getSmartBookShelfPreviewCount(condition);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// スマート書棚用の本棚を登録する
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="name"></param>
    /// <param name="backgroundData"></param>
    /// <param name="isDefault"></param>
    /// <returns></returns>
    public int RegistSmartBookShelf (SmartSearchConditionWrapper condition, string name, BookShelfBackgroundDataWrapper backgroundData, bool isDefault)
    {
        return this.InvokeOnUiThread( (System.Func<int>)(() =>
        {
            BeginBusy();
            // Returns the int from registSmartBookShelfBase; isDefault is passed through.
            var result = m_objLibraryDB.registSmartBookShelfBase(condition, name, backgroundData, isDefault);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// スマート本棚を削除する
    /// </summary>
    /// <param name="shelfId"></param>
    /// <returns></returns>
    public bool DeleteSmartBookShelf( int shelfId )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.deleteSmartBookShelf(shelfId);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// スマート本棚の表示位置を変更する
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="destPosition">移動先</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool ShelfSetting( int bookShelfId, int destPosition )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The (int, int) ShelfSetting overload moves a smart bookshelf to destPosition.
            var result = m_objLibraryDB.updateSmartBookShelfPosition(bookShelfId, destPosition);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// スマート本棚の名前を設定する
    /// </summary>
    /// <param name="shelfId"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool ShelfSetting( int shelfId, string name )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The (int, string) ShelfSetting overload renames a smart bookshelf, while
            // ShelfFlag(int, string) renames an ordinary shelf.
            var result = m_objLibraryDB.updateSmartBookShelfName(shelfId, name);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// スマート本棚の情報
    /// </summary>
    public PreferenceLibraryInformationWrapper GetPreferenceLibraryInformation()
    {
        BeginBusy();

        var libraryInfo = m_objLibraryDB.getPreferenceLibraryInformation();

        // The file size that comes with the preferences is replaced by a separate total over all
        // books, so the value returned is the one from getBooksFileSizeAll.
        libraryInfo.totalFileSize = m_objLibraryDB.getBooksFileSizeAll();
        EndBusy();

        return libraryInfo;
    }

    /// <summary>
    /// 最後の読んだ状態
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="lastReadType">最後に読んだ場所の種類</param>
    /// <param name="pageType">最後に読んだページの種類</param>
    /// <param name="displayType">最後に読んだ場所の種類(子供用書棚表示用)</param>
    /// <returns>結果: true 成功 false 失敗</returns>
    public bool UpdateBookShelfLastReadingData( int bookShelfId, int lastReadType, int pageType, int displayType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // All three reading-state values are stored in one call; the smart variant below also
            // takes the section type.
            var result = m_objLibraryDB.updateBookShelfLastReadingData(bookShelfId, lastReadType, pageType, displayType);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚の最後の読んだ状態
    /// </summary>
    /// <param name="shelfId">書棚ID</param>
    /// <param name="lastReadType">最後に読んだ場所の種類</param>
    /// <param name="pageType">最後に読んだページの種類</param>
    /// <returns>結果: true 成功 false 失敗</returns>
    public bool UpdateShelfLastReadingData( int shelfId, int lastReadType, int pageType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateShelfLastReadingData(shelfId, lastReadType, pageType);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 最後の読んだ状態
    /// </summary>
    /// <param name="bookShelfId">本棚ID</param>
    /// <param name="type">スマート書棚の区分</param>
    /// <param name="lastReadType">最後に読んだ場所の種類</param>
    /// <param name="pageType">最後に読んだページの種類</param>
    /// <param name="displayType">最後に読んだ場所の種類(子供用書棚表示用)</param>
    /// <returns>結果: true 成功 false 失敗</returns>
    public bool UpdateSmartBookShelfLastReadingData( int bookShelfId, CLI_SMART_SECTION type, int lastReadType, int pageType, int displayType )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            var result = m_objLibraryDB.updateSmartBookShelfLastReadingData(bookShelfId, type, lastReadType, pageType, displayType);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書庫にスマート書棚の関連図書をセットする
    /// </summary>
    /// <returns></returns>
    public bool UpdateSmartLibraryInformation()
    {
        // Dispatches the private UpdateSmartLibraryInformationTimeoutSafe, which updates all smart
        // bookshelves with one database call.
        return InvokeOnUiThread(new Func<bool>(UpdateSmartLibraryInformationTimeoutSafe));
    }

    /// <summary>
    /// 指定のスマート本棚を読書済にする
    /// </summary>
    public bool UpdateSmartBookShelfSpecify( int shelfId )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // Applies updateSmartBookShelfSpecify to a single smart bookshelf, while
            // UpdateSmartLibraryInformation updates all of them.
            var result = m_objLibraryDB.updateSmartBookShelfSpecify(shelfId);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 指定した図書ファイルIDのコンテンツが読了制限を満たしているかを確認します。
    /// </summary>
    /// <param name="nFileId"></param>
    /// <returns></returns>
    public bool IsReadingLimitOver(int nFileId)
    {
        BeginBusy();
        // Read-only check that runs on the caller's thread.
        var result = m_objLibraryDB.isReadingLimitOver(nFileId);
        EndBusy();
        return result;
    }

    /// <summary>
    /// 指定した図書ファイルIDのコンテンツが再ダウンロード制限を満たしているかを確認します。
    /// </summary>
    /// <param name="nFileId"></param>
    /// <returns></returns>
    public bool ShelfRefresh(int nFileId)
    {
        BeginBusy();
        // Returns the isRedownloadLimitOver result for the file id, the counterpart of
        // IsReadingLimitOver.
        var result = m_objLibraryDB.isRedownloadLimitOver(nFileId);
        EndBusy();
        return result;
    }

    /// <summary>
    /// 制限付きコンテンツの数を取得する。
    /// </summary>
    /// <returns></returns>
    public int CountLimitedContent()
    {
        BeginBusy();
        // Returns the int from existLimitedContent unchanged, as the count.
        var result = m_objLibraryDB.existLimitedContent();
        EndBusy();
        return result;
    }

    /// <summary>
    /// 再ダウンロード回数、時間を更新
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="count"></param>
    /// <param name="nextDay"></param>
    /// <returns></returns>
    public bool UpdateRedownloadLimit( int bookId, long count, long nextDay )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // count and nextDay are passed as longs with no range check here; ShelfSetting(int,
            // long, long) updates the reading limit in the same way.
            var result = m_objLibraryDB.updateRedownloadLimit(bookId, count, nextDay);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 読んだ回数、時間を更新
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="count"></param>
    /// <param name="nextDay"></param>
    /// <returns></returns>
    public bool ShelfSetting( int bookId, long count, long nextDay )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // The (int, long, long) ShelfSetting overload is the reading-limit counterpart of
            // UpdateRedownloadLimit.
            var result = m_objLibraryDB.updateReadingLimit(bookId, count, nextDay);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 指定したファイルパスの図書が、すでに書庫に把握された図書かを判定する。
    /// </summary>
    /// <param name="filepath">対象ファイルパス</param>
    /// <returns> 0～：図書ID -1：失敗 -2：指定したパスの図書が存在しない  -3：同一内容ハッシュ値で複数ヒット</returns>
    public int ShelfSetting(string filepath)
    {
        BeginBusy();
        // The (string) ShelfSetting overload returns the negative codes listed above unchanged, so
        // callers must check for them before treating the value as a book id.
        var code = m_objLibraryDB.hasBookWithUrl(filepath);
        EndBusy();
        return code;
    }

    /// <summary>
    /// 指定した図書中のダウンロード元ファイルパスを書き換える。
    /// </summary>
    /// <param name="nFileId"></param>
    /// <param name="path"></param>
    /// <param name="sample"></param>
    /// <returns></returns>
    public bool UpdateDownloadUrl(int nFileId, string path, bool sample)
    {
        BeginBusy();
        // sample is passed through, and the call runs on the caller's thread.
        var result = m_objLibraryDB.updateDownloadUrl(nFileId, path, sample);
        EndBusy();
        return result;
    }

    /// <summary>
    /// Checks whether a secret password is stored; this method and the two after it call the
    /// database without going through the dispatcher.
    /// </summary>
    public bool IsExistsSecretPassword() 
    {           
        BeginBusy();
        var result = this.m_objLibraryDB.isExistsSecretPassword();
        EndBusy();
        return result;
    }

    public bool RegistSecretPassword(string password)
    {
        BeginBusy();
        // The password string goes to registSecretPassword as given, whereas CheckSecretPassword
        // first passes its SecureString through LibraryRepositoryHelper.Encrypt.
        var result = this.m_objLibraryDB.registSecretPassword(password);
        EndBusy();
        return result;
    }

    public bool CheckSecretPassword(System.Security.SecureString password)
    {
        BeginBusy();
        // The SecureString is converted by LibraryRepositoryHelper.Encrypt before the check, so
        // the database call receives the converted value, not the SecureString.
        var result = this.m_objLibraryDB.checkSecretPassword(LibraryRepositoryHelper.Encrypt(password));
        EndBusy();
        return result;
    }

    /// <summary>
    /// 有料書閲覧パスワード情報と有料書を表示する／表示しないを削除する
    /// </summary>
    public bool ResetSecretPasswordAndFlags( )
    {
        BeginBusy();
        // A single database call removes both the password information and the show/hide flags.
        var result = this.m_objLibraryDB.resetSecretPasswordAndFlags();
        EndBusy();
        return result;
    }

    /// <summary>
    /// 評価を更新する
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="bookPoint"></param>
    /// <param name="reviewComment"></param>
    /// <param name="forceResend"></param>
    /// <returns></returns>
    public bool UpdateEvaluation( int bookId, int bookPoint, string reviewComment, int forceResend )
    {
        return this.InvokeOnUiThread( (System.Func<bool>)(() =>
        {
            BeginBusy();
            // forceResend is an int flag, passed through unchanged.
            var result = m_objLibraryDB.updateEvaluation(bookId, bookPoint, reviewComment, forceResend);
            EndBusy();
            return result;
        }) );
    }

    /// <summary>
    /// 書棚ごとの本棚の情報を取得する
    /// </summary>
    /// <returns></returns>
    public List<ProgramWrapper> SearchBmsBookshelf( int shelfId )
    {
        // The common repository is fetched from ViewModelLocator on first use and cached in this
        // instance; this is the only place that field is set.
        if ( null == m_objCommonRepository )
        {
            m_objCommonRepository = ViewModelLocator.GetCommonRepository();
        }
        var fieldValue = m_objCommonRepository.GetBookFieldValue(shelfId);
        // The book service is created on first use and kept in the static field, so all instances
        // share one.
        if (null == m_objBookService)
        {
            m_objBookService = new BookServiceWrapper();
        }
        // Searches using the field value for the given shelf id; the other arguments are fixed.
        var pageOption = m_objBookService.searchBooks(string.Empty, true, fieldValue, StringDecoder.GetString(-905212516), 0, string.Empty);
        // A null page or program array counts as failure: the service's last error code and
        // message go to ThrowForErrorCode, and null is returned if that call does not throw.
        if (null == pageOption || null == pageOption.programArray)
        {
            var lastError = string.Empty;
            StubBookService.ThrowForErrorCode(m_objBookService.getLastError(ref lastError), lastError, null);
            return null;
        }
        var result = new List<ProgramWrapper>();
        // The programs are copied into a new list in page order.
        result.AddRange(pageOption.programArray);

        return result;
    }

    /// <summary>
    /// 図書情報の詳細（書棚作成用）を取得する
    /// </summary>
    /// <returns></returns>
    public BookDetail4AllWrapper[] GetBookDetail4AllWrapper()
    {
        BeginBusy();

        // The array from getBookDetailAll is returned as is, without conversion.
        var ary = m_objLibraryDB.getBookDetailAll();
        EndBusy();

        return ary;
    }

    /// <summary>
    /// スマートライブラリの情報をUpdateする
    /// </summary>
    /// <returns></returns>
    private bool UpdateSmartLibraryInformationTimeoutSafe()
    {
        BeginBusy();
        // One database call updates all smart bookshelves; UpdateSmartLibraryInformation runs this
        // method through the dispatcher.
        bool result = m_objLibraryDB.updateSmartBookShelfAll();
        EndBusy();

        return result;
    }
}
