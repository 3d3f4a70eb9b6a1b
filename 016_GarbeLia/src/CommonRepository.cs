/*
 * Serves as a repository over the local common database. A CommonDatabaseWrapper, opened on the
 * cache folder in the constructor, backs the attribute, id, download-state and news calls. Book,
 * shelf, bookmark and reading data come from the library and viewer repositories resolved from
 * SimpleIoc. Read methods combine those sources into objects such as BookReadingInfo and
 * BookDetail2, and the list and view-model builders run between BeginBusy and EndBusy. The
 * CommonOperation overloads and Convert methods turn store-side book, item, file, author and genre
 * objects into the wrapper types that SaveProgramDetail writes, and calls that insert, update or
 * vacuum go through InvokeOnUiThread while plain lookups call the wrapper directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalneto.Controls.Utils;
using GalaSoft.MvvmLight.Ioc;
using GarbeLia.Core.Book;
using Info.GarbeLia.Database;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Two.Business;
using GarbeLia.Two.Model;
using GarbeLia.Two.ViewModel;

/// <summary>
/// ローカルデータベースのデータを扱うレポジトリクラス。
/// </summary>
public sealed class CommonRepository : BusyScope, IUiDispatcher, ICommonRepository
{
    /// <summary>
    /// Opened once in the constructor on the cache folder and kept for the life of the instance;
    /// every attribute, id, download-state and news call in this class goes through it.
    /// </summary>
    private CommonDatabaseWrapper commonDB;

    /// <summary>
    /// インスタンスを初期化する
    /// </summary>
    public CommonRepository(string cacheFolder)
    {
        // The busy bracket covers opening the database wrapper. The cache folder is also kept in
        // dbPath because UpdateThumbnail opens its own LibraryDatabaseWrapper on the same folder
        // for each call.
        BeginBusy();
        if (commonDB == null)
        {
            commonDB = new CommonDatabaseWrapper(cacheFolder);
        }
        dbPath = cacheFolder;
        EndBusy();
    }

    private ILibraryRepository LibraryRepo
    {
        // Resolved from the SimpleIoc default container on every access rather than cached, so an
        // ILibraryRepository must be registered there before any method that uses this property
        // runs.
        get { return SimpleIoc.Default.GetInstance<ILibraryRepository>(); }
    }

    private IViewerRepository ViewerRepo
    {
        // Resolved the same way as LibraryRepo, so an IViewerRepository registration is needed
        // first.
        get { return SimpleIoc.Default.GetInstance<IViewerRepository>(); }
    }

    /// <summary>
    /// 指定した書籍IDの書籍情報を取得する
    /// </summary>
    /// <param name="bookId">書籍ID</param>
    /// <returns></returns>
    public BookReadingInfo BuildBookViewModel(int bookId)
    {
        // The book information comes from the library repository that ViewModelLocator returns,
        // not from LibraryRepo; if that lookup returns null, BuildBookViewModelFromInfo returns
        // null too.
        return BuildBookViewModelFromInfo(ViewModelLocator.GetLibraryRepository().GetBookInformation(bookId));
    }

    public BookReadingInfo BuildBookViewModelFromInfo(OneBookInfo bookData)
    {
        // A null book returns before BeginBusy, so no busy bracket is opened for it.
        if (bookData == null) { return null; }
        BeginBusy();

        BookReadingInfo readingInfo = new BookReadingInfo(bookData);
        int bookId = bookData.BookId;

        // Bookmarks, annotations, reading position, file paths and library program details are
        // each fetched by the same book id and attached one after another; SetTags receives the
        // file paths from GetFilePaths.
        readingInfo.SetBookmarks(ViewerRepo.GetBookmarks(bookId));
        readingInfo.SetAnnotations(ViewerRepo.GetAnnotations(bookId));
        readingInfo.SetReading(ViewerRepo.GetReadingInfo(bookId));
        readingInfo.SetTags(ViewerRepo.GetFilePaths(bookId));
        readingInfo.SetLibraryDetail(LibraryRepo.GetLibraryProgramDetails(bookId));

        EndBusy();

        return readingInfo;
    }

    public List<LeftMenuThumbnailEx> GetLeftMenuThumbnail()
    {
        BeginBusy();
        // ViewerAction yields the left-menu entries; each one is wrapped and gets its BookInfo
        // from a separate library lookup by its bookId, so the list keeps the entries' order and
        // costs one lookup per entry.
        var wrapper = ViewerRepo.ViewerAction();
        var list = new List<LeftMenuThumbnailEx>();
        foreach (var left in wrapper)
        {
            var item = new LeftMenuThumbnailEx(left);
            item.BookInfo = LibraryRepo.GetBookInformation(item.bookId);
            list.Add(item);
        }
        EndBusy();

        return list;
    }

    /// <summary>
    /// 全ての書籍情報を取得する
    /// </summary>
    /// <returns>書籍データのリスト</returns>
    public List<BookDetail2> GetAllBookItems()
    {
        BeginBusy();

        List<BookDetail2> listBookInfo = new List<BookDetail2>();
        // Each book returned for the false argument is combined with its attribute row from the
        // local database, its file paths and two shelf names.
        List<OneBookInfo> list = LibraryRepo.GetAuthOnceBookInfo(false);
        foreach (OneBookInfo oneBookInfo in list)
        {
            var bookAttr = GetBookAttributeWrapper(oneBookInfo.BookId);
            var vInfo = new BookDetail2(oneBookInfo, bookAttr);
            vInfo.SetExtraUrls(ViewerRepo.GetFilePaths(oneBookInfo.BookId));
            // The shelf ids are read from vInfo after construction, so the names depend on what
            // the BookDetail2 constructor takes from the book and attribute data. GetBookShelfName
            // of BookShelfId feeds SetMemo, and GetShelfName of both ids gives BelongShelfName.
            var libraryRepo = SimpleIoc.Default.GetInstance<ILibraryRepository>();
            vInfo.SetMemo(libraryRepo.GetBookShelfName(vInfo.BookShelfId));
            vInfo.BelongShelfName = libraryRepo.GetShelfName(vInfo.BookShelfId, vInfo.ShelfId);
            listBookInfo.Add(vInfo);
        }

        EndBusy();

        return listBookInfo;
    }

    public BookDetail2 GetBookDetail2(OneBookInfo oneBookInfo)
    {
        BeginBusy();

        // Builds the same BookDetail2 as one pass of the GetAllBookItems loop, but without the
        // memo and BelongShelfName shelf lookups.
        var bookAttr = GetBookAttributeWrapper(oneBookInfo.BookId);
        var vInfo = new BookDetail2(oneBookInfo, bookAttr);
        vInfo.SetExtraUrls(ViewerRepo.GetFilePaths(oneBookInfo.BookId));

        EndBusy();
        return vInfo;
    }

    public BookAttributeWrapper GetLibraryBook(int bookId, out string[] bookAttrProps)
    {
        BeginBusy();
        // The attribute row is returned, and the viewer repository's file paths for the same book
        // come back through bookAttrProps.
        var wrapper = GetBookAttributeWrapper(bookId);
        bookAttrProps = ViewerRepo.GetFilePaths(bookId);
        EndBusy();

        return wrapper;
    }

    /// <summary>
    /// 指定した本棚の書籍情報を取得する。
    /// </summary>
    /// <param name="shelfName">本棚名</param>
    /// <returns></returns>
    public List<BookDetail2> GetAllBookInfo(string shelfName)
    {
        BeginBusy();

        List<BookDetail2> listBookInfo = new List<BookDetail2>();
        // The same book list as GetAllBookItems is fetched and then filtered, so each book's
        // attribute row is read before the shelf check decides whether it is kept.
        List<OneBookInfo> list = LibraryRepo.GetAuthOnceBookInfo(false);

        foreach (OneBookInfo oneBookInfo in list)
        {
            BookAttributeWrapper attrWrapper = GetBookAttributeWrapper(oneBookInfo.BookId);
            // A book is kept when any of its download URLs has a query-string value under
            // SHELF_CODE_KEY equal to shelfName; string == compares ordinally and
            // case-sensitively, and a book with an empty URL array never matches because Any over
            // nothing is false.
            var exists = attrWrapper.downloadUrlArray.Any
                (url => shelfName == HttpUtil.GetQueryStringValue(url, OauthTwitter.SHELF_CODE_KEY));

            if (exists)
            {
                var vInfo = new BookDetail2(oneBookInfo, attrWrapper);
                vInfo.SetExtraUrls(ViewerRepo.GetFilePaths(oneBookInfo.BookId));
                listBookInfo.Add(vInfo);
            }
        }

        EndBusy();

        return listBookInfo;
    }

    public bool CommonOperation(ItemDetailWrapper itemDetail)
    {
        // An item whose itemType is ITEM_TYPE_BOOK returns true at once. Otherwise bit 0 of
        // deviceTypeCode decides: 5 (binary 101) gives 5 & 1 = 1 and returns true, while 4 (binary
        // 100) gives 0 and returns false.
        if (itemDetail.itemType == CLI_STORE_ITEM_TYPE.ITEM_TYPE_BOOK)
        {
            return true;
        }

        if ((ulong)(itemDetail.deviceTypeCode & 1L) > 0)
        {
            return true;
        }

        return false;
    }

    public ProgramDetailWrapper CommonOperation(BookDetail bookDetail)
    {
        // Copies a store BookDetail into a new ProgramDetailWrapper field by field; the nested
        // authors, publisher, items and genre become new wrapper objects rather than the detail's
        // own objects.
        ProgramDetailWrapper programDetailWrapper = new ProgramDetailWrapper();
        programDetailWrapper.programId = bookDetail.ProgramId;
        programDetailWrapper.bookId = bookDetail.BookId;
        programDetailWrapper.title = bookDetail.Title;
        programDetailWrapper.titleKana = bookDetail.TitleKana;
        programDetailWrapper.description = bookDetail.Description;
        programDetailWrapper.series = bookDetail.Series;
        programDetailWrapper.titleNo = bookDetail.SeriesIndex;

        //著者
        if (bookDetail.Authors == null)
        {
            // A null author list becomes an empty array, so authorArray is never null in the
            // result of this method.
            programDetailWrapper.authorArray = new AuthorWrapper[0];
        }
        else
        {
            // The array is sized from Count() and filled in enumeration order.
            int count = bookDetail.Authors.Count();
            programDetailWrapper.authorArray = new AuthorWrapper[count];
            int index = 0;

            foreach (Author author in bookDetail.Authors)
            {
                AuthorWrapper authorWrapper = new AuthorWrapper();
                authorWrapper.name = author.Name;
                authorWrapper.nameKana = author.Kana;

                programDetailWrapper.authorArray[index] = authorWrapper;
                index++;
            }
        }

        //出版社
        programDetailWrapper.publisher = new PublisherWrapper();
        // publisher is always set; a null store publisher leaves its name and kana unset.
        if (bookDetail.Publisher != null)
        {
            programDetailWrapper.publisher.name = bookDetail.Publisher.Name;
            programDetailWrapper.publisher.nameKana = bookDetail.Publisher.Kana;
        }

        //書籍タイプ
        if (bookDetail.ProgramType == 0)
        {
            // Only ProgramType 0 maps to book; any other value, such as 1 or 2, maps to magazine.
            programDetailWrapper.programType = CLI_PROGRAM_TYPE.VALUE_LIST_PROGRAM_TYPE_BOOK;
        }
        else
        {
            programDetailWrapper.programType = CLI_PROGRAM_TYPE.VALUE_LIST_PROGRAM_TYPE_MAGAZINE;
        }

        //item
        if (bookDetail.Items == null)
        {
            // A null item list gives an empty array; otherwise items map one to one through the
            // CommonOperation(Item) overload, keeping their order.
            programDetailWrapper.itemDetailArray = new ItemDetailWrapper[0];
        }
        else
        {
            int count = bookDetail.Items.Count();
            programDetailWrapper.itemDetailArray = new ItemDetailWrapper[count];
            int index = 0;

            foreach (Item item in bookDetail.Items)
            {
                programDetailWrapper.itemDetailArray[index] = CommonOperation(item);
                index++;
            }
        }

        //サムネイル
        programDetailWrapper.thumbnailPath = bookDetail.Thumbnail;
        //サーバから取得できるサムネイルイメージのURL
        programDetailWrapper.thumbnailUrl = bookDetail.ThumbnailUrl;
        // PublicationDate and Isbn are copied as they are, without conversion.
        programDetailWrapper.pubDateString = bookDetail.PublicationDate;
        programDetailWrapper.baseIsbn = bookDetail.Isbn;
        //ジャンル情報
        programDetailWrapper.genre = CommonOperation(bookDetail.Genre);
        //購入日時
        programDetailWrapper.purchaseDate = UnixTimeDateTimeConverter.ToUnixTime(bookDetail.PurchaseDate);
        //購入権情報を作成
        if (bookDetail.AvailableLimit != null)
        {
            //閲覧期限を確認(あれば書き込む)
            if (bookDetail.AvailableLimit.ReadingLimit != null)
            {
                //期限日時(UNIXタイムに変換)
                programDetailWrapper.readingLimit = UnixTimeDateTimeConverter.ToUnixTime(bookDetail.AvailableLimit.ReadingLimit.LimitDate);
                //超過フラグ
                programDetailWrapper.readingLimitOver = bookDetail.AvailableLimit.ReadingLimit.Expired;
                //通知日時(UNIXタイムに変換)
                programDetailWrapper.readingNotificationDate = UnixTimeDateTimeConverter.ToUnixTime(bookDetail.AvailableLimit.ReadingLimit.NotificationDate);
            }

            //再DL期限を確認(あれば書き込む)
            if (bookDetail.AvailableLimit.DownloadLimit != null)
            {
                //期限日時(UNIXタイムに変換)
                programDetailWrapper.redownloadLimit = UnixTimeDateTimeConverter.ToUnixTime(bookDetail.AvailableLimit.DownloadLimit.LimitDate);
                //超過フラグ
                programDetailWrapper.redownloadLimitOver = bookDetail.AvailableLimit.DownloadLimit.Expired;
                //通知日時(UNIXタイムに変換)
                programDetailWrapper.redownloadNotificationDate = UnixTimeDateTimeConverter.ToUnixTime(bookDetail.AvailableLimit.DownloadLimit.NotificationDate);
            }

            //再レンタルフラグ
            programDetailWrapper.rentalFlag = bookDetail.AvailableLimit.RentalFlag;
        }

        //本棚ID
        programDetailWrapper.shelfId = -1;

        // When AvailableLimit or one of its ReadingLimit and DownloadLimit parts is null, the
        // matching limit fields keep the wrapper's defaults; shelfId is set to -1 on every result.
        return programDetailWrapper;
    }

    public AvailableLimit ConvertAvailableLimit(ProgramDetailWrapper wrapper)
    {
        // Turns the wrapper's limit fields back into an AvailableLimit, reversing the limit part
        // of CommonOperation(BookDetail); a null wrapper gives null.
        if (wrapper == null)
        {
            return null;
        }

        // ReadingLimit = { ... } and DownloadLimit = { ... } are nested object initializers: they
        // set properties on the objects the new AvailableLimit already holds and create no new
        // ones, so the AvailableLimit constructor must supply both.
        return new AvailableLimit()
        {
            ReadingLimit =
            {
                LimitDate = UnixTimeDateTimeConverter.FromUnixTime(wrapper.readingLimit),
                NotificationDate = UnixTimeDateTimeConverter.FromUnixTime(wrapper.readingNotificationDate),
                Expired = wrapper.readingLimitOver
            },

            DownloadLimit =
            {
                LimitDate = UnixTimeDateTimeConverter.FromUnixTime(wrapper.redownloadLimit),
                NotificationDate = UnixTimeDateTimeConverter.FromUnixTime(wrapper.redownloadNotificationDate),
                Expired = wrapper.redownloadLimitOver
            },

            RentalFlag = wrapper.rentalFlag
        };
    }

    //GenreWrapper
    public GenreWrapper CommonOperation(Genre genre)
    {
        // A null genre still yields an empty GenreWrapper, so genre is never null after
        // CommonOperation(BookDetail).
        GenreWrapper wrapper = new GenreWrapper();
        if (genre != null)
        {
            wrapper.name = genre.Name;
            wrapper.nameKana = genre.Kana;
            wrapper.genreCode = genre.GenreId;
        }

        return wrapper;
    }

    //ItemDetailWrapper
    public ItemDetailWrapper CommonOperation(Item item)
    {
        // deviceTypeCode is widened to long here, and the CommonOperation(ItemDetailWrapper)
        // overload later tests its lowest bit.
        ItemDetailWrapper itemDetail = new ItemDetailWrapper();
        itemDetail.itemId = item.ItemId;
        itemDetail.deviceTypeCode = (long)item.DeviceTypeCode;
        itemDetail.purchaseDeviceType = (int)item.PurchaseDevice.Value;

        //レビューIDの保存
        if (item.StockReviewId == null)
        {
            itemDetail.reviewIdArray = new string[0];
        }
        else
        {
            // Review ids are copied element by element into a new array of the same length, so
            // later changes to the wrapper's array do not touch the item's; a null StockReviewId
            // becomes an empty array.
            int count = item.StockReviewId.GetLength(0);
            itemDetail.reviewIdArray = new string[count];
            int index = 0;

            foreach (string id in item.StockReviewId)
            {
                itemDetail.reviewIdArray[index] = id;
                index++;
            }
        }
        // ReviewId is copied separately from the stock list.
        itemDetail.usableReviewId = item.ReviewId;

        // The book-text value maps to ITEM_TYPE_BOOK. Any other string defaults to
        // ITEM_TYPE_MAGAZINE unless it parses as an integer, which is then cast to the enum: "abc"
        // gives magazine, while "3" gives (CLI_STORE_ITEM_TYPE)3 even if 3 names no enum member.
        if (item.ItemType == LIST_DEVICE.LIST_DEVICE_BOOK_TEXT)
        {
            itemDetail.itemType = CLI_STORE_ITEM_TYPE.ITEM_TYPE_BOOK;
        }
        else
        {
            itemDetail.itemType = CLI_STORE_ITEM_TYPE.ITEM_TYPE_MAGAZINE;

            int type;
            if (Int32.TryParse(item.ItemType, out type))
            {
                itemDetail.itemType = (CLI_STORE_ITEM_TYPE)type;
            }
        }

        itemDetail.orderId = item.OrderId;

        //ファイル情報
        if (item.File == null)
        {
            itemDetail.fileArray = new FileInformationWrapper[0];
        }
        else
        {
            // Each file is converted by the CommonOperation(EbookFile) overload, in order; a null
            // file list gives an empty array.
            int count = item.File.Count();
            itemDetail.fileArray = new FileInformationWrapper[count];
            int index = 0;

            foreach (EbookFile file in item.File)
            {
                itemDetail.fileArray[index] = CommonOperation(file);
                index++;
            }
        }

        return itemDetail;
    }

    public FileInformationWrapper CommonOperation(EbookFile file)
    {
        FileInformationWrapper fileInfoWrapper = new FileInformationWrapper();

        // Each known format gets a fixed numeric formatId; a format not listed here leaves
        // formatId at its default value.
        if (file.FileFormat == EbookFile.FormatType.FORMAT_DOTBOOK)
        {
            fileInfoWrapper.formatId = 1;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_DOTBOOK_COMIC)
        {
            fileInfoWrapper.formatId = 7;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_EPUB)
        {
            fileInfoWrapper.formatId = 4;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_HYC)
        {
            fileInfoWrapper.formatId = 3;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_OMF)
        {
            fileInfoWrapper.formatId = 6;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_PDF)
        {
            fileInfoWrapper.formatId = 5;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_XMDF)
        {
            fileInfoWrapper.formatId = 2;
        }

        // TryParse sets version to 0 when FileVersion is null or cannot be read as a number under
        // the current culture.
        double version = 0;
        double.TryParse(file.FileVersion, out version);
        fileInfoWrapper.formatVersion = version;
        fileInfoWrapper.fileSize = file.FileSize;
        // FilePath.Path becomes the wrapper path, and the single FileUrl goes into a one-element
        // urlArray.
        fileInfoWrapper.path = file.FilePath.Path;
        fileInfoWrapper.urlArray = new string[]{ file.FileUrl };

        // Download status is marked finished only when a file exists at that path; otherwise it
        // keeps its default. A stored size of 0 is then replaced by the file's length on disk,
        // while a nonzero size is kept even if it differs.
        if (System.IO.File.Exists(fileInfoWrapper.path))
        {
            fileInfoWrapper.downloadStatus = (int)CLI_DOWNLOAD_STATUS.DL_DOWNLOAD_FINISHED;

            if (fileInfoWrapper.fileSize == 0)
            {
                fileInfoWrapper.fileSize = new System.IO.FileInfo(fileInfoWrapper.path).Length;
            }
        }

        return fileInfoWrapper;
    }

    //EbookFile
    public GarbeLia.Core.Ebook.Book.EbookFile ConvertEbookFile(EbookFile file)
    {
        // Maps the store file format onto the core format type one case at a time; an unlisted
        // format leaves the default, and only FileVersion is copied besides the format, so path,
        // size and URL are not carried over.
        GarbeLia.Core.Ebook.Book.EbookFile ebookFile = new GarbeLia.Core.Ebook.Book.EbookFile();

        if (file.FileFormat == EbookFile.FormatType.FORMAT_DOTBOOK)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.DotBook;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_DOTBOOK_COMIC)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.DotBookComic;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_EPUB)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Epub;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_HYC)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.HyC;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_OMF)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Omf;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_PDF)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Pdf;
        }
        else if (file.FileFormat == EbookFile.FormatType.FORMAT_XMDF)
        {
            ebookFile.FileFormat = GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Xmdf;
        }

        ebookFile.FileVersion = file.FileVersion;

        return ebookFile;
    }

    //AuthorList
    public IEnumerable<GarbeLia.Core.Ebook.Book.Author> ConvertAuthors(IEnumerable<Author> authorList)
    {
        // Builds a new list of core Author objects, copying name, kana and category in the input
        // order.
        List<GarbeLia.Core.Ebook.Book.Author> enumerable = new List<GarbeLia.Core.Ebook.Book.Author>();
        foreach (Author oldAuthor in authorList)
        {
            //型が違うから詰め替える
            GarbeLia.Core.Ebook.Book.Author author = new GarbeLia.Core.Ebook.Book.Author();
            author.Name = oldAuthor.Name;
            author.Kana = oldAuthor.Kana;
            author.Category = oldAuthor.Category;
            enumerable.Add(author);
        }

        return enumerable;
    }

    //Publisher
    public GarbeLia.Core.Ebook.Book.Publisher ConvertPublisher(Publisher publisher)
    {
        // Only name and kana are copied into the core Publisher.
        GarbeLia.Core.Ebook.Book.Publisher repPublisher = new GarbeLia.Core.Ebook.Book.Publisher
        {
            Name = publisher.Name,
            Kana = publisher.Kana
        };
        return repPublisher;
    }

    //BookShelfWrapper
    public ProgramDetailWrapper CommonOperation(
        string title, 
        string path, 
        string url, 
        EbookFile file, 
        IEnumerable<Author> authorList, 
        Publisher publisher)
    {
        // The three store-side arguments are converted to their core types, and because the
        // converted values have those types, the call below binds to the other overload rather
        // than to this one.
        GarbeLia.Core.Ebook.Book.EbookFile ebookFile = ConvertEbookFile(file);
        IEnumerable<GarbeLia.Core.Ebook.Book.Author> authorList2 = ConvertAuthors(authorList);
        GarbeLia.Core.Ebook.Book.Publisher publisher2 = ConvertPublisher(publisher);

        return CommonOperation(title, path, url, ebookFile, authorList2, publisher2);
    }

    //BookShelfWrapper
    public ProgramDetailWrapper CommonOperation(
        string title, 
        string path, 
        string url, 
        GarbeLia.Core.Ebook.Book.EbookFile file, 
        IEnumerable<GarbeLia.Core.Ebook.Book.Author> authorList, 
        GarbeLia.Core.Ebook.Book.Publisher publisher)
    {

        // EPUB is the starting format, so a null file or a format not matched below leaves EPUB,
        // while Unknown becomes CLI_FORMAT_ID_NONE.
        var type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_EPUB;
        string version = null;

        if (file != null)
        {
            version = file.FileVersion;

            if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.DotBook)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_TEXT;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.DotBookComic)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_COMIC;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Epub)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_EPUB;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.HyC)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_HYC;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Omf)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_OMF;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Xmdf)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_XMDF;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Pdf)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_PDF;
            }
            else if (file.FileFormat == GarbeLia.Core.Ebook.Book.EbookFile.FileFormatType.Unknown)
            {
                type = CLI_FILE_FORMAT_ID.CLI_FORMAT_ID_NONE;
            }
        }

        ProgramDetailWrapper wrapper = new ProgramDetailWrapper();
        wrapper.title = title;

        string authorStr = string.Empty;

        // When authorList is null, authorArray is not assigned here and author stays an empty
        // string.
        if (authorList != null)
        {
            // The array is sized by Count() including null entries; nulls are skipped without
            // moving index, so filled slots stay at the front and the last slots stay null. For
            // example, [A, null, B] gives slots A, B, null.
            int count = authorList.Count();
            int index = 0;
            wrapper.authorArray = new AuthorWrapper[count];

            foreach (var author in authorList)
            {
                if (author == null) { continue; }

                // Names are joined with " ," between them, so A then B gives "A ,B".
                if (!string.IsNullOrEmpty(authorStr))
                {
                    authorStr += " ,";
                }

                authorStr += author.Name;

                wrapper.authorArray[index] = new AuthorWrapper();
                wrapper.authorArray[index].name = author.Name;
                wrapper.authorArray[index].nameKana = author.Kana;

                index++;
            }
        }

        wrapper.author = authorStr;

        // publisher is always set, left empty when no publisher is given; publisherStr is only set
        // when one is.
        if (publisher != null)
        {
            wrapper.publisherStr = publisher.Name;
            wrapper.publisher = new PublisherWrapper();
            wrapper.publisher.name = publisher.Name;
            wrapper.publisher.nameKana = publisher.Kana;
        }
        else
        {
            wrapper.publisher = new PublisherWrapper();
        }

        // A locally added book gets fixed values: an empty thumbnail path, shelfId -1, an empty
        // genre and the current local time as purchase date.
        wrapper.thumbnailPath = string.Empty;
        wrapper.shelfId = -1;
        wrapper.genre = new GenreWrapper();
        wrapper.purchaseDate = UnixTimeDateTimeConverter.ToUnixTime(DateTime.Now);

        FileInformationWrapper fileWrapper = new FileInformationWrapper();
        // The file is marked downloaded without a check; FileInfo.Length throws
        // FileNotFoundException when nothing exists at path, so path must name an existing file.
        fileWrapper.downloadStatus = (int)CLI_DOWNLOAD_STATUS.DL_DOWNLOAD_FINISHED;
        fileWrapper.path = path;
        fileWrapper.formatId = (int)type;
        fileWrapper.urlArray = new string[]{ url };

        double fileVersion = 0;
        // version is null when no file was given, and TryParse then yields 0.
        double.TryParse(version, out fileVersion);
        fileWrapper.formatVersion = fileVersion;
        fileWrapper.fileSize = new System.IO.FileInfo(path).Length;

        // The result holds exactly one item detail with one file, typed as magazine and bought on
        // PC, plus an empty itemArray.
        ItemDetailWrapper itemDetail = new ItemDetailWrapper();
        itemDetail.purchaseDeviceType = (int)CLI_PURCHASE_DEVICE_TYPE.PURCHASE_DEVICE_PC;
        itemDetail.itemType = CLI_STORE_ITEM_TYPE.ITEM_TYPE_MAGAZINE;
        itemDetail.fileArray = new FileInformationWrapper[1];
        itemDetail.fileArray[0] = fileWrapper;

        wrapper.itemArray = new ItemWrapper[0];
        wrapper.itemDetailArray = new ItemDetailWrapper[1];
        wrapper.itemDetailArray[0] = itemDetail;

        return wrapper;
    }

    public bool SaveProgramDetail(ProgramDetailWrapper bookShelfInfo)
    {
        // The insert runs inside the delegate handed to InvokeOnUiThread, whose result is
        // returned; the write calls in this class go this way, while the plain lookups call
        // commonDB directly.
        return InvokeOnUiThread(() =>
        {
            return commonDB.insertProgram(bookShelfInfo);
        });
    }

    public BookAttributeWrapper GetBookAttributeWrapper(int iTargetBookId)
    {
        // Read straight from commonDB, without InvokeOnUiThread or the busy bracket.
        return commonDB.getBookAttribute(iTargetBookId);
    }

    public int GetAttributeId(int iTargetBookId)
    {
        return commonDB.getAttributeId(iTargetBookId);
    }

    /// <summary>
    /// ファイルのダウンロードと削除、また状態の変更を行う。<para/>
    /// 変更前の状態により、実行出来ない処理がある場合は、falseを返却する。
    /// </summary>
    /// <param name="vInfo">対象の書籍情報</param>
    /// <param name="isDownload">ダウンロードならtrue、削除ならfalse</param>
    /// <returns></returns>
    public bool CommonOperation(BookDetail2 vInfo, bool isDownload)
    {
        // Takes the attribute row held by vInfo and passes it with the flag to ChangingDownFile.
        return ChangingDownFile(vInfo.GetAttributes(), isDownload);
    }

    private bool ChangingDownFile(
        BookAttributeWrapper wrapper, 
        bool isDownload)
    {
        return InvokeOnUiThread(() =>
        {
            return commonDB.changingFileDownload(wrapper, isDownload);
        });
    }

    /// <summary>
    /// 書籍ファイルを状態の変更を行う。<para/>
    /// 変更前の状態により、実行出来ない処理がある場合は、falseを返却する。
    /// </summary>
    /// <param name="iTargetBookId"></param>
    /// <param name="strDownLoadUrl"></param>
    /// <returns></returns>
    public bool CommonOperation(int iTargetBookId, string strDownLoadUrl)
    {
        // Same download-state change, but keyed by book id and URL instead of an attribute row.
        return InvokeOnUiThread(() =>
        {
            return commonDB.changingFileDownload(iTargetBookId, strDownLoadUrl);
        });
    }

    /// <summary>
    /// お知らせ情報を保存する。
    /// </summary>
    /// <param name="newsId"></param>
    /// <param name="title"></param>
    /// <param name="purchaseCount"></param>
    /// <param name="isDownloaded"></param>
    public void CommonOperation(int newsId, string title, int purchaseCount, int isDownloaded)
    {
        InvokeOnUiThread(() =>
        {
            // The second argument is the fixed value 1 and the two following text arguments are
            // empty strings; only newsId, title, purchaseCount and isDownloaded come from the
            // caller.
            commonDB.insertNews(newsId, 1, title, string.Empty, string.Empty, purchaseCount, isDownloaded);
        });
    }

    public bool UpdateAttributeState(int attributeId, string value, bool enabled)
    {
        return InvokeOnUiThread(() =>
        {
            return commonDB.updateAttribute(attributeId, value, enabled);
        });
    }

    public bool UpdateDownloadPath(int bookId, string value, bool enabled)
    {
        // The attribute id lookup runs directly, outside InvokeOnUiThread; only the update itself
        // goes through UpdateAttributeState.
        return UpdateAttributeState(commonDB.getAttributeId(bookId), value, enabled);
    }

    public bool UpdateDownloadStatus(int bookId, CLI_DOWNLOAD_STATUS status)
    {
        return InvokeOnUiThread(() =>
        {
            // The status enum is passed to setDownloadStatus unchanged, and its result is returned
            // through InvokeOnUiThread.
            return commonDB.setDownloadStatus(bookId, status);
        });
    }

    public int GetBookIdByProductId(string productId)
    {
        return commonDB.getBookIdByProductId(productId);
    }

    public string GetProgramId(int bookId)
    {
        return commonDB.getProgramId(bookId);
    }

    /// <summary>
    /// These four getters each hand the book id to one commonDB lookup and return its string
    /// unchanged; the getter names do not match the lookups they call, so go by the lookup called.
    /// </summary>
    public string GetBookFieldText(int bookId)
    {
        return commonDB.getItemId(bookId);
    }

    public string GetBookFieldValue(int bookId)
    {
        return commonDB.getTitleId(bookId);
    }

    public string GetBookFieldLabel(int bookId)
    {
        return commonDB.getBookTitle(bookId);
    }

    public string GetBookFieldKey(int bookId)
    {
        return commonDB.getThumbnailPath(bookId);
    }

    /// <summary>
    /// Set once by the constructor to the cache folder; only UpdateThumbnail reads it.
    /// </summary>
    private string dbPath;

    /// <summary>
    /// 表紙のオリジナルサイズを設定する
    /// </summary>
    public bool UpdateThumbnail(int bookId, string path, int width, int height)
    {
        return InvokeOnUiThread(() =>
        {
            // A separate LibraryDatabaseWrapper is opened on dbPath for each call and disposed by
            // the using block; updateThumbnailSize takes height before width, the reverse of this
            // method's parameters.
            using (LibraryDatabaseWrapper libraryDB = new LibraryDatabaseWrapper(dbPath))
            {
                return libraryDB.updateThumbnailSize(bookId, height, width, CLI_THUMBNAIL_USE_TYPE.THUMBNAIL_USE_ORIGINAL);
            }
        });
    }

    /// <summary>
    /// The folder that downloaded book files are named in.
    /// </summary>
    public string GetBooksDownloadPath(int bookId)
    {
        // bookId is not used, so every book gets the same folder from the user repository.
        return ViewModelLocator.GetUserRepository().GetBookFolder();
    }

    /// <summary>
    /// The local library keeps one record per program, so no earlier record of it exists.
    /// </summary>
    public int GetOldProgramIDFromDB(int bookId)
    {
        // bookId is not read, and every call yields -1.
        return -1;
    }

    public void Vacuum()
    {
        InvokeOnUiThread(() =>
        {
            // Vacuum runs through InvokeOnUiThread like the other write calls.
            commonDB.Vacuum();
        });
    }
}
