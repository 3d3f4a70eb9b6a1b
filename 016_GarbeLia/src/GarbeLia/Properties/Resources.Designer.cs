namespace GarbeLia.Properties {
    /// <summary>
    ///   指定された型の強く型指定されたリソース クラスです。文字列などを参照するには、
    ///   このクラスを使用します。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    resourceMan = new global::System.Resources.ResourceManager("GarbeLia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密な型指定を使用して、このリソース クラスを使用して現在のスレッドの
        ///   CurrentUICulture プロパティをオーバーライドします。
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
        ///   「すべて表示」に類似した翻訳を検索します。
        /// </summary>
        public static string APP_library_smart_condition_all {
            get {
                return ResourceManager.GetString("APP_library_smart_condition_all", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最近購入」に類似した翻訳を検索します。
        /// </summary>
        public static string APP_library_smart_condition_recent_purchased {
            get {
                return ResourceManager.GetString("APP_library_smart_condition_recent_purchased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最近読んだもの」に類似した翻訳を検索します。
        /// </summary>
        public static string APP_library_smart_condition_recent_read {
            get {
                return ResourceManager.GetString("APP_library_smart_condition_recent_read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「未読」に類似した翻訳を検索します。
        /// </summary>
        public static string APP_library_smart_condition_unread {
            get {
                return ResourceManager.GetString("APP_library_smart_condition_unread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「文庫ビューワ」に類似した翻訳を検索します。
        /// </summary>
        public static string BunkoViewer {
            get {
                return ResourceManager.GetString("BunkoViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「閉じる」に類似した翻訳を検索します。
        /// </summary>
        public static string CloseWindow {
            get {
                return ResourceManager.GetString("CloseWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「既定のブラウザが取得できません。」に類似した翻訳を検索します。
        /// </summary>
        public static string DefaultBrowerNotFound {
            get {
                return ResourceManager.GetString("DefaultBrowerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「雑誌リーダをダウンロードしてください。」に類似した翻訳を検索します。
        /// </summary>
        public static string DownloadReader {
            get {
                return ResourceManager.GetString("DownloadReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「電子書籍が開けません。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorCannotOpenEbook {
            get {
                return ResourceManager.GetString("ErrorCannotOpenEbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「端末でのご購入分は、日本国内からしか再読することができません。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorCannotReadOnPC {
            get {
                return ResourceManager.GetString("ErrorCannotReadOnPC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ダウンロード数が間隔をあける必要のある冊数に達しています。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorDownloadLimitOver {
            get {
                return ResourceManager.GetString("ErrorDownloadLimitOver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「指定した本のIDが見つかりません。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorEbookIDNotPresent {
            get {
                return ResourceManager.GetString("ErrorEbookIDNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「本が見つかりません。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorEbookNotFound {
            get {
                return ResourceManager.GetString("ErrorEbookNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「指定された电子书籍フォーマットが無効です。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorInvalidEbookFormat {
            get {
                return ResourceManager.GetString("ErrorInvalidEbookFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「表示しようとした商品が変更・削除されているので、通常の購入手続きを行ってください。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorLoginDoing {
            get {
                return ResourceManager.GetString("ErrorLoginDoing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「指定された电子书籍フォーマットが不明です。」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorUnknownEbookFormat {
            get {
                return ResourceManager.GetString("ErrorUnknownEbookFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「サポートされていない電子書籍で」に類似した翻訳を検索します。
        /// </summary>
        public static string ErrorUnsupportedEbookVersion {
            get {
                return ResourceManager.GetString("ErrorUnsupportedEbookVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスが無効です。電子本の利用権利はライセンスが空の状態です。」に類似した翻訳を検索します。
        /// </summary>
        public static string InvalidLicense {
            get {
                return ResourceManager.GetString("InvalidLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスエラー」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseError {
            get {
                return ResourceManager.GetString("LicenseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスの発行ができません。」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseErrorCannotProvide {
            get {
                return ResourceManager.GetString("LicenseErrorCannotProvide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスのフォーマットが無効です。」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseErrorInvalidFormat {
            get {
                return ResourceManager.GetString("LicenseErrorInvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスが{0}に達しました。[{0}+x]ライセンスを取得することにより電子本を閲覧する権利を発行する事が出来ます。」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseErrorLimit {
            get {
                return ResourceManager.GetString("LicenseErrorLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ライセンスが見つかりません。」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseNotFound {
            get {
                return ResourceManager.GetString("LicenseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「読み放題対象コンテンツの場合、同時にダウンロードできる冊数の上限が10冊を超えています。現在同時にダウンロードしている冊数を10冊以内にしてください。」に類似した翻訳を検索します。
        /// </summary>
        public static string LicenseOrReadingLimitOverError {
            get {
                return ResourceManager.GetString("LicenseOrReadingLimitOverError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最大化」に類似した翻訳を検索します。
        /// </summary>
        public static string MaximizeWindow {
            get {
                return ResourceManager.GetString("MaximizeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最小化」に類似した翻訳を検索します。
        /// </summary>
        public static string MinimizeWindow {
            get {
                return ResourceManager.GetString("MinimizeWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「初期のブックシェルフ」に類似した翻訳を検索します。
        /// </summary>
        public static string NameOfDefaultBookshelf {
            get {
                return ResourceManager.GetString("NameOfDefaultBookshelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「初期の本棚」に類似した翻訳を検索します。
        /// </summary>
        public static string NameOfDefaultshelf {
            get {
                return ResourceManager.GetString("NameOfDefaultshelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「PDF閲覧コンポーネント」に類似した翻訳を検索します。
        /// </summary>
        public static string PdfReader {
            get {
                return ResourceManager.GetString("PdfReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「コンポーネントのインストールが必要です。ダウンロードページへ移動してインストーラーをダウンロードし、インストールしてください。」に類似した翻訳を検索します。
        /// </summary>
        public static string ReaderNeeded {
            get {
                return ResourceManager.GetString("ReaderNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「適切なリーダがインストールされていません。」に類似した翻訳を検索します。
        /// </summary>
        public static string ReaderNotFound {
            get {
                return ResourceManager.GetString("ReaderNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「元に戻す」に類似した翻訳を検索します。
        /// </summary>
        public static string RestLang {
            get {
                return ResourceManager.GetString("RestLang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「元のサイズに戻す」に類似した翻訳を検索します。
        /// </summary>
        public static string RestoreWindow {
            get {
                return ResourceManager.GetString("RestoreWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 アクセスが拒否されました。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorAccessDenied {
            get {
                return ResourceManager.GetString("WebErrorAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 URI プレフィックスにアクセスできません。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorCannotAccess {
            get {
                return ResourceManager.GetString("WebErrorCannotAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 接続するのに失敗しました。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorConnectionFailed {
            get {
                return ResourceManager.GetString("WebErrorConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 リモート サーバーに接続できません。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorDisconnected {
            get {
                return ResourceManager.GetString("WebErrorDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 リソースが見つかりませんでした。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorNotFound {
            get {
                return ResourceManager.GetString("WebErrorNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 プロトコル エラー」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorProtocolError {
            get {
                return ResourceManager.GetString("WebErrorProtocolError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 プロキシ サーバーで認証が必要です。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorProxyAuthRequired {
            get {
                return ResourceManager.GetString("WebErrorProxyAuthRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「エラーが発生しました。 応答できませんでした。」に類似した翻訳を検索します。
        /// </summary>
        public static string WebErrorTimeout {
            get {
                return ResourceManager.GetString("WebErrorTimeout", resourceCulture);
            }
        }
    }
}
