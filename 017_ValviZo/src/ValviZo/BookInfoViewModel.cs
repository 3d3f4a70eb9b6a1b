/*
 * Backs a book information dialog. It reads the library record for one book id and exposes the
 * book's description, genre, authors, size, format and rating for binding. It also offers commands
 * that open store, search, tweet and lookup pages or a review dialog. The constructor loads the
 * library detail synchronously, then starts a thread pool task that looks for a matching store
 * record; when one is found, that task raises Thumbnail so the view reads it again. The thumbnail
 * comes from a local file, from the store URL, or from a first-page render requested through the
 * viewer SDK, whose result arrives through OnPageRendrerComplete into FirstPageThumbnail.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GarbeLia.Two.ViewModel;
using ViewerSDK;
using Info.GarbeLia.Database;
using CommonServiceLocator;
using System.Windows.Threading;

namespace ValviZo {
    public partial class BookInfoViewModel : ViewModelBase {
        public ViewerWindow.ViewerWindowViewModel ViewerViewModel;
        public int _bookId;
        private string contentFilePath;
        private Dispatcher _dispatcher;
        protected CancellationTokenSource _getStoreDetailCancel;
        private LibraryProgramDetailWrapper _bookDetail;
        private ProgramWrapper _storeDetail;
        private int _thumbnailWidth;
        private int _thumbnailHeight;
        private ImageSource _firstPageThumbnail;
        /// <summary>
        /// AuthorList uses the first character of this value as the separator when it splits author
        /// strings.
        /// </summary>
        private string twitterMessage = ResourceLocator.us(1043355300);
        /// <summary>
        /// -1 means no rating is cached yet; the Rate getter treats any negative value this way.
        /// </summary>
        private long _rate = -1;
        private bool _isRate;

        public BookInfoViewModel(string contentFilePath, int bookId, bool isRate, ViewerWindow.ViewerWindowViewModel vwvm,Dispatcher dispatcher) {
            // Thumbnail size in pixels. The width controls image decoding, and both values are
            // sent with the first-page render request.
            this._thumbnailWidth = 195;
            this._thumbnailHeight = 273;
            this.contentFilePath = contentFilePath;
            this._bookId = bookId;
            this.IsRate = isRate;
            this.ViewerViewModel = vwvm;
            this._dispatcher = dispatcher;

            // BookDetail has to be set before Init runs, because the background lookup and most
            // getters read it, so Init is called last.
            this.BookDetail = ViewModelLocator.GetViewerLibraryRepository().GetLibraryProgramDetail(this._bookId);
            this.Init();
        }

        public void Init() {
            // Each call creates a new token source. GetStoreDetail never checks the token, so
            // cancelling it only stops the task if the task has not started yet.
            this._getStoreDetailCancel = new CancellationTokenSource();
            // TaskScheduler.Default runs GetStoreDetail on a thread pool thread, so StoreDetail is
            // written, and the Thumbnail change raised, off the UI thread.
            Task.Factory.StartNew(GetStoreDetail, this._getStoreDetailCancel.Token, TaskCreationOptions.None, TaskScheduler.Default);
        }

        /// <summary>
        /// 書籍詳細情報
        /// </summary>
        public LibraryProgramDetailWrapper BookDetail {
            get {
                return _bookDetail;
            }
            set {
                _bookDetail = value;
            }
        }

        /// <summary>
        /// 書籍詳細情報
        /// </summary>
        public ProgramWrapper StoreDetail {
            get {
                return _storeDetail;
            }
            set {
                _storeDetail = value;
            }
        }

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public ImageSource Thumbnail {
            // Sources are tried in this order: the local thumbnail file if BookDetail has a path,
            // then the store thumbnail URL once GetStoreDetail has found a record, and otherwise
            // no image while a first-page render is requested. BookDetail is read here without a
            // null check.
            get {
                ImageSource image = null;
                if (string.IsNullOrEmpty(this.BookDetail.thumbnailPath)) {
                    if (this.StoreDetail != null) {
                        Uri url = new Uri(StoreDetail.thumbnailUrl);
                        image = CreateImage(url, _thumbnailWidth);
                    } else {
                        // The render is requested only when the viewer model reports IsMaxUpdate;
                        // otherwise the getter returns null and waits to be read again later.
                        if (ViewerViewModel.IsMaxUpdate) {
                            //ダウンロード画像までダウンロードされていない場合がある為　ないならViewerにお願いしてダウンロードしていく
                            ViewerSdk.SendRequestPageImage(0, _thumbnailWidth, _thumbnailHeight, (int)PageRenderType.REQUEST_PAGE_THUMBNAIL, 0);
                        }
                    }
                } else {
                    //読込中にダウンロードされたサムネイル画像を開くとファイルロックがかかる
                    image = Dalneto.Utils.Media.Imaging.ImageFactory.CreateUnlockedLocalThumbnail(this.BookDetail.thumbnailPath, _thumbnailWidth);
                }

                // FirstPageThumbnail is cleared whenever no image was produced, so a null result
                // also resets any page rendered earlier; a render requested above can set it again
                // later through OnPageRendrerComplete.
                if (image == null)
                    this.FirstPageThumbnail = null;

                return image;
            }
        }

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public ImageSource FirstPageThumbnail {
            get {
                return _firstPageThumbnail;
            }
            set {
                // Unlike Thumbnail, this property raises a change on every set, so the view
                // updates when the render callback arrives.
                _firstPageThumbnail = value;
                RaisePropertyChanged(() => FirstPageThumbnail);
            }
        }

        /// <summary>
        /// 本文
        /// </summary>
        public string Description {
            get {
                if (BookDetail == null) {
                    return null;
                }
                return BookDetail.description;
            }
        }

        /// <summary>
        /// ジャンル
        /// </summary>
        public string Genre {
            get {
                if (BookDetail == null) {
                    // A null BookDetail or an empty genre array gives an empty string; otherwise
                    // only the first genre's name is shown.
                    return string.Empty;
                }
                if (BookDetail.genreArray.Length == 0) {
                    return string.Empty;
                }
                return BookDetail.genreArray[0].name;
            }
        }

        /// <summary>
        /// 作者リスト
        /// </summary>
        public List<string> AuthorList {
            get {
                if (this.BookDetail == null)
                    return new List<string>();

                // Example: an author value "A", then the separator character, then "B" gives ["A",
                // "B"]. An empty author gives a list holding one empty string, and a null
                // BookDetail gives an empty list.
                string[] authorArray = this.BookDetail.author.Split(twitterMessage[0]);
                List<string> listBack = new List<string>();
                listBack.AddRange(authorArray);
                return listBack;
            }
        }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long FileSize {
            get {
                if (BookDetail == null) {
                    return 0;
                }
                return BookDetail.fileSize;
            }
        }


        /// <summary>
        /// 形式
        /// </summary>
        public string DataFormat {
            get {

                if (BookDetail == null) {
                    return string.Empty;
                }

                // Codes 1 to 7 map directly to display values, with 1 and 7 sharing one value and
                // 4 and 6 sharing another. Any other code falls back to the open book's format as
                // reported by the viewer.
                int ftype = BookDetail.format;
                var format = string.Empty;
                switch (ftype) {
                    case 1:
                        format = ResourceLocator.us(1043355308);
                        break;
                    case 2:
                        format = ResourceLocator.us(1043355265);
                        break;
                    case 3:
                        format = ResourceLocator.us(1043355278);
                        break;
                    case 4:
                    case 6:
                        format = ResourceLocator.us(1043355284);
                        break;
                    case 5:
                        format = ResourceLocator.us(1043355489);
                        break;
                    case 7:
                        format = ResourceLocator.us(1043355308);
                        break;

                    default:
                        // Example: format 0 with the viewer reporting EPUB gives the same value as
                        // code 3. MANGA matches code 1, MSOFFICE code 2, PDF code 4 and TEXT code
                        // 5. A viewer format not listed here leaves the empty string.
                        var bookFormat = (BookFormatCode)ViewerViewModel.GetBookFormat();
                        switch (bookFormat) {
                            case BookFormatCode.EPUB:
                                format = ResourceLocator.us(1043355278);
                                break;
                            case BookFormatCode.MANGA:
                                format = ResourceLocator.us(1043355308);
                                break;
                            case BookFormatCode.MSOFFICE:
                                format = ResourceLocator.us(1043355265);
                                break;
                            case BookFormatCode.PDF:
                                format = ResourceLocator.us(1043355284);
                                break;
                            case BookFormatCode.TEXT:
                                format = ResourceLocator.us(1043355489);
                                break;
                            case BookFormatCode.WALKER_COMIC:
                                format = ResourceLocator.us(1043355503);
                                break;
                            default:
                                break;
                        }
                        break;
                }

                return format;
            }
        }

        public long Rate {
            // The setter reloads the stored rating for the book's item id into _rate and raises a
            // change, so later reads return that cached value.
            set {
                string book_uuid = ViewModelLocator.GetViewerCommonRepository().GetItemId(this._bookId);
                this._rate = ViewModelLocator.GetViewerRepository().GetBookRating(book_uuid);
                this.RaisePropertyChanged(() => this.Rate);
            }
            get {
                // While nothing is cached, each read queries the repository again and does not
                // store the result.
                if (this._rate < 0) {
                    //レートを読み込み
                    string book_uuid = ViewModelLocator.GetViewerCommonRepository().GetItemId(this._bookId);
                    return ViewModelLocator.GetViewerRepository().GetBookRating(book_uuid);
                }
                return this._rate;
            }
        }

        public bool IsRate {
            get { return this._isRate; }
            set { this._isRate = value; }
        }

        /// <summary>
        /// ツイート可能か
        /// </summary>
        public bool IsEnableTwitter {
            get {
                // This flag and the three after it each pass straight through to a LicenseChecker
                // call, made again on every read.
                return LicenseChecker.cld();
            }
        }
        /// <summary>
        /// 評価を行えるか
        /// </summary>
        public bool IsEnableRate {
            get {
                return LicenseChecker.ckg();
            }
        }
        /// <summary>
        /// 関連リンク
        /// </summary>
        public bool IsEnableLink {
            get {
                return LicenseChecker.clc();
            }
        }

        /// <summary>
        /// ファイルサイズの表示フラグ
        /// </summary>
        public bool IsFileSize {
            get {
                return LicenseChecker.ckx();
            }
        }

        #region ストア間連携 情報表示 取得処理

        /// <summary>
        /// 自サーバーの情報を取得
        /// </summary>
        private void GetStoreDetail() {
            try {
                // Despite its name, this local holds the book's item id, which is compared below
                // with each store record's first item.
                string contentFilePath = ViewModelLocator.GetViewerCommonRepository().GetItemId(this._bookId);
                string iuuid = ViewModelLocator.GetViewerCommonRepository().GetViewerLanguage(this._bookId);
                // Bibliography records are fetched using the value GetViewerLanguage returns for
                // this book.
                var bookArray = ViewModelLocator.GetViewerRepository().GetBibliography(iuuid);
                foreach (ProgramWrapper book in bookArray) {
                    // The first record whose first item id matches is taken, using a
                    // culture-sensitive comparison.
                    if (contentFilePath.Equals(book.itemArray[0].itemId, System.StringComparison.CurrentCulture)) {
                        this.StoreDetail = book;
                        // Raising Thumbnail makes the view read it again, and it now picks the
                        // store URL when there is no local thumbnail path.
                        this.RaisePropertyChanged(() => this.Thumbnail);
                        break;
                    }
                }
            } catch (System.Exception) {
                /*　なにもしない　*/
            }
        }
        #endregion  //ストア間連携 情報表示 取得処理


        #region Command
        private ICommand showStorePageCommand;
        /// <summary>
        /// 関連リンクコマンド
        /// </summary>
        public ICommand ShowStorePageCommand {
            get {
                // Each command is created on its first read and then cached, so bindings always
                // get the same instance.
                return this.showStorePageCommand ?? (this.showStorePageCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowStorePage();
                                                               }));
            }
        }
        void ShowStorePage() {
            // Opens the store for the book's item id.
            WindowHelper.GoToStoreWithNextTitle(ViewModelLocator.GetViewerCommonRepository().GetItemId(this._bookId), true);
        }

        private RelayCommand<string> showAuthorSortCommand;
        /// <summary>
        /// 作者リンクコマンド
        /// </summary>
        public RelayCommand<string> ShowAuthorSortCommand {
            get {
                return this.showAuthorSortCommand ?? (this.showAuthorSortCommand = new RelayCommand<string>(
                                                               delegate(string author) {
                                                                   this.ShowAuthorSort(author);
                                                               }));
            }
        }
        void ShowAuthorSort(string author) {
            // The author search leaves the publisher empty and the publisher search does the
            // reverse, so ShowSearch builds one URL shape for both.
            this.ShowSearch(author, string.Empty);
        }

        private ICommand showPublisherSortCommand;
        /// <summary>
        /// 出版社リンクコマンド
        /// </summary>
        public ICommand ShowPublisherSortCommand {
            get {
                return this.showPublisherSortCommand ?? (this.showPublisherSortCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowPublisherSort();
                                                               }));
            }
        }
        void ShowPublisherSort() {
            // BookDetail is read without a null check, and a null publisher makes
            // Uri.EscapeDataString in ShowSearch throw.
            string publisher = this.BookDetail.publisher;
            this.ShowSearch(string.Empty, publisher);
        }

        private ICommand showGenreSortCommand;
        /// <summary>
        /// ジャンルリンクコマンド
        /// </summary>
        public ICommand ShowGenreSortCommand {
            get {
                return this.showGenreSortCommand ?? (this.showGenreSortCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowGenreSort();
                                                               }));
            }
        }
        void ShowGenreSort() {
        }

        private ICommand showReviewCommand;
        /// <summary>
        /// レビュー投稿コマンド
        /// </summary>
        public ICommand ShowReviewCommand {
            get {
                return this.showReviewCommand ?? (this.showReviewCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowReview();
                                                               }));
            }
        }
        void ShowReview() {
            // Each call creates a new review model for this book and gives it to the viewer's
            // BookInfoReviewDialog, passing this instance along.
            this.ViewerViewModel.BookInfoReviewDialog = new BookInfoReviewViewModel(_bookId, ViewerViewModel, this);
        }

        private ICommand showTwieetCommand;
        /// <summary>
        /// ツイートコマンド
        /// </summary>
        public ICommand ShowTwieetCommand {
            get {
                return this.showTwieetCommand ?? (this.showTwieetCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowTwieet();
                                                               }));
            }
        }
        void ShowTwieet() {
            // GetViewerPath provides the title text used in the message.
            string title = ViewModelLocator.GetViewerCommonRepository().GetViewerPath(this._bookId);
            // Titles longer than 40 characters are cut to their first 40 and followed by a suffix
            // value; a 45-character title becomes 40 characters plus the suffix.
            if (title.Length > 40)
                title = title.Remove(40) + ResourceLocator.us(1043355086);
            // The title and two LicenseChecker values fill the placeholders of the format value.
            string message = string.Format(ResourceLocator.us(1043355093), title, LicenseChecker.pa(), LicenseChecker.pb());

            //購入書籍の場合、シリアルNo.ツイートする
            string book_uuid = ViewModelLocator.GetViewerCommonRepository().GetItemId(this._bookId);
            if (!string.IsNullOrEmpty(book_uuid)) {
                // The store detail URL, after a separator value, is added only for books with a
                // non-empty item id.
                string serialNo = ViewModelLocator.GetViewerRepository().GetStoreItemDetailUrl(book_uuid);
                message += ResourceLocator.us(1043355060) + serialNo;
            }

            //以下 UTF文字列と数値文字参照が文字化けする為 フォールバック処理
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(message);
            message = Encoding.UTF8.GetString(utf8Bytes);
            // Percent-encodes the whole message so that spaces, ampersands and non-ASCII
            // characters are carried inside the URL as data.
            message = Uri.EscapeDataString(message);

            // The escaped message is appended to the result of LicenseChecker.pd(), and the
            // combined string is opened in the browser.
            BrowserLauncher.OpenInBrowser(LicenseChecker.pd() + message);
        }

        private ICommand showWikiCommand;
        /// <summary>
        /// Wikiコマンド
        /// </summary>
        public ICommand ShowWikiCommand {
            get {
                return this.showWikiCommand ?? (this.showWikiCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.ShowWki();
                                                               }));
            }
        }
        void ShowWki() {
            // The title is passed on under this local name; a blank or whitespace title returns
            // without running the script.
            string author = this.BookDetail.title;
            if (string.IsNullOrWhiteSpace(author)) {
                return;
            }

            try {
                //あくまで書名での検索が主な為、タイトルをハンドオーバー
                ScriptRunner.GetTextFunction().Exec(ResourceLocator.us(1043355456), author);
            } catch (ScriptExecException) {
            }
        }

        private ICommand cancelCommand;
        /// <summary>
        /// Cancelコマンド
        /// </summary>
        public ICommand CancelCommand {
            get {
                return this.cancelCommand ?? (this.cancelCommand = new RelayCommand3(
                                                               delegate() {
                                                                   this.Cancel();
                                                               }));
            }
        }
        void Cancel() {
            // The dialog is closed first, and only then is the parent window's active state
            // changed.
            this.ViewerViewModel.CloseBookInfoDialog();
            this.ViewerViewModel._parent.ChangeActiveWindow(false);
        }
        #endregion



        /// <summary>
        /// 検索画面を表示するコマンド
        /// </summary>
        /// <param name="author"></param>
        /// <param name="publisher"></param>
        public void ShowSearch(string author, string publisher, bool hasEbook = true) {
            // Author and publisher are escaped separately, so an empty argument adds an empty
            // value, while a null argument makes EscapeDataString throw ArgumentNullException.
            BrowserLauncher.OpenInBrowser(ResourceLocator.us(1043355469) + Uri.EscapeDataString(author) + ResourceLocator.us(1043355621) + Uri.EscapeDataString(publisher));
        }


        /// <summary>
        /// 著書情報画像描画コールバック関数
        /// </summary>
        /// <param name="pageImage"></param>
        /// <param name="pageNum"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="type"></param>
        /// <param name="annotationId"></param>
        public void OnPageRendrerComplete(BitmapSource pageImage, int pageNum, int width, int height, int type, int annotationId) {

            // Only thumbnail renders are handled. The request made in Thumbnail uses this same
            // type, and any other type is ignored.
            PageRenderType requestImageType = (PageRenderType)type;
            switch (requestImageType) {
                case PageRenderType.REQUEST_PAGE_THUMBNAIL:
                    // サムネイル
                    this.FirstPageThumbnail = pageImage;
                    break;
                default:
                    break;
            }
        }

        #region 画像生成
        /// <summary>
        /// 画像を生成する
        /// </summary>
        private ImageSource CreateImage(Uri uri, int decodePixelWidth) {
            if (uri == null) {
                return null;
            }

            BitmapImage image = new BitmapImage();
            try {
                image.BeginInit();
                // DecodePixelWidth decodes the image at the given width, 195 here, and scales the
                // height to keep the aspect ratio, which keeps the bitmap small in memory.
                image.DecodePixelWidth = decodePixelWidth;
                image.UriSource = uri;
                // OnLoad keeps the decoded image in memory once it has loaded, so later reads do
                // not go back to the source.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            } catch (Exception) {
                return null;
            }
            return image;
        }
        #endregion

        /// <summary>
        /// 著書情報を表示しても良い状態か確認し、書籍情報を返送する
        /// </summary>
        /// <param name="contentFilePath"></param>
        /// <param name="isRate"></param>
        /// <returns></returns>
        public static int AllowToShowBookInfo(string contentFilePath, out bool isRate) {
            // -1 is returned when LicenseChecker.clt() is false, and rating is then switched off
            // as well.
            var bookid = -1;

            if (!LicenseChecker.clt()) {
                isRate = false;
                return bookid;
            }
            bookid = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(contentFilePath);
            var type = (CLI_LOCAL_PURCHASE_TYPE)ViewModelLocator.GetViewerLibraryRepository().GetPurchaseDeviceType(bookid);
            // Album, album magazine and serial purchases switch rating off; every other purchase
            // type switches it on.
            if (type == CLI_LOCAL_PURCHASE_TYPE.TYPE_ALBUM || type == CLI_LOCAL_PURCHASE_TYPE.TYPE_ALBUM_MAGAZINE || type == CLI_LOCAL_PURCHASE_TYPE.TYPE_SERIAL) {
                isRate = false;
            } else {
                isRate = true;
            }
            return bookid;
        }
    }
}
