namespace GarbeLia.Core.Viewer.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarbeLia.Core.Viewer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべてのリソース調べの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   注釈 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Annotate {
            get {
                return ResourceManager.GetString("Annotate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈線 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotateLine {
            get {
                return ResourceManager.GetString("AnnotateLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈マーキング に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotateWithComment {
            get {
                return ResourceManager.GetString("AnnotateWithComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。入力された文字数が3000文字を超えています。文字数を3000文　字以下にしてください。 に類似しています。
        /// </summary>
        public static string AnnotationCommentLimit {
            get {
                return ResourceManager.GetString("AnnotationCommentLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈マーキングカラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotationCommentMarkColor {
            get {
                return ResourceManager.GetString("AnnotationCommentMarkColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈マーキングピンの種類 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotationCommentMarkType {
            get {
                return ResourceManager.GetString("AnnotationCommentMarkType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在の注釈のピンの種類 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotationCommentMarkTypeOfCurrent {
            get {
                return ResourceManager.GetString("AnnotationCommentMarkTypeOfCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最後の注釈のピンの種類 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AnnotationCommentMarkTypeOfLatest {
            get {
                return ResourceManager.GetString("AnnotationCommentMarkTypeOfLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。起動に失敗しました。 に類似しています。
        /// </summary>
        public static string AppInitError {
            get {
                return ResourceManager.GetString("AppInitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。すでに起動しています。 に類似しています。
        /// </summary>
        public static string AppLaunchDuplicated {
            get {
                return ResourceManager.GetString("AppLaunchDuplicated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。すでに起動しています。
        ///PCのタスクバー上のアイコンから目的のコンテンツを起動してください。 に類似しています。
        /// </summary>
        public static string AppRunning {
            get {
                return ResourceManager.GetString("AppRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   しおり に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Bookmark {
            get {
                return ResourceManager.GetString("Bookmark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。しおりを追加しました に類似しています。
        /// </summary>
        public static string BookmarkAdded {
            get {
                return ResourceManager.GetString("BookmarkAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   しおりの追加/削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BookmarkAddOrDel {
            get {
                return ResourceManager.GetString("BookmarkAddOrDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。しおりを追加/削除 Ctrl + B に類似しています。
        /// </summary>
        public static string BookmarkAddOrDelCtrlB {
            get {
                return ResourceManager.GetString("BookmarkAddOrDelCtrlB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   しおりの削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BookmarkDelete {
            get {
                return ResourceManager.GetString("BookmarkDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   しおり一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BookmarkList {
            get {
                return ResourceManager.GetString("BookmarkList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   広 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Broad {
            get {
                return ResourceManager.GetString("Broad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。キャンセル に類似しています。
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。閉じる (ESC または Shift + Q) に類似しています。
        /// </summary>
        public static string CloseChar {
            get {
                return ResourceManager.GetString("CloseChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ウィンドウを閉じる に類似しています。
        /// </summary>
        public static string CloseWindow {
            get {
                return ResourceManager.GetString("CloseWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コメント追加・編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CommentEdit {
            get {
                return ResourceManager.GetString("CommentEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   目次 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Contents {
            get {
                return ResourceManager.GetString("Contents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   目次としおり に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ContentsAndBookmark {
            get {
                return ResourceManager.GetString("ContentsAndBookmark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   目次としおり一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ContentsAndBookmarkList {
            get {
                return ResourceManager.GetString("ContentsAndBookmarkList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。続ける に類似しています。
        /// </summary>
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コピー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在の倍率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CurrentMagnification {
            get {
                return ResourceManager.GetString("CurrentMagnification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DeleteBookmark {
            get {
                return ResourceManager.GetString("DeleteBookmark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ページの影の表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DisplayPageShadow {
            get {
                return ResourceManager.GetString("DisplayPageShadow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DisplaySetting {
            get {
                return ResourceManager.GetString("DisplaySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ダウンロードに失敗しました。 に類似しています。
        /// </summary>
        public static string DownloadFailed {
            get {
                return ResourceManager.GetString("DownloadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ダウンロード中です。このまましばらくお待ちください。 に類似しています。
        /// </summary>
        public static string DownloadingEbook {
            get {
                return ResourceManager.GetString("DownloadingEbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。閲覧できないため、ご利用いただけません。 に類似しています。
        /// </summary>
        public static string ErrorCannotOpenEbook {
            get {
                return ResourceManager.GetString("ErrorCannotOpenEbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        ///このコンテンツはＰＣでの閲覧が許可されていないため閲覧できません。
        /// に類似しています。
        /// </summary>
        public static string ErrorCannotReadOnPC {
            get {
                return ResourceManager.GetString("ErrorCannotReadOnPC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。
        ///ブラウザの既定の設定がありません。
        ///お手数ですがブラウザの設定を行ってください。
        /// に類似しています。
        /// </summary>
        public static string ErrorDefaultBrowserNotFound {
            get {
                return ResourceManager.GetString("ErrorDefaultBrowserNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。選択されたファイルをビューワで閲覧する事はできません。 に類似しています。
        /// </summary>
        public static string ErrorEbookCanNotOpenBook {
            get {
                return ResourceManager.GetString("ErrorEbookCanNotOpenBook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。エラーではありませんが、都合によりこのコンテンツはＤＬできません。 に類似しています。
        /// </summary>
        public static string ErrorEbookIDNotPresent {
            get {
                return ResourceManager.GetString("ErrorEbookIDNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。指定された電子書籍が見つかりません。 に類似しています。
        /// </summary>
        public static string ErrorEbookNotFound {
            get {
                return ResourceManager.GetString("ErrorEbookNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ファイル形式が正しくありません。 に類似しています。
        /// </summary>
        public static string ErrorInvalidEbookFormat {
            get {
                return ResourceManager.GetString("ErrorInvalidEbookFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログイン処理中にエラーが発生しました。 に類似しています。
        /// </summary>
        public static string ErrorLoginDoing {
            get {
                return ResourceManager.GetString("ErrorLoginDoing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。電子書籍ビューワの場合、ズーム機能は利用できません。 に類似しています。
        /// </summary>
        public static string ErrorNotSupportTraceZoom {
            get {
                return ResourceManager.GetString("ErrorNotSupportTraceZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。未知の形式のファイルです。 に類似しています。
        /// </summary>
        public static string ErrorUnknownEbookFormat {
            get {
                return ResourceManager.GetString("ErrorUnknownEbookFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。サポートしていないファイル形式です。 に類似しています。
        /// </summary>
        public static string ErrorUnsupportedEbookVersion {
            get {
                return ResourceManager.GetString("ErrorUnsupportedEbookVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   文字サイズ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ページの移動履歴を元のページへ戻す に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HistoryBack {
            get {
                return ResourceManager.GetString("HistoryBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。Internal Error. に類似しています。
        /// </summary>
        public static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンス情報に誤りがあります。
        ///ライセンス情報を確認してください。 に類似しています。
        /// </summary>
        public static string InvalidLicense {
            get {
                return ResourceManager.GetString("InvalidLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンスエラー に類似しています。
        /// </summary>
        public static string LicenseError {
            get {
                return ResourceManager.GetString("LicenseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンスが取得できませんでした。
        ///サーバーとの通信上発生したエラーが考えられます。 に類似しています。
        /// </summary>
        public static string LicenseErrorCannotProvide {
            get {
                return ResourceManager.GetString("LicenseErrorCannotProvide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンスのフォーマットが不正です。
        ///サーバーとの通信上発生したエラーが考えられます。 に類似しています。
        /// </summary>
        public static string LicenseErrorInvalidFormat {
            get {
                return ResourceManager.GetString("LicenseErrorInvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンスが一致しないため、ライセンス取得に失敗しました。です。 に類似しています。
        /// </summary>
        public static string LicenseErrorLimit {
            get {
                return ResourceManager.GetString("LicenseErrorLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンスが存在しません。ライセンス認証を行ってください。 に類似しています。
        /// </summary>
        public static string LicenseNotFound {
            get {
                return ResourceManager.GetString("LicenseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LineSpace {
            get {
                return ResourceManager.GetString("LineSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログイン に類似しています。
        /// </summary>
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログイン処理をキャンセルしました。 に類似しています。
        /// </summary>
        public static string LoginCancelled {
            get {
                return ResourceManager.GetString("LoginCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログイン中 に類似しています。
        /// </summary>
        public static string LoginDoing {
            get {
                return ResourceManager.GetString("LoginDoing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログインに失敗しました。 に類似しています。
        /// </summary>
        public static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。最新版のライセンスの取得を行うためログインして下さい。 に類似しています。
        /// </summary>
        public static string LoginRequired {
            get {
                return ResourceManager.GetString("LoginRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログアウト に類似しています。
        /// </summary>
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログアウト中 に類似しています。
        /// </summary>
        public static string LogoutDoing {
            get {
                return ResourceManager.GetString("LogoutDoing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ログアウトに失敗しました。 に類似しています。
        /// </summary>
        public static string LogoutFailed {
            get {
                return ResourceManager.GetString("LogoutFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。マシン数が上限に達しています。
        ///お使いのマシンをマシンリストより削除してください。 に類似しています。
        /// </summary>
        public static string MachineLimitReached {
            get {
                return ResourceManager.GetString("MachineLimitReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。認証に失敗しました。もう一度ログインしてください。 に類似しています。
        /// </summary>
        public static string MachineRegisterFailed {
            get {
                return ResourceManager.GetString("MachineRegisterFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ライセンス認証中 に類似しています。
        /// </summary>
        public static string MachineRegistering {
            get {
                return ResourceManager.GetString("MachineRegistering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。このマシンは登録済みです。別のマシンを解除してください。 に類似しています。
        /// </summary>
        public static string MachineUnregisterRequired {
            get {
                return ResourceManager.GetString("MachineUnregisterRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メールアドレス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Mailaddress {
            get {
                return ResourceManager.GetString("Mailaddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。メールアドレスが未入力です。 に類似しています。
        /// </summary>
        public static string MailaddressRequired {
            get {
                return ResourceManager.GetString("MailaddressRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   余白量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Margin {
            get {
                return ResourceManager.GetString("Margin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   大 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MarginSizeLaege {
            get {
                return ResourceManager.GetString("MarginSizeLaege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MarginSizeMedium {
            get {
                return ResourceManager.GetString("MarginSizeMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   小 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MarginSizeSmall {
            get {
                return ResourceManager.GetString("MarginSizeSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マーキング に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Mark {
            get {
                return ResourceManager.GetString("Mark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。再表示する に類似しています。
        /// </summary>
        public static string MaximizeWindow {
            get {
                return ResourceManager.GetString("MaximizeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Middle {
            get {
                return ResourceManager.GetString("Middle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。最小化する に類似しています。
        /// </summary>
        public static string MinimizeWindow {
            get {
                return ResourceManager.GetString("MinimizeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次のアンカーへ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MoveNextAnchor {
            get {
                return ResourceManager.GetString("MoveNextAnchor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前のアンカーへ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MovePreviousAnchor {
            get {
                return ResourceManager.GetString("MovePreviousAnchor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   狭 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Narrow {
            get {
                return ResourceManager.GetString("Narrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。次へ (右キー または W) に類似しています。
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。いいえ に類似しています。
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   しおりがありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NoBookmarkSetted {
            get {
                return ResourceManager.GetString("NoBookmarkSetted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈がありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NoMarkSetted {
            get {
                return ResourceManager.GetString("NoMarkSetted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。無し に類似しています。
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ページ番号無し に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NoPageNum {
            get {
                return ResourceManager.GetString("NoPageNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   目次がありません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NoTableOfContentsSetted {
            get {
                return ResourceManager.GetString("NoTableOfContentsSetted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無題 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NoTitle {
            get {
                return ResourceManager.GetString("NoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ロード中... に類似しています。
        /// </summary>
        public static string NowLoading {
            get {
                return ResourceManager.GetString("NowLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   その他設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherSetting {
            get {
                return ResourceManager.GetString("OtherSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示レイアウト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PageLayout {
            get {
                return ResourceManager.GetString("PageLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示倍率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PageScale {
            get {
                return ResourceManager.GetString("PageScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ページめくり方式 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PageTransition {
            get {
                return ResourceManager.GetString("PageTransition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。パスワード に類似しています。
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。パスワードが未入力です。 に類似しています。
        /// </summary>
        public static string PasswordRequired {
            get {
                return ResourceManager.GetString("PasswordRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。戻る (左キー または Q) に類似しています。
        /// </summary>
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   注釈取消 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RemoveAnnotation {
            get {
                return ResourceManager.GetString("RemoveAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   言語設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RestLang {
            get {
                return ResourceManager.GetString("RestLang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   元に戻す に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RestoreFullScreen {
            get {
                return ResourceManager.GetString("RestoreFullScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。元に戻す に類似しています。
        /// </summary>
        public static string RestoreWindow {
            get {
                return ResourceManager.GetString("RestoreWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローリング に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Roll {
            get {
                return ResourceManager.GetString("Roll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スクロール に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Scroll {
            get {
                return ResourceManager.GetString("Scroll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。検索 (Ctrl + F) に類似しています。
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この言葉を辞書で検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDictionary {
            get {
                return ResourceManager.GetString("SearchDictionary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   電子書籍内を検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchInTheBook {
            get {
                return ResourceManager.GetString("SearchInTheBook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この言葉をWEB検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchWeb {
            get {
                return ResourceManager.GetString("SearchWeb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この言葉をWIKI検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchWiki {
            get {
                return ResourceManager.GetString("SearchWiki", resourceCulture);
            }
        }
        
        /// <summary>
        ///   綴じ方向 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingBindingDirection {
            get {
                return ResourceManager.GetString("SettingBindingDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingDisplay {
            get {
                return ResourceManager.GetString("SettingDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タイトルとページ数を表示する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingShowTitleAndPageNo {
            get {
                return ResourceManager.GetString("SettingShowTitleAndPageNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ノンブル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowNombre {
            get {
                return ResourceManager.GetString("ShowNombre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スライド に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Slide {
            get {
                return ResourceManager.GetString("Slide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   見開き に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Spread {
            get {
                return ResourceManager.GetString("Spread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   見開き画面のカラー変更 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorChange {
            get {
                return ResourceManager.GetString("SpreadColorChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern1 {
            get {
                return ResourceManager.GetString("SpreadColorPattern1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern2 {
            get {
                return ResourceManager.GetString("SpreadColorPattern2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン３ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern3 {
            get {
                return ResourceManager.GetString("SpreadColorPattern3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン４ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern4 {
            get {
                return ResourceManager.GetString("SpreadColorPattern4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン５ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern5 {
            get {
                return ResourceManager.GetString("SpreadColorPattern5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パターン６ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPattern6 {
            get {
                return ResourceManager.GetString("SpreadColorPattern6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在のパターン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPatternOfCurrent {
            get {
                return ResourceManager.GetString("SpreadColorPatternOfCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前回のパターン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadColorPatternOfLatest {
            get {
                return ResourceManager.GetString("SpreadColorPatternOfLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ラインに切り替える に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadSwitchToLine {
            get {
                return ResourceManager.GetString("SpreadSwitchToLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マークに切り替える に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SpreadSwitchToMark {
            get {
                return ResourceManager.GetString("SpreadSwitchToMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   左右 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextDirectionLeftToRight {
            get {
                return ResourceManager.GetString("TextDirectionLeftToRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上下 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TextDirectionTopToBottom {
            get {
                return ResourceManager.GetString("TextDirectionTopToBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。試用期限は本日までです に類似しています。
        /// </summary>
        public static string TrialMessage {
            get {
                return ResourceManager.GetString("TrialMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。解除 に類似しています。
        /// </summary>
        public static string Unregister {
            get {
                return ResourceManager.GetString("Unregister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ハードウェアアクセラレーションを使用する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UseHardwareAcceleration {
            get {
                return ResourceManager.GetString("UseHardwareAcceleration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。アクセスが拒否されました。 に類似しています。
        /// </summary>
        public static string WebErrorAccessDenied {
            get {
                return ResourceManager.GetString("WebErrorAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。URL にアクセスできませんでした。 に類似しています。
        /// </summary>
        public static string WebErrorCannotAccess {
            get {
                return ResourceManager.GetString("WebErrorCannotAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。ネットワークへの接続処理中にエラーが発生しました。 に類似しています。
        /// </summary>
        public static string WebErrorConnectionFailed {
            get {
                return ResourceManager.GetString("WebErrorConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。通信が切断されました。 に類似しています。
        /// </summary>
        public static string WebErrorDisconnected {
            get {
                return ResourceManager.GetString("WebErrorDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。対象の URL が見つかりませんでした。 に類似しています。
        /// </summary>
        public static string WebErrorNotFound {
            get {
                return ResourceManager.GetString("WebErrorNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。プロトコルエラーが発生しました。 に類似しています。
        /// </summary>
        public static string WebErrorProtocolError {
            get {
                return ResourceManager.GetString("WebErrorProtocolError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。プロキシサーバーの認証エラーです。 に類似しています。
        /// </summary>
        public static string WebErrorProxyAuthRequired {
            get {
                return ResourceManager.GetString("WebErrorProxyAuthRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。タイムアウトエラーが発生しました。 に類似しています。
        /// </summary>
        public static string WebErrorTimeout {
            get {
                return ResourceManager.GetString("WebErrorTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ローカライズされた文字列を検索します。はい に類似しています。
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
