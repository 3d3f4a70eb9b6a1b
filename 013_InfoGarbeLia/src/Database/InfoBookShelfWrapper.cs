/*
 * Data holders for bookshelves, shelves, shelf sections, books, viewer details, smart-shelf search
 * conditions and library totals, which other code fills and reads. Several of these classes
 * implement IDisposable using the standard pattern: the public Dispose calls a virtual
 * Dispose(bool) whose body is empty here. Disposal therefore releases nothing, but it gives
 * subclasses such as LibraryProgramDetailWrapper a place to hook in.
 * SmartSearchConditionDetailWrapper is the one type with real logic. Its constructor zeroes every
 * field, and marge then copies each number still at 0 and each flag still false from another
 * condition, and concatenates the string-array lists.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Info.GarbeLia.Database
{
    /**
     * スマート本棚情報を保持する.
     */
    public class SmartBookShelfWrapper
    {
        /**
         * 本棚ID.
         */
        public int bookShelfId { get; set; }

        /**
         * 本棚名.
         */
        public string name { get; set; }

        /**
         * 表示順.
         */
        public int displayOrder { get; set; }

        /**
         * 本棚表示形式.
         */
        public CLI_BOOKSHELF_DISPLAY_TYPE displayType { get; set; }

        /**
         * 表示形式情報.
         */
        public BookShelfBackgroundDataWrapper backgroundData { get; set; }

        /**
         * 検索条件.
         */
        public string searchCondition { get; set; }

        /**
         * セクション末尾種別.
         */
        public int lastSectionType { get; set; }

        /**
         * セクション末尾セクション番号.
         */
        public int lastSectionIndex { get; set; }

        /**
         * セクション末尾表示順.
         */
        public int lastSectionOrder { get; set; }

        /**
         * セクション末尾作品ID.
         */
        public int lastBookId { get; set; }

        /**
         * 本棚の作品数.
         */
        public int bookCount { get; set; }

	
    }

    /**
     * 書棚情報を保持する.
     */
    public class BmsBookShelfWrapper
    {
        /**
         * 本棚ID.
         */
        public int bookShelfId { get; set; }

        /**
         * 本棚名.
         */
        public string name { get; set; }

        /**
         * シリーズを含む.
         */
        public int isIncludeSeries { get; set; }
    }
    
    /**
     * 書架情報を保持する.
     */
    public class ShelfWrapper : CCommonWrapper, IDisposable
    {
        /**
         * 書架ID.
         */
        public int shelfId { get; set; }

        /**
         * 書架番号.
         */
        public int index { get; set; }

        /**
         * 書架名.
         */
        public string name { get; set; }

        /**
         * 作品数.
         */
        public int bookCount { get; set; }

        /**
         * 本棚ID.
         */
        public int bookShelfId { get; set; }

	    /// <summary>
	    /// Empty because ShelfWrapper holds only ints and a string. A subclass can override this to
	    /// add cleanup; under the standard pattern, disposing is true when the call comes from the
	    /// public Dispose.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// The object can be disposed more than once with no effect, and it stays fully usable
	    /// afterwards because no property is cleared.
	    /// </summary>
	    public void Dispose()
	    {
	        // Passes true so that an override knows it was reached through an explicit Dispose
	        // call.
	        Dispose(true);
	        // Tells the runtime to skip finalization for this instance; no finalizer is declared
	        // here, so this matters only if a subclass adds one.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * 書棚情報を保持する.
     */
    public class BmsShelfWrapper : CCommonWrapper
    {
        /**
         * 書架ID.
         */
        public int shelfId { get; set; }

        /**
         * 表示名.
         */
        public string name { get; set; }

        /**
         * カウンタ.
         */
        public int count { get; set; }
        
        /**
         * シリーズを含む
        */
        public int isIncludeSeries { get; set; }
    }
    
    /**
     * 書架の1節情報を保持する.
     */
    public class ShelfSectionWrapper : IDisposable
    {
        /**
         * セクション番号.
         */
        public int index { get; set; }

        /**
         * セクション名.
         */
        public string name { get; set; }

        /**
         * 作品数.
         */
        public int bookCount { get; set; }

	    /// <summary>
	    /// No cleanup is needed, since the section holds only an index, a name and a count; this
	    /// stays empty unless a subclass overrides it.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Repeated calls do nothing and leave every property readable.
	    /// </summary>
	    public void Dispose()
	    {
	        // Goes through the virtual method, so any override in a subclass runs.
	        Dispose(true);
	        // Has an effect only if a subclass declares a finalizer, because ShelfSectionWrapper
	        // itself has none.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * 作品情報を保持する.
     */
    public class BookWrapper : CCommonWrapper, IDisposable
    {
        /**
         * 書架内番号.
         */
        public int shelfIndex { get; set; }

        /**
         * 作品ID.
         */
        public int bookId { get; set; }

        /**
         * タイトル.
         */
        public string title { get; set; }

        /**
         * タイトルカナ.
         */
        public string titleKana { get; set; }

        /**
         * 著者.
         */
        public string author { get; set; }

        /**
         * 著者カナ.
         */
        public string authorKana { get; set; }

        /**
         * 出版社.
         */
        public string publisher { get; set; }

        /**
         * 出版社カナ.
         */
        public string publisherKana { get; set; }

        /**
         * 評価.
         */
        public int rate { get; set; }

        /**
         * サムネイルへのパス.
         */
        public string thumbnailPath { get; set; }

        /**
         * サムネイル高さ.
         */
        public int thumbnailHeight { get; set; }

        /**
         * サムネイル幅.
         */
        public int thumbnailWidth { get; set; }

        /**
         * ダウンロード済み.
         */
        public bool downloaded { get; set; }

        /**
         * 新着.
         */
        public bool newArrival { get; set; }

        /**
         * 追加順.
         */
        public long addOrderIndex { get; set; }

        /**
         * よみ順.
         */
        public long readingOrderIndex { get; set; }

        /**
         * 図書館分類.
         */
        public string genreOrderIndex { get; set; }

        /**
         * 書架ID.
         */
        public int shelfId { get; set; }

        /**
         * 本棚ID.
         */
        public int bookShelfId { get; set; }
        
        /**
         * 書架内で表示する順序(0～9)
         */
        public int shelfPosition { get; set; }

        /**
         * サムネイル拡大状態.
         */
        public CLI_THUMBNAIL_DISPLAY_MODE displayMode { get; set; }

        /**
         * ダウンロード情報.
         */
        public int downloadStatus { get; set; }

        /**
         * 購入デバイス.
         */
        public int purchaseDevice { get; set; }

        /**
         * ダウンロードURL.
         */
        public string download_url { get; set; }

        /**
         * フォーマット.
         */
        public int format { get; set; }

        /**
         * 読み込み上限.
         */
        public long readingLimit { get; set; }

        /**
         * 読み込み上限通知.
         */
        public long readingNotificationDate { get; set; }

        /**
         * 再ダウンロード上限.
         */
        public long redownloadLimit { get; set; }

        /**
         * 再ダウンロード上限通知.
         */
        public long redownloadNotificationDate { get; set; }

        /**
         * 予約済み.
         */
        public bool reservationFlag { get; set; }

        /**
         * 配信日.
         */
        public long deliveryDate { get; set; }

        /**
         * 冊差番号.
         */
        public int titleNo { get; set; }

        /**
         * 商品ID.
         */
        public string productId { get; set; }

        /**
         * 販売ID.
         */
        public string salesId { get; set; }


	    /// <summary>
	    /// Virtual so that LibraryProgramDetailWrapper can override it; the base body is empty
	    /// because every BookWrapper property is a managed value.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// For a LibraryProgramDetailWrapper instance, this inherited method dispatches to that
	    /// class's override of Dispose(bool), which forwards back here.
	    /// </summary>
	    public void Dispose()
	    {
	        // Passing true lets an override tell this explicit disposal apart from other callers.
	        Dispose(true);
	        // Skips finalization for this instance and for any subclass instance disposed through
	        // it.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * ビューア連携/Streamer詳細情報を保持する.
     */
    public class BookDetail4AllWrapper : IDisposable
    {
        /**
         * 作品ID.
         */
        public int bookId { get; set; }

        /**
         * 作品名.
         */
        public string title { get; set; }

        /**
         * ファイルパス.
         */
        public string filePath { get; set; }

        /**
         * サムネイルファイルパス.
         */
        public string thumbnailPath { get; set; }

        /**
         * 購入デバイス.
         */
        public CLI_LOCAL_PURCHASE_TYPE purchaseDevice { get; set; }

        /**
         *ファイルサイズ
         */
        public Int64 fileSize { get; set; }

    /// <summary>
    /// Gives every field a defined starting value, so readers get empty strings rather than nulls
    /// and a size of 0 before any data is assigned.
    /// </summary>
    public BookDetail4AllWrapper()
		{
		this.bookId = 0;
		// Empty strings, not null, so callers can use Length or concatenate without a null check.
		this.title = "";
		this.filePath = "";
		this.thumbnailPath = "";
		// Set explicitly rather than left at the enum's zero-valued member, so a new instance
		// reports this purchase type until it is overwritten.
		this.purchaseDevice = CLI_LOCAL_PURCHASE_TYPE.PURCHASE_TYPE_OWN;
		// Zero stands for no size known yet.
		this.fileSize = 0;
		}

	    /// <summary>
	    /// Nothing to release: the object holds only an id, three strings, an enum and a size.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Safe to repeat in the sense that it changes no state, so the object's properties remain
	    /// readable afterwards.
	    /// </summary>
	    public void Dispose()
	    {
	        Dispose(true);
	        // Only matters if a subclass adds a finalizer; this class declares none.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * 書棚だった作品IDを保持する.
     */
    public class BookPositionWrapper : IDisposable
    {
        /**
         * 本棚ID.
         */
        public int bookShelfId { get; set; }

        /**
         * 書架ID.
         */
        public int shelfId { get; set; }

        /**
         * 書架集内番号.
         */
        public int shelfIndex { get; set; }

        /**
         * 表示順.
         */
        public int order { get; set; }

        /**
         * 書架名.
         */
        public string shelfName { get; set; }

	    /// <summary>
	    /// Empty because the position data (ids, index, order and name) needs no release.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Disposal here clears nothing, so a disposed instance still carries its shelf position.
	    /// </summary>
	    public void Dispose()
	    {
	        Dispose(true);
	        // Suppresses finalization, which has an effect only if a subclass declares a
	        // finalizer.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * スマート本棚検索条件を保持する.
     */
    public class SmartSearchConditionDetailWrapper : IDisposable
    {
        /**
         * 購入日.
         */
        public long purchase { get; set; }

        /**
         * 購入日.
         */
        public long purchaseA { get; set; }

        /**
         * 購入日.
         */
        public int purchaseY { get; set; }

        /**
         * 購入日.
         */
        public int purchaseM { get; set; }

        /**
         * 購入日.
         */
        public int purchaseW { get; set; }

        /**
         * 購入日.
         */
        public int purchaseD { get; set; }

        /**
         * 著者.
         */
        public string[] author;

        /**
         * 作品名.
         */
        public string[] title;

        /**
         * 書架.
         */
        public string[] shelf;

        /**
         * 種類.
         */
        public int type { get; set; }

        /**
         * 読了日時.
         */
        public long reading { get; set; }

        /**
         * 読了日時.
         */
        public long readingA { get; set; }

        /**
         * 読了日時.
         */
        public int readingY { get; set; }

        /**
         * 読了日時.
         */
        public int readingM { get; set; }

        /**
         * 読了日時.
         */
        public int readingW { get; set; }

        /**
         * 読了日時.
         */
        public int readingD { get; set; }

        /**
         * 読了日時.
         */
        public int readingN { get; set; }

        /**
         * ダウンロード済.
         */
        public bool downloaded { get; set; }

        /**
         * ダウンロード日.
         */
        public long download { get; set; }

        /**
         * ダウンロード日.
         */
        public long downloadA { get; set; }

        /**
         * ダウンロード日.
         */
        public int downloadY { get; set; }

        /**
         * ダウンロード日.
         */
        public int downloadM { get; set; }

        /**
         * ダウンロード日.
         */
        public int downloadW { get; set; }

        /**
         * ダウンロード日.
         */
        public int downloadD { get; set; }

        /**
         * カレンダーの指定日時
         */
        public long preorder { get; set; }

        /// <summary>
        /// Companion to preorder; marge copies it from the other condition only while this
        /// instance's value is still 0.
        /// </summary>
        public long preorderA { get; set; }

        /**
         * カレンダーの指定数値
         */
        public int preorderY { get; set; }

        /**
         * カレンダーの指定数値
         */
        public int preorderM { get; set; }

        /**
         * カレンダーの指定数値
         */
        public int preorderW { get; set; }

        /**
         * カレンダーの指定数値
         */
        public int preorderD { get; set; }

        /**
         * カレンダーの指定数値
         */
        public int preorderN { get; set; }

        /**
         * 評価.
         */
        public int evaluation { get; set; }

        /**
         * 評価.
         */
        public int evalGT { get; set; }

        /**
         * 評価.
         */
        public int evalLT { get; set; }
        /**
         * タグ.
         */
        public string[] tag;
        /**
         * ジャンル.
         */
        public string[] genre;

        /**
         * 出版社.
         */
        public string[] publisher;

        /**
    	 * コンストラクタ
    	 */
        public SmartSearchConditionDetailWrapper()
        {
            // Zero is the "not set" marker for every numeric field. marge relies on it: any number
            // still 0 here is replaced by the other condition's value.
            this.purchase = 0;
            this.purchaseA = 0;
            this.purchaseY = 0;
            this.purchaseM = 0;
            this.purchaseW = 0;
            this.purchaseD = 0;
            // Null arrays mean "no entries"; strArrayMargeHelper treats null as length 0, so a
            // merge of two nulls stays null.
            this.author = null;
            this.title = null;
            this.shelf = null;
            this.type = 0;
            this.reading = 0;
            this.readingA = 0;
            this.readingY = 0;
            this.readingM = 0;
            this.readingW = 0;
            this.readingD = 0;
            this.readingN = 0;
            // false counts as unset, so after marge this flag becomes true if either condition had
            // it true.
            this.downloaded = false;
            this.download = 0;
            this.downloadA = 0;
            this.downloadY = 0;
            this.downloadM = 0;
            this.downloadW = 0;
            this.downloadD = 0;
            this.preorder = 0;
            this.preorderA = 0;
            this.preorderY = 0;
            this.preorderM = 0;
            this.preorderW = 0;
            this.preorderD = 0;
            this.preorderN = 0;
            // The three rating fields follow the same 0-means-unset rule as the date fields, so a
            // real rating of 0 cannot be told apart from "none".
            this.evaluation = 0;
            this.evalGT = 0;
            this.evalLT = 0;
            // Tag, genre and publisher lists start null and are joined, not overwritten, by marge.
            this.tag = null;
            this.genre = null;
            this.publisher = null;
        }

	    /// <summary>
	    /// Concatenates two possibly-null arrays into a new array, with the first array's items
	    /// first. It keeps duplicates and copies the element references as they are. For example,
	    /// {"a","b"} and {"c"} give {"a","b","c"}, and null with {"x"} gives a new {"x"}.
	    /// </summary>
	    public string[] strArrayMargeHelper(string[] strAr01, string[] strAr02)
	    {
	        // A null array counts as length 0, so a single null input still gets a copy of the
	        // other array.
	        int firstLength = (null != strAr01) ? strAr01.Length : 0;
	        int secondLength = (null != strAr02) ? strAr02.Length : 0;
	        // If both inputs are null or empty, the result is null rather than a zero-length
	        // array, which keeps the constructor's null "no entries" state.
	        if (0 == firstLength && 0 == secondLength)
	        {
	            return null;
	        }

	        // The result is sized exactly to both inputs, so the two loops together fill every
	        // slot.
	        string[] result = new string[firstLength + secondLength];
	        // A single write index is shared by both loops, so the second array continues where
	        // the first stopped; with lengths 2 and 1, it writes 0, 1, then 2.
	        int i = 0;
	        if (null != strAr01)
	        {
	            foreach (string s in strAr01)
	            {
	                result[i] = s;
	                i++;
	            }
	        }
	        // Each array is checked for null separately, because one side can be empty while the
	        // other has items.
	        if (null != strAr02)
	        {
	            foreach (string s in strAr02)
	            {
	                result[i] = s;
	                i++;
	            }
	        }
	        // The returned array is always newly allocated, so later changes to it do not affect
	        // either input array.
	        return result;
	    }

	    /// <summary>
	    /// Folds other into this instance, where this instance's values take priority. Every number
	    /// still 0 and the downloaded flag while false are taken from other. String lists are
	    /// concatenated with this instance's items first. other must not be null, because each of
	    /// its fields is read. Merging the same other twice leaves the numbers as they were after
	    /// the first merge but duplicates the list entries.
	    /// </summary>
	    public void marge(SmartSearchConditionDetailWrapper other)
	    {
	        // Worked case: this.purchase 0 and other.purchase 5 give 5, while this.purchase 7
	        // keeps 7 whatever other holds.
	        if (0 == this.purchase) this.purchase = other.purchase;
	        if (0 == this.purchaseA) this.purchaseA = other.purchaseA;
	        if (0 == this.purchaseY) this.purchaseY = other.purchaseY;
	        if (0 == this.purchaseM) this.purchaseM = other.purchaseM;
	        if (0 == this.purchaseW) this.purchaseW = other.purchaseW;
	        if (0 == this.purchaseD) this.purchaseD = other.purchaseD;
	        // Lists are joined rather than filled-if-empty, so author {"A"} merged with {"B"}
	        // becomes {"A","B"}.
	        this.author = strArrayMargeHelper(this.author, other.author);
	        this.title = strArrayMargeHelper(this.title, other.title);
	        this.shelf = strArrayMargeHelper(this.shelf, other.shelf);
	        // type follows the same rule, so a type of 0 in this instance is always overwritten by
	        // other's type.
	        if (0 == this.type) this.type = other.type;
	        if (0 == this.reading) this.reading = other.reading;
	        if (0 == this.readingA) this.readingA = other.readingA;
	        if (0 == this.readingY) this.readingY = other.readingY;
	        if (0 == this.readingM) this.readingM = other.readingM;
	        if (0 == this.readingW) this.readingW = other.readingW;
	        if (0 == this.readingD) this.readingD = other.readingD;
	        if (0 == this.readingN) this.readingN = other.readingN;
	        // Works as a logical OR: the flag stays true once either side is true.
	        if (!this.downloaded) this.downloaded = other.downloaded;
	        if (0 == this.download) this.download = other.download;
	        if (0 == this.downloadA) this.downloadA = other.downloadA;
	        if (0 == this.downloadY) this.downloadY = other.downloadY;
	        if (0 == this.downloadM) this.downloadM = other.downloadM;
	        if (0 == this.downloadW) this.downloadW = other.downloadW;
	        if (0 == this.downloadD) this.downloadD = other.downloadD;
	        if (0 == this.preorder) this.preorder = other.preorder;
	        if (0 == this.preorderA) this.preorderA = other.preorderA;
	        if (0 == this.preorderY) this.preorderY = other.preorderY;
	        if (0 == this.preorderM) this.preorderM = other.preorderM;
	        if (0 == this.preorderW) this.preorderW = other.preorderW;
	        if (0 == this.preorderD) this.preorderD = other.preorderD;
	        if (0 == this.preorderN) this.preorderN = other.preorderN;
	        // If other also holds 0, the field stays 0 and remains "unset" for a later merge.
	        if (0 == this.evaluation) this.evaluation = other.evaluation;
	        if (0 == this.evalGT) this.evalGT = other.evalGT;
	        if (0 == this.evalLT) this.evalLT = other.evalLT;
	        // The last three lists are merged the same way, and two empty sides leave the field
	        // null.
	        this.tag = strArrayMargeHelper(this.tag, other.tag);
	        this.genre = strArrayMargeHelper(this.genre, other.genre);
	        this.publisher = strArrayMargeHelper(this.publisher, other.publisher);
	    }

	    /// <summary>
	    /// Empty because the condition holds only numbers, flags and string arrays. The arrays are
	    /// not cleared on dispose.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Disposing leaves every condition field as it was, so a disposed condition can still be
	    /// merged or read.
	    /// </summary>
	    public void Dispose()
	    {
	        Dispose(true);
	        // Suppresses finalization; this has an effect only if a subclass declares a finalizer.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * スマート本棚検索条件を保持する.
     */
    public class SmartSearchConditionWrapper : CCommonWrapper, IDisposable
    {
        /**
         * 検索情報.
         */
        public SmartSearchConditionDetailWrapper condition { get; set; }

        /**
         * 項目リスト.
         */
        public CLI_SMART_SEARCH_CONDITION[] typeList { get; set; }

        /**
         * ANDorOR検索条件.
         */
        public bool isOrFlag { get; set; }

	    /// <summary>
	    /// Nothing to release. The nested condition is not disposed here, so its owner must dispose
	    /// it separately if needed.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Repeated calls have no effect and leave the condition, typeList and isOrFlag readable.
	    /// </summary>
	    public void Dispose()
	    {
	        // Calls the virtual method, so a subclass override runs first.
	        Dispose(true);
	        // No finalizer exists in this class, so this call only affects subclasses that add
	        // one.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * スマート本棚絞り込み情報を保持する.
     */
    public class SmartBookShelfStructureWrapper
    {
        /**
         * 作品ID.
         */
        public int bookId { get; set; }

        /**
         * 作品名.
         */
        public String titleName { get; set; }

        /**
         * セクション番号.
         */
        public int titleIndex { get; set; }

        /**
         * セクション表示順.
         */
        public int titleOrder { get; set; }

        /**
         * 購入順.
         */
        public String registName { get; set; }

        /**
         * セクション番号.
         */
        public int registIndex { get; set; }

        /**
         * セクション表示順.
         */
        public int registOrder { get; set; }

        /**
         * 読了順.
         */
        public String readingName { get; set; }

        /**
         * セクション番号.
         */
        public int readingIndex { get; set; }

        /**
         * セクション表示順.
         */
        public int readingOrder { get; set; }

        /**
         * 著者.
         */
        public String authorName { get; set; }

        /**
         * セクション番号.
         */
        public int authorIndex { get; set; }

        /**
         * セクション表示順.
         */
        public int authorOrder { get; set; }

    }

    /**
     * ライブラリプログラム連携/ビューア詳細情報を保持する.
     */
    public class LibraryProgramDetailWrapper : BookWrapper
    {
        /**
         * 作品種別ID.
         */
        public int dataType;

        /**
         * 購入日.
         */
        public long purchaseDate;

        /**
         * 最終日時
         */
        public long lastDatetime;

        /**
         * isbn.
         */
        public string isbn;

        /**
         * ジャンル.
         */
        public GenreWrapper[] genreArray;

        /**
         * 作品説明.
         */
        public string description;

        /**
         * ファイルサイズ.
         */
        public long fileSize;

	    /// <summary>
	    /// Override of BookWrapper's Dispose(bool), reached through the inherited public Dispose.
	    /// The fields added here are managed values and arrays, so nothing extra is released.
	    /// </summary>
	    [HandleProcessCorruptedStateExceptions]
	    protected override void Dispose(bool disposing)
	    {
	        // Both branches forward the same flag to the base, so the result matches a single
	        // base.Dispose(disposing) call. The base body is empty.
	        if (disposing)
	        {
	            base.Dispose(true);
	        }
	        else
	        {
	            base.Dispose(false);
	        }
	    }
    }

    /**
     * 蔵書情報を保持する.
     */
    public class PreferenceLibraryInformationWrapper : IDisposable
    {
        /**
         * 購入した作品数.
         */
        public int bougtBookCount;

        /**
         * 取り込み済み作品数.
         */
        public int importedBookCount;

        /**
         * プリインストール作品冊数.
         */
        public int preinstalledBookCount;

        /**
         * 総作品数.
         */
        public int totalBookCount;

        /**
         * 総作品ファイルサイズ.
         */
        public long totalFileSize;

	    /// <summary>
	    /// Nothing to release: the counts and total size are plain numbers.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// The totals remain readable after disposal, since nothing is reset.
	    /// </summary>
	    public void Dispose()
	    {
	        Dispose(true);
	        // Skips finalization for this instance; it has an effect only if a subclass adds a
	        // finalizer.
	        GC.SuppressFinalize(this);
	    }
    }

    /**
     * プリセットスマート本棚情報を保持する
     */
    public class PresetSmartBookShelfWrapper : CCommonWrapper, IDisposable
    {
        /**
         * 本棚名.
         */
        public string name;

        /**
         * 検索条件.
         */
        public string condition;

        /**
         * 連携用ID.
         */
        public string syncId;

        /**
         * 末尾データの表示先.
         */
        public int lastSection;

	    /// <summary>
	    /// Empty because the preset holds only strings and an int.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	    }

	    /// <summary>
	    /// Can be called any number of times without changing the preset's name, condition, syncId
	    /// or lastSection.
	    /// </summary>
	    public void Dispose()
	    {
	        // Calls the virtual method, so a subclass's cleanup, if any, runs here.
	        Dispose(true);
	        // No finalizer is declared here, so this suppression only matters for subclasses that
	        // add one.
	        GC.SuppressFinalize(this);
	    }
    }
}
