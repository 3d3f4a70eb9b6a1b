namespace GarbeLia.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceStrings.us(1043347087), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        /// Stand-in: this resource's hidden name is not in the tree, so there is no text (null).
        /// </summary>
        public static string ErrorActivate {
            get {
                return null;
            }
        }
        
        public static string AboutViewCheckOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347309), resourceCulture);
            }
        }
        
        public static string AddNewSmartBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347270), resourceCulture);
            }
        }
        
        public static string Agreements {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347235), resourceCulture);
            }
        }
        
        public static string AgreementsFileName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347250), resourceCulture);
            }
        }
        
        public static string AgreementViewCheckOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347209), resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347430), resourceCulture);
            }
        }
        
        public static string AllBookDownload_error {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347436), resourceCulture);
            }
        }
        
        public static string AllDownloadShelfBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347400), resourceCulture);
            }
        }
        
        public static string AllSetConditionStrings {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347365), resourceCulture);
            }
        }
        
        public static string AnalyzingPage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347328), resourceCulture);
            }
        }
        
        public static string Annotate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347348), resourceCulture);
            }
        }
        
        public static string AnnotateLine {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345509), resourceCulture);
            }
        }
        
        public static string AnnotateWithComment {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345530), resourceCulture);
            }
        }
        
        public static string AnnotationCommentLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345488), resourceCulture);
            }
        }
        
        public static string AnnotationCommentMarkColor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345459), resourceCulture);
            }
        }
        
        public static string AnnotationCommentMarkType {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345426), resourceCulture);
            }
        }
        
        public static string AnnotationCommentMarkTypeOfCurrent {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345650), resourceCulture);
            }
        }
        
        public static string AnnotationCommentMarkTypeOfLatest {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345625), resourceCulture);
            }
        }
        
        public static string APP_library_smart_condition_all {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345537), resourceCulture);
            }
        }
        
        public static string APP_library_smart_condition_recent_purchased {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345771), resourceCulture);
            }
        }
        
        public static string APP_library_smart_condition_recent_read {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345752), resourceCulture);
            }
        }
        
        public static string APP_library_smart_condition_unread {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345674), resourceCulture);
            }
        }
        
        public static string AppInitError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345905), resourceCulture);
            }
        }
        
        public static string AppLaunchDuplicated {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345862), resourceCulture);
            }
        }
        
        public static string ApplicationExitCommandName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345884), resourceCulture);
            }
        }
        
        public static string ApplicationInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345795), resourceCulture);
            }
        }
        
        public static string ApplicationNameForDisp {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345813), resourceCulture);
            }
        }
        
        public static string ApplicitonControlInfomations {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346032), resourceCulture);
            }
        }
        
        public static string Appraise {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346005), resourceCulture);
            }
        }
        
        public static string AppRunning {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345958), resourceCulture);
            }
        }
        
        public static string AppVersion {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345973), resourceCulture);
            }
        }
        
        public static string AudioPlay {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345924), resourceCulture);
            }
        }
        
        public static string AudioPlaySpeed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043345940), resourceCulture);
            }
        }
        
        public static string AudioPlaySpeedStandard {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346159), resourceCulture);
            }
        }
        
        public static string Author {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346122), resourceCulture);
            }
        }
        
        public static string BackToLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346133), resourceCulture);
            }
        }
        
        public static string Bibliography {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346089), resourceCulture);
            }
        }
        
        public static string Book {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346110), resourceCulture);
            }
        }
        
        public static string BookGuideButtonDownload {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346059), resourceCulture);
            }
        }
        
        public static string BookGuideButtonRead {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346277), resourceCulture);
            }
        }
        
        public static string BookGuideButtonRegister {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346243), resourceCulture);
            }
        }
        
        public static string BookGuideButtonShowDetailAtStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346269), resourceCulture);
            }
        }
        
        public static string BookGuideErrorUnKnown {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346182), resourceCulture);
            }
        }
        
        public static string BookGuideMessageAlreadyBought {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346402), resourceCulture);
            }
        }
        
        public static string BookGuideMessageNotBought {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346374), resourceCulture);
            }
        }
        
        public static string BookGuideMessageNotDownloaded {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346342), resourceCulture);
            }
        }
        
        public static string BookGuideMessageReadyToRead {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043346314), resourceCulture);
            }
        }
        
        public static string BookGuideNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348584), resourceCulture);
            }
        }
        
        public static string BookGuideTitleNext {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348544), resourceCulture);
            }
        }
        
        public static string BookGuideTitlePreview {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348575), resourceCulture);
            }
        }
        
        public static string Bookmark {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348539), resourceCulture);
            }
        }
        
        public static string BookmarkAdded {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348484), resourceCulture);
            }
        }
        
        public static string BookmarkAddOrDel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348504), resourceCulture);
            }
        }
        
        public static string BookmarkAddOrDelCtrlB {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348721), resourceCulture);
            }
        }
        
        public static string BookmarkDelete {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348685), resourceCulture);
            }
        }
        
        public static string BookmarkList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348640), resourceCulture);
            }
        }
        
        public static string BookNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348661), resourceCulture);
            }
        }
        
        public static string BookReadPosition {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348618), resourceCulture);
            }
        }
        
        public static string BookReadPositionAttentionMassage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348835), resourceCulture);
            }
        }
        
        public static string BookReadPositionCheckBoxMassage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348804), resourceCulture);
            }
        }
        
        public static string BookReviewButtonTweet {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348782), resourceCulture);
            }
        }
        
        public static string BookReviewMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348746), resourceCulture);
            }
        }
        
        public static string BookReviewTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348962), resourceCulture);
            }
        }
        
        public static string BookShelfBackGround {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348980), resourceCulture);
            }
        }
        
        public static string BookshelfBackgroundSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348946), resourceCulture);
            }
        }
        
        public static string BookshelfBackgroundSettingEx {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348913), resourceCulture);
            }
        }
        
        public static string BooksMoveToDialog {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348886), resourceCulture);
            }
        }
        
        public static string BrightnessSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349102), resourceCulture);
            }
        }
        
        public static string Broad {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349062), resourceCulture);
            }
        }
        
        public static string BunkoViewer {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349074), resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349024), resourceCulture);
            }
        }
        
        public static string CanNotGraffiti {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349043), resourceCulture);
            }
        }
        
        public static string CannotMovetoDeleteTargetBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348998), resourceCulture);
            }
        }
        
        public static string CannotMovetoDeleteTargetShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349230), resourceCulture);
            }
        }
        
        public static string CharacterSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349202), resourceCulture);
            }
        }
        
        public static string CheckingLatestVersion {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349163), resourceCulture);
            }
        }
        
        public static string CheckingUserAccount {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349127), resourceCulture);
            }
        }
        
        public static string CheckUpdateCheckOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349149), resourceCulture);
            }
        }
        
        public static string CloseChar {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349364), resourceCulture);
            }
        }
        
        public static string CloseWindow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349316), resourceCulture);
            }
        }
        
        public static string CloudAddShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349338), resourceCulture);
            }
        }
        
        public static string CloudAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349294), resourceCulture);
            }
        }
        
        public static string CloudBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349308), resourceCulture);
            }
        }
        
        public static string CloudBookSynchronizing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349269), resourceCulture);
            }
        }
        
        public static string CloudConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349488), resourceCulture);
            }
        }
        
        public static string CloudGotoAppliInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349446), resourceCulture);
            }
        }
        
        public static string CloudGotoHelp {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349469), resourceCulture);
            }
        }
        
        public static string CloudGotoImport {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349425), resourceCulture);
            }
        }
        
        public static string CloudGotoStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349387), resourceCulture);
            }
        }
        
        public static string CloudLeftPanelToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043349406), resourceCulture);
            }
        }
        
        public static string CloudPublisher {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347578), resourceCulture);
            }
        }
        
        public static string CloudPurchaseDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347533), resourceCulture);
            }
        }
        
        public static string CloudSeachBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347493), resourceCulture);
            }
        }
        
        public static string CloudSeachBookNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347512), resourceCulture);
            }
        }
        
        public static string CloudTitel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347483), resourceCulture);
            }
        }
        
        public static string CommentEdit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347690), resourceCulture);
            }
        }
        
        public static string Config {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347704), resourceCulture);
            }
        }
        
        public static string ConfigApply {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347659), resourceCulture);
            }
        }
        
        public static string ConfigApplyChanges {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347673), resourceCulture);
            }
        }
        
        public static string ConfigContactButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347632), resourceCulture);
            }
        }
        
        public static string ConfigDownloadFolder {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347607), resourceCulture);
            }
        }
        
        public static string ConfigDownloadFolderMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347820), resourceCulture);
            }
        }
        
        public static string ConfigHelpButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347794), resourceCulture);
            }
        }
        
        public static string ConfigIntialize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347756), resourceCulture);
            }
        }
        
        public static string ConfigRunIntializeTool {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347718), resourceCulture);
            }
        }
        
        public static string ConfirmOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347937), resourceCulture);
            }
        }
        
        public static string ContdReadBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347953), resourceCulture);
            }
        }
        
        public static string ContdReadBook_LibraryBody {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347909), resourceCulture);
            }
        }
        
        public static string Contents {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347877), resourceCulture);
            }
        }
        
        public static string ContentsAndBookmark {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347894), resourceCulture);
            }
        }
        
        public static string ContentsAndBookmarkList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347852), resourceCulture);
            }
        }
        
        public static string ContentsList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348078), resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348035), resourceCulture);
            }
        }
        
        public static string ControlsResourceOff {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348044), resourceCulture);
            }
        }
        
        public static string ControlsResourceOn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348010), resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347969), resourceCulture);
            }
        }
        
        public static string CurrentMagnification {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043347982), resourceCulture);
            }
        }
        
        public static string DefaultBrowerNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348203), resourceCulture);
            }
        }
        
        public static string DeleteBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348167), resourceCulture);
            }
        }
        
        public static string DeleteBook_Tableview {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348182), resourceCulture);
            }
        }
        
        public static string DeleteBookDialog_MainMesage_1 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348147), resourceCulture);
            }
        }
        
        public static string DeleteBookDialog_MainMesage_2 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348119), resourceCulture);
            }
        }
        
        public static string DeleteBookmark {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348347), resourceCulture);
            }
        }
        
        public static string DeleteBookSeveBookCover {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348302), resourceCulture);
            }
        }
        
        public static string DeleteBookSeveBookCover_Tableview {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348264), resourceCulture);
            }
        }
        
        public static string DeleteBookshelfDialog_error_defaultflag {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348240), resourceCulture);
            }
        }
        
        public static string DeleteBookshelfDialog_message_remains {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348418), resourceCulture);
            }
        }
        
        public static string DeleteOneShelfDialog_MainMessage_1 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348398), resourceCulture);
            }
        }
        
        public static string DeleteOneShelfDialog_MainMessage_2 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043348373), resourceCulture);
            }
        }
        
        public static string DeleteSmartBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334268), resourceCulture);
            }
        }
        
        public static string DetailInfoISBN {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334233), resourceCulture);
            }
        }
        
        public static string Developer {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334188), resourceCulture);
            }
        }
        
        public static string DialogAddColumnToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334204), resourceCulture);
            }
        }
        
        public static string DialogAddConditionToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334175), resourceCulture);
            }
        }
        
        public static string DialogAddShelfToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334399), resourceCulture);
            }
        }
        
        public static string DialogBookMoveColumon {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334363), resourceCulture);
            }
        }
        
        public static string DialogBookMoveColumon_DeleteShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334327), resourceCulture);
            }
        }
        
        public static string DialogBookMovesOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334303), resourceCulture);
            }
        }
        
        public static string DialogClose {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334519), resourceCulture);
            }
        }
        
        public static string DialogColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334469), resourceCulture);
            }
        }
        
        public static string DialogColumnMoveShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334490), resourceCulture);
            }
        }
        
        public static string DialogCountBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334454), resourceCulture);
            }
        }
        
        public static string DialogCreateColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334408), resourceCulture);
            }
        }
        
        public static string DialogCreateShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334631), resourceCulture);
            }
        }
        
        public static string DialogDeleteBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334655), resourceCulture);
            }
        }
        
        public static string DialogDeleteBookShelfManner {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334608), resourceCulture);
            }
        }
        
        public static string DialogDeleteBookShelfOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334582), resourceCulture);
            }
        }
        
        public static string DialogDeleteColumnNotBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334544), resourceCulture);
            }
        }
        
        public static string DialogDeleteShelfBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334768), resourceCulture);
            }
        }
        
        public static string DialogDeleteShelfOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334732), resourceCulture);
            }
        }
        
        public static string DialogEditClose {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334698), resourceCulture);
            }
        }
        
        public static string DialogEditConditionSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334716), resourceCulture);
            }
        }
        
        public static string DialogEditNameColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334880), resourceCulture);
            }
        }
        
        public static string DialogEditNameShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334909), resourceCulture);
            }
        }
        
        public static string DialogEditNameSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334875), resourceCulture);
            }
        }
        
        public static string DialogEditNameSmartShelfToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334836), resourceCulture);
            }
        }
        
        public static string DialogFileSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334814), resourceCulture);
            }
        }
        
        public static string DialogImportBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335025), resourceCulture);
            }
        }
        
        public static string DialogIncludeConditionSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334986), resourceCulture);
            }
        }
        
        public static string DialogLessenCondition {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334963), resourceCulture);
            }
        }
        
        public static string DialogLibInfoOk {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334927), resourceCulture);
            }
        }
        
        public static string DialogMBFileSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335137), resourceCulture);
            }
        }
        
        public static string DialogMeetCondition {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335162), resourceCulture);
            }
        }
        
        public static string DialogNumberBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335120), resourceCulture);
            }
        }
        
        public static string DialogPreinstallBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335081), resourceCulture);
            }
        }
        
        public static string DialogPurchaseBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335046), resourceCulture);
            }
        }
        
        public static string DialogRemainingBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335069), resourceCulture);
            }
        }
        
        public static string DialogShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333243), resourceCulture);
            }
        }
        
        public static string DialogTotalBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333193), resourceCulture);
            }
        }
        
        public static string DialogTotalFileSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333155), resourceCulture);
            }
        }
        
        public static string DisableSchemeLogin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333177), resourceCulture);
            }
        }
        
        public static string DiskSpaceLessWarning {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333136), resourceCulture);
            }
        }
        
        public static string DisplayPageShadow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333357), resourceCulture);
            }
        }
        
        public static string DisplaySetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333317), resourceCulture);
            }
        }
        
        public static string DoSmartBookShelfConditionEdit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333336), resourceCulture);
            }
        }
        
        public static string DownloadBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333308), resourceCulture);
            }
        }
        
        public static string DownloadFailed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333265), resourceCulture);
            }
        }
        
        public static string DownloadFailedGraffiti {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333476), resourceCulture);
            }
        }
        
        public static string DownloadingEbook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333447), resourceCulture);
            }
        }
        
        public static string DownloadReader {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333464), resourceCulture);
            }
        }
        
        public static string DownloadStatus_Waiting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333427), resourceCulture);
            }
        }
        
        public static string EnterSearchKeyword {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333390), resourceCulture);
            }
        }
        
        public static string ErrDropBoxNotEnabled {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333605), resourceCulture);
            }
        }
        
        public static string ErrorCannotOpenEbook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333570), resourceCulture);
            }
        }
        
        public static string ErrorCannotReadOnPC {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333599), resourceCulture);
            }
        }
        
        public static string ErrorDefaultBrowserNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333557), resourceCulture);
            }
        }
        
        public static string ErrorDownloadLimitOver {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333531), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxAlreadyHasSameNameBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333750), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxAquireAuth {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333725), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxCannnotFoundEBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333688), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxConnectAbortedWhenUpload {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333660), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxConnectAbortedWhenUpload2 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333833), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxConnecting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333813), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxDownloadingFrom {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333776), resourceCulture);
            }
        }
        
        public static string ErrorDropBoxLinkDisabled {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334006), resourceCulture);
            }
        }
        
        public static string ErrorEbookCanNotOpenBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333975), resourceCulture);
            }
        }
        
        public static string ErrorEbookIDNotPresent {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333936), resourceCulture);
            }
        }
        
        public static string ErrorEbookNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043333907), resourceCulture);
            }
        }
        
        public static string ErrorInvalidEbookFormat {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334122), resourceCulture);
            }
        }
        
        public static string ErrorLocalimportAlreadyImported {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334084), resourceCulture);
            }
        }
        
        public static string ErrorLoginDoing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334062), resourceCulture);
            }
        }
        
        public static string ErrorNotEnoughDataDownloaded {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043334016), resourceCulture);
            }
        }
        
        public static string ErrorNotSupportTraceZoom {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336293), resourceCulture);
            }
        }
        
        public static string ErrorReadingLimitOver {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336262), resourceCulture);
            }
        }
        
        public static string ErrorSyncDatas {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336226), resourceCulture);
            }
        }
        
        public static string ErrorUnknownEbookFormat {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336245), resourceCulture);
            }
        }
        
        public static string ErrorUnsupportedEbookVersion {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336215), resourceCulture);
            }
        }
        
        public static string ExpiredReadingLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336436), resourceCulture);
            }
        }
        
        public static string FileInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336402), resourceCulture);
            }
        }
        
        public static string FileNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336355), resourceCulture);
            }
        }
        
        public static string Font {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336368), resourceCulture);
            }
        }
        
        public static string FontIPAGothic {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336381), resourceCulture);
            }
        }
        
        public static string FontIPAMincho {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336337), resourceCulture);
            }
        }
        
        public static string FontObeyContents {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336549), resourceCulture);
            }
        }
        
        public static string FontSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336574), resourceCulture);
            }
        }
        
        public static string FontYuGothic {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336527), resourceCulture);
            }
        }
        
        public static string FontYuMincho {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336540), resourceCulture);
            }
        }
        
        public static string FreewordSearchClearButton {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336497), resourceCulture);
            }
        }
        
        public static string FullScreen {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336465), resourceCulture);
            }
        }
        
        public static string Genre {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336672), resourceCulture);
            }
        }
        
        public static string GotoDownloadPage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336684), resourceCulture);
            }
        }
        
        public static string GraffitiAllDelete {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336645), resourceCulture);
            }
        }
        
        public static string GraffitiAllDeleteMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336669), resourceCulture);
            }
        }
        
        public static string GraffitiBarMoveBottom {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336638), resourceCulture);
            }
        }
        
        public static string GraffitiBarMoveTop {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336602), resourceCulture);
            }
        }
        
        public static string GraffitiComment {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336817), resourceCulture);
            }
        }
        
        public static string GraffitiDelete {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336779), resourceCulture);
            }
        }
        
        public static string GraffitiEnd {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336798), resourceCulture);
            }
        }
        
        public static string GraffitiLineColors {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336748), resourceCulture);
            }
        }
        
        public static string GraffitiLineComment {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336715), resourceCulture);
            }
        }
        
        public static string GraffitiLineThickness {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336929), resourceCulture);
            }
        }
        
        public static string GraffitiNoSaveEndMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336957), resourceCulture);
            }
        }
        
        public static string GraffitiSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336926), resourceCulture);
            }
        }
        
        public static string GraffitiSyncing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336880), resourceCulture);
            }
        }
        
        public static string GraffitiSyncStart {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336842), resourceCulture);
            }
        }
        
        public static string GraffitiUndo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337058), resourceCulture);
            }
        }
        
        public static string Grid {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337079), resourceCulture);
            }
        }
        
        public static string HideFilterList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337084), resourceCulture);
            }
        }
        
        public static string HistoryBack {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337047), resourceCulture);
            }
        }
        
        public static string HScroll {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336997), resourceCulture);
            }
        }
        
        public static string GarbeLiaCloseToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337015), resourceCulture);
            }
        }
        
        public static string GarbeLiaMaximisationToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336974), resourceCulture);
            }
        }
        
        public static string GarbeLiaMinimisationToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337198), resourceCulture);
            }
        }
        
        public static string GarbeLiaRestituteToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337166), resourceCulture);
            }
        }
        
        public static string ImportAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337129), resourceCulture);
            }
        }
        
        public static string ImportAuthorText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337150), resourceCulture);
            }
        }
        
        public static string ImportDescriptionText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337111), resourceCulture);
            }
        }
        
        public static string ImportedAlready {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335283), resourceCulture);
            }
        }
        
        public static string ImportFile {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335237), resourceCulture);
            }
        }
        
        public static string ImportFilePathText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335252), resourceCulture);
            }
        }
        
        public static string ImportIsbn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335219), resourceCulture);
            }
        }
        
        public static string ImportKanaAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335170), resourceCulture);
            }
        }
        
        public static string ImportKanaAuthorText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335195), resourceCulture);
            }
        }
        
        public static string ImportKanaTitel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335408), resourceCulture);
            }
        }
        
        public static string ImportKanaTitelText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335370), resourceCulture);
            }
        }
        
        public static string ImportOverView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335328), resourceCulture);
            }
        }
        
        public static string ImportPubDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335355), resourceCulture);
            }
        }
        
        public static string ImportPublisher {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335311), resourceCulture);
            }
        }
        
        public static string ImportPublisherDateText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335521), resourceCulture);
            }
        }
        
        public static string ImportPublisherText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335491), resourceCulture);
            }
        }
        
        public static string ImportTitel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335513), resourceCulture);
            }
        }
        
        public static string ImportTitelText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335471), resourceCulture);
            }
        }
        
        public static string ImportViewAppliInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335425), resourceCulture);
            }
        }
        
        public static string ImportViewAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335455), resourceCulture);
            }
        }
        
        public static string ImportViewBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335664), resourceCulture);
            }
        }
        
        public static string ImportViewClose {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335628), resourceCulture);
            }
        }
        
        public static string ImportViewCloumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335590), resourceCulture);
            }
        }
        
        public static string ImportViewConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335615), resourceCulture);
            }
        }
        
        public static string ImportViewDropBox {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335568), resourceCulture);
            }
        }
        
        public static string ImportViewDropBoxConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335784), resourceCulture);
            }
        }
        
        public static string ImportViewFileName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335754), resourceCulture);
            }
        }
        
        public static string ImportViewGotoClooud {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335713), resourceCulture);
            }
        }
        
        public static string ImportViewGotoStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335742), resourceCulture);
            }
        }
        
        public static string ImportViewHelp {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335700), resourceCulture);
            }
        }
        
        public static string ImportViewLeftPanelToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335919), resourceCulture);
            }
        }
        
        public static string ImportViewLocalFile {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335886), resourceCulture);
            }
        }
        
        public static string ImportViewShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335844), resourceCulture);
            }
        }
        
        public static string ImportViewShowLibraryToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335870), resourceCulture);
            }
        }
        
        public static string ImportViewState {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336035), resourceCulture);
            }
        }
        
        public static string ImportViewSynchronizing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336053), resourceCulture);
            }
        }
        
        public static string ImportViewTetel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336023), resourceCulture);
            }
        }
        
        public static string ImportViewTitel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335977), resourceCulture);
            }
        }
        
        public static string ImportViewTryingAgain {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335939), resourceCulture);
            }
        }
        
        public static string ImprotISBNText {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043335967), resourceCulture);
            }
        }
        
        public static string InfoPanelCheckContdBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336178), resourceCulture);
            }
        }
        
        public static string InfoPanelDownloadedStatus {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336140), resourceCulture);
            }
        }
        
        public static string InfoPanelDownloadLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336108), resourceCulture);
            }
        }
        
        public static string InfoPanelDownloadStatus {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043336079), resourceCulture);
            }
        }
        
        public static string InfoPanelFileSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338345), resourceCulture);
            }
        }
        
        public static string InfoPanelNotSelectedBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338305), resourceCulture);
            }
        }
        
        public static string InfoPanelOtherButton {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338274), resourceCulture);
            }
        }
        
        public static string InfoPanelReadingLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338303), resourceCulture);
            }
        }
        
        public static string InfoPanelShelfMoveButton {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338267), resourceCulture);
            }
        }
        
        public static string InputSmartbookshelfName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338484), resourceCulture);
            }
        }
        
        public static string InternalError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338454), resourceCulture);
            }
        }
        
        public static string InternalErrorPleaseRetryLogin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338410), resourceCulture);
            }
        }
        
        public static string InvalidFilepath {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338382), resourceCulture);
            }
        }
        
        public static string InvalidLicense {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338592), resourceCulture);
            }
        }
        
        public static string IsDrawGraffiti {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338619), resourceCulture);
            }
        }
        
        public static string IsEnergySave {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338574), resourceCulture);
            }
        }
        
        public static string IsPinch {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338531), resourceCulture);
            }
        }
        
        public static string LabelAnnotation {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338541), resourceCulture);
            }
        }
        
        public static string Lang {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338503), resourceCulture);
            }
        }
        
        public static string LatestVersionAlreadyUsed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338508), resourceCulture);
            }
        }
        
        public static string LatestVersionFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338733), resourceCulture);
            }
        }
        
        public static string LeftBinding {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338692), resourceCulture);
            }
        }
        
        public static string LeftPanelaAddShelfToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338714), resourceCulture);
            }
        }
        
        public static string LeftPanelAddSmartShelfToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338682), resourceCulture);
            }
        }
        
        public static string LeftPanelAppliInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338654), resourceCulture);
            }
        }
        
        public static string LeftPanelBookInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338869), resourceCulture);
            }
        }
        
        public static string LeftPanelCloud {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338829), resourceCulture);
            }
        }
        
        public static string LeftPanelCloudShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338784), resourceCulture);
            }
        }
        
        public static string LeftPanelConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338814), resourceCulture);
            }
        }
        
        public static string LeftPanelContact {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338768), resourceCulture);
            }
        }
        
        public static string LeftPanelDeleteShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338985), resourceCulture);
            }
        }
        
        public static string LeftPanelDeleteSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338950), resourceCulture);
            }
        }
        
        public static string LeftPanelEditConditionsSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338918), resourceCulture);
            }
        }
        
        public static string LeftPanelEditNameShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338894), resourceCulture);
            }
        }
        
        public static string LeftPanelEditNameSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339113), resourceCulture);
            }
        }
        
        public static string LeftPanelFontSizeConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339087), resourceCulture);
            }
        }
        
        public static string LeftPanelFontSizeLaege {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339049), resourceCulture);
            }
        }
        
        public static string LeftPanelFontSizeMedium {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339012), resourceCulture);
            }
        }
        
        public static string LeftPanelFontSizeSmall {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339238), resourceCulture);
            }
        }
        
        public static string LeftPanelImageConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339201), resourceCulture);
            }
        }
        
        public static string LeftPanelImportDropBoxAndLocalFile {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339230), resourceCulture);
            }
        }
        
        public static string LeftPanelImportLocalFile {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339141), resourceCulture);
            }
        }
        
        public static string LeftPanelLoginAndLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337318), resourceCulture);
            }
        }
        
        public static string LeftPanelName_SelectedItem {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337280), resourceCulture);
            }
        }
        
        public static string LeftPanelNewCreateShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337255), resourceCulture);
            }
        }
        
        public static string LeftPanelNewCreateSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337217), resourceCulture);
            }
        }
        
        public static string LeftPanelNotice {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337446), resourceCulture);
            }
        }
        
        public static string LeftPanelOtherConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337464), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionDownSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337429), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionToplShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337407), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionTopSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337374), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionUnderShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337537), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionUnderSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337511), resourceCulture);
            }
        }
        
        public static string LeftPanelPositionUpSmartShelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337480), resourceCulture);
            }
        }
        
        public static string LeftPanelReadingLatelyDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337708), resourceCulture);
            }
        }
        
        public static string LeftPanelTerminalConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337683), resourceCulture);
            }
        }
        
        public static string LibraryBodyDeleteColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337645), resourceCulture);
            }
        }
        
        public static string LibraryBodyEditNameColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337615), resourceCulture);
            }
        }
        
        public static string LibraryBodyNewCreateColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337839), resourceCulture);
            }
        }
        
        public static string LibraryBodyPositionTopColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337806), resourceCulture);
            }
        }
        
        public static string LibraryBodyPositionUnderColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337779), resourceCulture);
            }
        }
        
        public static string LibraryBookDetailButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337750), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuBookDetail {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337977), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuDeleteBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337945), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuGotoStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337913), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuReadBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043337882), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuResumeDownload {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338100), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuShowCover {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338072), resourceCulture);
            }
        }
        
        public static string LibraryBookMenuShowSpine {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338041), resourceCulture);
            }
        }
        
        public static string LibraryDeleteBookButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338010), resourceCulture);
            }
        }
        
        public static string LibraryGotoStoreButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338237), resourceCulture);
            }
        }
        
        public static string LibraryListMode {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338145), resourceCulture);
            }
        }
        
        public static string LibraryLoading {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338171), resourceCulture);
            }
        }
        
        public static string LibraryMenu {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338126), resourceCulture);
            }
        }
        
        public static string LibraryMenuAbout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043338140), resourceCulture);
            }
        }
        
        public static string LibraryMenuAgreements {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340405), resourceCulture);
            }
        }
        
        public static string LibraryMenuCheckUpdate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340369), resourceCulture);
            }
        }
        
        public static string LibraryMenuConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340332), resourceCulture);
            }
        }
        
        public static string LibraryMenuGotoStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340292), resourceCulture);
            }
        }
        
        public static string LibraryMenuHelp {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340513), resourceCulture);
            }
        }
        
        public static string LibraryMenuPrivacyPolicy {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340539), resourceCulture);
            }
        }
        
        public static string LibraryReadBookButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340500), resourceCulture);
            }
        }
        
        public static string LibrarySearch {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340473), resourceCulture);
            }
        }
        
        public static string LibraryShelfAndColumnRedact {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340429), resourceCulture);
            }
        }
        
        public static string LibraryShelfMenuAddColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340659), resourceCulture);
            }
        }
        
        public static string LibraryShelfMenuDeleteColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340627), resourceCulture);
            }
        }
        
        public static string LibraryShelfMenuEditColumnName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340592), resourceCulture);
            }
        }
        
        public static string LibraryShelfMode {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340571), resourceCulture);
            }
        }
        
        public static string LibrarySmartShelfMode {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340780), resourceCulture);
            }
        }
        
        public static string LibrarySpineButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340744), resourceCulture);
            }
        }
        
        public static string LibraryStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340712), resourceCulture);
            }
        }
        
        public static string LibrarySync {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340733), resourceCulture);
            }
        }
        
        public static string LibrarySyncButtonTooltip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340691), resourceCulture);
            }
        }
        
        public static string LibrarySynchronizing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340908), resourceCulture);
            }
        }
        
        public static string License {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340873), resourceCulture);
            }
        }
        
        public static string LicenseDotBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340891), resourceCulture);
            }
        }
        
        public static string LicenseError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340846), resourceCulture);
            }
        }
        
        public static string LicenseErrorCannotProvide {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340803), resourceCulture);
            }
        }
        
        public static string LicenseErrorInvalidFormat {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341027), resourceCulture);
            }
        }
        
        public static string LicenseErrorLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340995), resourceCulture);
            }
        }
        
        public static string LicenseGarbeLia {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341019), resourceCulture);
            }
        }
        
        public static string LicenseNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340975), resourceCulture);
            }
        }
        
        public static string LicenseOpenSource {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340929), resourceCulture);
            }
        }
        
        public static string LicenseOrReadingLimitOverError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340953), resourceCulture);
            }
        }
        
        public static string LicensePDF {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341180), resourceCulture);
            }
        }
        
        public static string LicenseSharpBox {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341139), resourceCulture);
            }
        }
        
        public static string LicenseXMDF {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341093), resourceCulture);
            }
        }
        
        public static string LimitNotification {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341115), resourceCulture);
            }
        }
        
        public static string LineSpace {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341075), resourceCulture);
            }
        }
        
        public static string List {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341283), resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341288), resourceCulture);
            }
        }
        
        public static string LoginCancelled {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341300), resourceCulture);
            }
        }
        
        public static string LoginDoing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341263), resourceCulture);
            }
        }
        
        public static string LoginFailed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341278), resourceCulture);
            }
        }
        
        public static string LoginRequired {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341228), resourceCulture);
            }
        }
        
        public static string LoginViewBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341184), resourceCulture);
            }
        }
        
        public static string LoginViewDoitLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043341213), resourceCulture);
            }
        }
        
        public static string LoginViewGotoGarbeLia {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339387), resourceCulture);
            }
        }
        
        public static string LoginViewGotoKinoppy {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339345), resourceCulture);
            }
        }
        
        public static string LoginViewGuestLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339310), resourceCulture);
            }
        }
        
        public static string LoginViewGuestLibrary_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339274), resourceCulture);
            }
        }
        
        public static string LoginViewLoggedin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339492), resourceCulture);
            }
        }
        
        public static string LoginViewLogin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339516), resourceCulture);
            }
        }
        
        public static string LoginViewLogin_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339479), resourceCulture);
            }
        }
        
        public static string LoginViewLoginToWebStoreAccunts {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339432), resourceCulture);
            }
        }
        
        public static string LoginViewLoginToWebStoreAccunts_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339410), resourceCulture);
            }
        }
        
        public static string LoginViewLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339642), resourceCulture);
            }
        }
        
        public static string LoginViewMailAddress {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339596), resourceCulture);
            }
        }
        
        public static string LoginViewMailAddressToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339561), resourceCulture);
            }
        }
        
        public static string LoginViewMailAddressToolTip_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339535), resourceCulture);
            }
        }
        
        public static string LoginViewMemberEntry {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339763), resourceCulture);
            }
        }
        
        public static string LoginViewMemberEntry_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339720), resourceCulture);
            }
        }
        
        public static string LoginViewMemberInfoCheck {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339691), resourceCulture);
            }
        }
        
        public static string LoginViewMemberInfoCheck_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339652), resourceCulture);
            }
        }
        
        public static string LoginViewMidstGuest {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339883), resourceCulture);
            }
        }
        
        public static string LoginViewMidstLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339841), resourceCulture);
            }
        }
        
        public static string LoginViewPassWord {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339870), resourceCulture);
            }
        }
        
        public static string LoginViewPassWordToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339830), resourceCulture);
            }
        }
        
        public static string LoginViewPassWordToolTip_k {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339799), resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340022), resourceCulture);
            }
        }
        
        public static string LogoutDoing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339969), resourceCulture);
            }
        }
        
        public static string LogoutFailed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339991), resourceCulture);
            }
        }
        
        public static string LogoutViewBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339940), resourceCulture);
            }
        }
        
        public static string LogoutViewDoitLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339904), resourceCulture);
            }
        }
        
        public static string LogoutViewLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043339933), resourceCulture);
            }
        }
        
        public static string LogoutViewMidstLogout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340150), resourceCulture);
            }
        }
        
        public static string LogoutWarnForViewers {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340114), resourceCulture);
            }
        }
        
        public static string LowContrast {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340079), resourceCulture);
            }
        }
        
        public static string MachineLimitReached {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340093), resourceCulture);
            }
        }
        
        public static string MachineRegisterFailed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340059), resourceCulture);
            }
        }
        
        public static string MachineRegistering {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340279), resourceCulture);
            }
        }
        
        public static string MachineSessionExpieredError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340238), resourceCulture);
            }
        }
        
        public static string MachineUnregisterRequired {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340204), resourceCulture);
            }
        }
        
        public static string MachineUnregisterRequired2 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043340172), resourceCulture);
            }
        }
        
        public static string Mailaddress {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358835), resourceCulture);
            }
        }
        
        public static string MailaddressRequired {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358785), resourceCulture);
            }
        }
        
        public static string Margin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358815), resourceCulture);
            }
        }
        
        public static string MarginSizeLaege {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358762), resourceCulture);
            }
        }
        
        public static string MarginSizeMedium {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358780), resourceCulture);
            }
        }
        
        public static string MarginSizeSmall {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358741), resourceCulture);
            }
        }
        
        public static string Mark {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358959), resourceCulture);
            }
        }
        
        public static string MarkList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358964), resourceCulture);
            }
        }
        
        public static string MaximizeWindow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358917), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate05 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358936), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate06 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358897), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate07 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358858), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate08 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359075), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate09 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359092), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate10 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359053), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate11 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359014), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate12 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359039), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate13 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358992), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate14 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359209), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate15 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359170), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate16 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359195), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate17 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359148), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate18 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359109), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate19 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359134), resourceCulture);
            }
        }
        
        public static string MediaPlay_Rate20 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359351), resourceCulture);
            }
        }
        
        public static string MediaPlay_RateTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359304), resourceCulture);
            }
        }
        
        public static string Middle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359270), resourceCulture);
            }
        }
        
        public static string MinimizeWindow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359281), resourceCulture);
            }
        }
        
        public static string MoveNextAnchor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359236), resourceCulture);
            }
        }
        
        public static string MovePreviousAnchor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359263), resourceCulture);
            }
        }
        
        public static string NameAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359478), resourceCulture);
            }
        }
        
        public static string NameColumn {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359429), resourceCulture);
            }
        }
        
        public static string NameOfDefaultBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359444), resourceCulture);
            }
        }
        
        public static string NameOfDefaultshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359415), resourceCulture);
            }
        }
        
        public static string Narrow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359374), resourceCulture);
            }
        }
        
        public static string NeverWarnCheckbox {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359385), resourceCulture);
            }
        }
        
        public static string NewArrive {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359601), resourceCulture);
            }
        }
        
        public static string NewBookShelfCreatWarning {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359553), resourceCulture);
            }
        }
        
        public static string NewBookShelfTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359522), resourceCulture);
            }
        }
        
        public static string NewShelfTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359546), resourceCulture);
            }
        }
        
        public static string NewSmartBookshelfDefaultName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359502), resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359731), resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359736), resourceCulture);
            }
        }
        
        public static string NoApplicitonControlInfomations {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359687), resourceCulture);
            }
        }
        
        public static string NoBookmarkSetted {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359658), resourceCulture);
            }
        }
        
        public static string NoBookNotifications {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359619), resourceCulture);
            }
        }
        
        public static string NoMarkSetted {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359641), resourceCulture);
            }
        }
        
        public static string NomberBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357806), resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357821), resourceCulture);
            }
        }
        
        public static string NoPageNum {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357770), resourceCulture);
            }
        }
        
        public static string NoTableOfContentsSetted {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357786), resourceCulture);
            }
        }
        
        public static string NoTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357748), resourceCulture);
            }
        }
        
        public static string NovoReadBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357702), resourceCulture);
            }
        }
        
        public static string NovoReadBook_LibraryBody {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357723), resourceCulture);
            }
        }
        
        public static string NowCheckingLimits {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357940), resourceCulture);
            }
        }
        
        public static string NowCreatingBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357900), resourceCulture);
            }
        }
        
        public static string NowFileImporting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357865), resourceCulture);
            }
        }
        
        public static string NowGettingBooksNotifications {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357826), resourceCulture);
            }
        }
        
        public static string NowGettingRegisteredMachines {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358055), resourceCulture);
            }
        }
        
        public static string NowLoading {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358020), resourceCulture);
            }
        }
        
        public static string NowLoadingBookshelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358043), resourceCulture);
            }
        }
        
        public static string NowOnFirstSync {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358001), resourceCulture);
            }
        }
        
        public static string NowProcessing {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357956), resourceCulture);
            }
        }
        
        public static string NowReadyToUse {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043357976), resourceCulture);
            }
        }
        
        public static string NumberBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358188), resourceCulture);
            }
        }
        
        public static string ObiLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358147), resourceCulture);
            }
        }
        
        public static string ObiLimitNear {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358156), resourceCulture);
            }
        }
        
        public static string ObiLimitOver {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358113), resourceCulture);
            }
        }
        
        public static string ObiNew {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358134), resourceCulture);
            }
        }
        
        public static string OpenGlUnderVersionMassage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358081), resourceCulture);
            }
        }
        
        public static string OpenOrCloseInfoPanel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358305), resourceCulture);
            }
        }
        
        public static string OpenOrCloseLeftPanel {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358334), resourceCulture);
            }
        }
        
        public static string OtherSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358299), resourceCulture);
            }
        }
        
        public static string PageBackground {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358248), resourceCulture);
            }
        }
        
        public static string PageEnlargementFactor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358211), resourceCulture);
            }
        }
        
        public static string PageLayout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358239), resourceCulture);
            }
        }
        
        public static string PageList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358446), resourceCulture);
            }
        }
        
        public static string PageListDeleteAnnotation {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358463), resourceCulture);
            }
        }
        
        public static string PageListEditAnnotation {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358424), resourceCulture);
            }
        }
        
        public static string PageScale {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358395), resourceCulture);
            }
        }
        
        public static string PageStyle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358347), resourceCulture);
            }
        }
        
        public static string PageStyleSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358363), resourceCulture);
            }
        }
        
        public static string PageTransition {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358572), resourceCulture);
            }
        }
        
        public static string PageTurning {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358535), resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358549), resourceCulture);
            }
        }
        
        public static string PasswordRequired {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358502), resourceCulture);
            }
        }
        
        public static string PdfReader {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358527), resourceCulture);
            }
        }
        
        public static string PinchFontScaleChange {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358479), resourceCulture);
            }
        }
        
        public static string PinchFontSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358692), resourceCulture);
            }
        }
        
        public static string PinchPageEnlargementFactor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358712), resourceCulture);
            }
        }
        
        public static string PleaseSetRateOfBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358687), resourceCulture);
            }
        }
        
        public static string Previous {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358645), resourceCulture);
            }
        }
        
        public static string PrivacyPolicy {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358598), resourceCulture);
            }
        }
        
        public static string PrivacyPolicyFileName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043358618), resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360886), resourceCulture);
            }
        }
        
        public static string PubDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360836), resourceCulture);
            }
        }
        
        public static string Publisher {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360854), resourceCulture);
            }
        }
        
        public static string PurchaseDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360806), resourceCulture);
            }
        }
        
        public static string ReaderNeeded {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360827), resourceCulture);
            }
        }
        
        public static string ReaderNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360776), resourceCulture);
            }
        }
        
        public static string ReadingDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360995), resourceCulture);
            }
        }
        
        public static string ReadingLastDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361009), resourceCulture);
            }
        }
        
        public static string ReadingLastDate_LayoutRoot {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360971), resourceCulture);
            }
        }
        
        public static string ReadingLimitDateTime {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360938), resourceCulture);
            }
        }
        
        public static string ReferSearchHistory {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360903), resourceCulture);
            }
        }
        
        public static string RegisterDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360926), resourceCulture);
            }
        }
        
        public static string RegisteredMachinesBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361139), resourceCulture);
            }
        }
        
        public static string RegisteredMachinesBackLogin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361111), resourceCulture);
            }
        }
        
        public static string RegisterLater {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361077), resourceCulture);
            }
        }
        
        public static string RegisterUser {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361033), resourceCulture);
            }
        }
        
        public static string ReleaseNote {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361054), resourceCulture);
            }
        }
        
        public static string RemoveAnnotation {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361260), resourceCulture);
            }
        }
        
        public static string RepeatRetrieveBookCover {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361221), resourceCulture);
            }
        }
        
        public static string RestLang {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361191), resourceCulture);
            }
        }
        
        public static string RestoreFullScreen {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361200), resourceCulture);
            }
        }
        
        public static string RestoreWindow {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361160), resourceCulture);
            }
        }
        
        public static string Reverse {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361180), resourceCulture);
            }
        }
        
        public static string RightBinding {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361390), resourceCulture);
            }
        }
        
        public static string Roll {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361347), resourceCulture);
            }
        }
        
        public static string RunningPlayVoice {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361352), resourceCulture);
            }
        }
        
        public static string SampleEbookDownloadSlash {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361313), resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361282), resourceCulture);
            }
        }
        
        public static string Scroll {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361295), resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361306), resourceCulture);
            }
        }
        
        public static string SearchBookNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361509), resourceCulture);
            }
        }
        
        public static string SearchDictionary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361532), resourceCulture);
            }
        }
        
        public static string SearchInTheBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361493), resourceCulture);
            }
        }
        
        public static string SearchNoHit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361455), resourceCulture);
            }
        }
        
        public static string SearchWeb {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361469), resourceCulture);
            }
        }
        
        public static string SearchWiki {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361421), resourceCulture);
            }
        }
        
        public static string Sepia {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361436), resourceCulture);
            }
        }
        
        public static string SetConditionStrings {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361640), resourceCulture);
            }
        }
        
        public static string SettingBindingDirection {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361606), resourceCulture);
            }
        }
        
        public static string SettingDisplay {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361568), resourceCulture);
            }
        }
        
        public static string SettingDoubleClickScaleChange {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361595), resourceCulture);
            }
        }
        
        public static string SettingShowTitleAndPageNo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361567), resourceCulture);
            }
        }
        
        public static string SettingsViewAppliInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361791), resourceCulture);
            }
        }
        
        public static string SettingsViewAppliReset {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361755), resourceCulture);
            }
        }
        
        public static string SettingsViewBackLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361718), resourceCulture);
            }
        }
        
        public static string SettingsViewBookSaveFolder {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361680), resourceCulture);
            }
        }
        
        public static string SettingsViewChangeBookSaveFolder {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359863), resourceCulture);
            }
        }
        
        public static string SettingsViewConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359832), resourceCulture);
            }
        }
        
        public static string SettingsViewDropBoxConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359799), resourceCulture);
            }
        }
        
        public static string SettingsViewGotoCloud {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359767), resourceCulture);
            }
        }
        
        public static string SettingsViewGotoHelp {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359987), resourceCulture);
            }
        }
        
        public static string SettingsViewGotoImport {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359944), resourceCulture);
            }
        }
        
        public static string SettingsViewGotoLibrary {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359915), resourceCulture);
            }
        }
        
        public static string SettingsViewGotoStore {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043359877), resourceCulture);
            }
        }
        
        public static string SettingsViewLeftPanelToolTip {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360097), resourceCulture);
            }
        }
        
        public static string SettingsViewLibraryConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360070), resourceCulture);
            }
        }
        
        public static string SettingsViewLibraryTestBookAdd {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360038), resourceCulture);
            }
        }
        
        public static string SettingsViewMultiDownloadCount {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360009), resourceCulture);
            }
        }
        
        public static string SettingsViewOptionBookSaveFolder {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360236), resourceCulture);
            }
        }
        
        public static string SettingsViewReset {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360213), resourceCulture);
            }
        }
        
        public static string SettingsViewSyncAutoDownload {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360173), resourceCulture);
            }
        }
        
        public static string SettingsViewTestBookAdd {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360146), resourceCulture);
            }
        }
        
        public static string SettingsViewWholeConfig {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360364), resourceCulture);
            }
        }
        
        public static string ShallICloseViewer {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360334), resourceCulture);
            }
        }
        
        public static string Shelf {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360294), resourceCulture);
            }
        }
        
        public static string ShelfDefaultColumnName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360306), resourceCulture);
            }
        }
        
        public static string ShelfEditDialog_MainMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360269), resourceCulture);
            }
        }
        
        public static string ShelfMoveBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360499), resourceCulture);
            }
        }
        
        public static string ShelfMoveBook_Body_Tableview {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360455), resourceCulture);
            }
        }
        
        public static string ShowAvailableLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360420), resourceCulture);
            }
        }
        
        public static string ShowBookCover {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360387), resourceCulture);
            }
        }
        
        public static string ShowBookInfo {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360407), resourceCulture);
            }
        }
        
        public static string ShowBookSpine {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360612), resourceCulture);
            }
        }
        
        public static string ShowFilterList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360632), resourceCulture);
            }
        }
        
        public static string ShowNombre {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360595), resourceCulture);
            }
        }
        
        public static string ShowNotificationListAll {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360546), resourceCulture);
            }
        }
        
        public static string ShowNotificationListAllButton {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360572), resourceCulture);
            }
        }
        
        public static string ShowNotificationListAllNotLogin {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360736), resourceCulture);
            }
        }
        
        public static string ShowSystemNotificationListButton {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360714), resourceCulture);
            }
        }
        
        public static string ShowSystemNotificationListButton_Unit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360691), resourceCulture);
            }
        }
        
        public static string Simple {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043360671), resourceCulture);
            }
        }
        
        public static string Slide {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362922), resourceCulture);
            }
        }
        
        public static string SmartBookshelfBookNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362934), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCalclatingMatchCount {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362901), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_allBooks {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362876), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_author {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363045), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_bookshelfName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363016), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_Genre {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362996), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_lastReadDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362968), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_publisher {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363141), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_purchaseDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363117), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondition_title {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363098), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeAfter {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363326), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeBiggerThan {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363235), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeNotYetOpened {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363211), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeValueSame {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363441), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeWithinDays {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363418), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeWithinMonths {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363330), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeWithinWeeks {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363560), resourceCulture);
            }
        }
        
        public static string SmartBookshelfCondRangeYear {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363543), resourceCulture);
            }
        }
        
        public static string SmartBookshelfMatchCount {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363509), resourceCulture);
            }
        }
        
        public static string SmartBookshelfMatchCountZero {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363478), resourceCulture);
            }
        }
        
        public static string Splash {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363707), resourceCulture);
            }
        }
        
        public static string Spread {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363654), resourceCulture);
            }
        }
        
        public static string SpreadColorChange {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363665), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern1 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363625), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern2 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363591), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern3 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363613), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern4 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363835), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern5 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363793), resourceCulture);
            }
        }
        
        public static string SpreadColorPattern6 {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363759), resourceCulture);
            }
        }
        
        public static string SpreadColorPatternOfCurrent {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363717), resourceCulture);
            }
        }
        
        public static string SpreadColorPatternOfLatest {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361899), resourceCulture);
            }
        }
        
        public static string SpreadSwitchToLine {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361866), resourceCulture);
            }
        }
        
        public static string SpreadSwitchToMark {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361825), resourceCulture);
            }
        }
        
        public static string Standard {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361848), resourceCulture);
            }
        }
        
        public static string StoreBookDetail {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361801), resourceCulture);
            }
        }
        
        public static string TableList {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362019), resourceCulture);
            }
        }
        
        public static string TableViewAddOrderIndex {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362035), resourceCulture);
            }
        }
        
        public static string TableViewAddOrderIndex_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361998), resourceCulture);
            }
        }
        
        public static string TableViewAuthor_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361968), resourceCulture);
            }
        }
        
        public static string TableViewAuthorKana_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043361937), resourceCulture);
            }
        }
        
        public static string TableViewBelongShelfName {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362166), resourceCulture);
            }
        }
        
        public static string TableViewDataType {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362135), resourceCulture);
            }
        }
        
        public static string TableViewDataType_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362095), resourceCulture);
            }
        }
        
        public static string TableViewDisplayMode {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362062), resourceCulture);
            }
        }
        
        public static string TableViewDownloaded {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362283), resourceCulture);
            }
        }
        
        public static string TableViewDownloaded_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362241), resourceCulture);
            }
        }
        
        public static string TableViewDownloadLimitDateTime_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362214), resourceCulture);
            }
        }
        
        public static string TableViewDownloadStatus {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362192), resourceCulture);
            }
        }
        
        public static string TableViewDownloadStatus_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362418), resourceCulture);
            }
        }
        
        public static string TableViewFileSize {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362395), resourceCulture);
            }
        }
        
        public static string TableViewFileSize_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362355), resourceCulture);
            }
        }
        
        public static string TableViewGenreOederIndex_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362322), resourceCulture);
            }
        }
        
        public static string tableViewIndex {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362554), resourceCulture);
            }
        }
        
        public static string TableViewISBN {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362509), resourceCulture);
            }
        }
        
        public static string TableViewISBN_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362465), resourceCulture);
            }
        }
        
        public static string TableViewKanaAuthor {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362492), resourceCulture);
            }
        }
        
        public static string TableViewKanaAuthor_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362458), resourceCulture);
            }
        }
        
        public static string TableViewKanaTitle {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362687), resourceCulture);
            }
        }
        
        public static string TableViewKaneName_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362646), resourceCulture);
            }
        }
        
        public static string TableViewLastDatetime {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362613), resourceCulture);
            }
        }
        
        public static string TableViewLastDatetime_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362577), resourceCulture);
            }
        }
        
        public static string TableViewName_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362804), resourceCulture);
            }
        }
        
        public static string TableViewNewArrival_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362775), resourceCulture);
            }
        }
        
        public static string TableViewPublishe_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362740), resourceCulture);
            }
        }
        
        public static string TableViewPurchaseDate {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043362715), resourceCulture);
            }
        }
        
        public static string TableViewPurchaseDate_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364983), resourceCulture);
            }
        }
        
        public static string TableViewRate_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364954), resourceCulture);
            }
        }
        
        public static string TableViewReadingLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364917), resourceCulture);
            }
        }
        
        public static string TableViewReadingLimit_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364881), resourceCulture);
            }
        }
        
        public static string TableViewReadingLimitDateTime_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365108), resourceCulture);
            }
        }
        
        public static string TableViewReadingOrderIndex {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365031), resourceCulture);
            }
        }
        
        public static string TableViewReadingOrderIndex_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364998), resourceCulture);
            }
        }
        
        public static string TableViewReDownloadLimit {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365228), resourceCulture);
            }
        }
        
        public static string TableViewReDownloadLimit_ListView {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365197), resourceCulture);
            }
        }
        
        public static string TextDirectionLeftToRight {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365173), resourceCulture);
            }
        }
        
        public static string TextDirectionTopToBottom {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365142), resourceCulture);
            }
        }
        
        public static string Title {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365367), resourceCulture);
            }
        }
        
        public static string TraceZoomAutoPlay {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365315), resourceCulture);
            }
        }
        
        public static string TraceZoomAutoPlayTime {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365339), resourceCulture);
            }
        }
        
        public static string TraceZoomEnd {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365303), resourceCulture);
            }
        }
        
        public static string TraceZoomFrameTransmission {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365252), resourceCulture);
            }
        }
        
        public static string TraceZoomMode {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365483), resourceCulture);
            }
        }
        
        public static string TraceZoomMoveSecond {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365503), resourceCulture);
            }
        }
        
        public static string TraceZoomPlay {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365461), resourceCulture);
            }
        }
        
        public static string TraceZoomSetting {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365417), resourceCulture);
            }
        }
        
        public static string TraceZoomStart {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365378), resourceCulture);
            }
        }
        
        public static string TraceZoomStop {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365397), resourceCulture);
            }
        }
        
        public static string TrialMessage {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365609), resourceCulture);
            }
        }
        
        public static string Tweet {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365630), resourceCulture);
            }
        }
        
        public static string TwoAxes {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365578), resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365588), resourceCulture);
            }
        }
        
        public static string Unregister {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365542), resourceCulture);
            }
        }
        
        public static string UpdateLater {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365557), resourceCulture);
            }
        }
        
        public static string UploadedAlready {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365515), resourceCulture);
            }
        }
        
        public static string UploadFailedGraffiti {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365533), resourceCulture);
            }
        }
        
        public static string UriForCustomRes {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365754), resourceCulture);
            }
        }
        
        public static string UseHardwareAcceleration {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365708), resourceCulture);
            }
        }
        
        public static string VScroll {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365678), resourceCulture);
            }
        }
        
        public static string WarnDeleteBook {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365688), resourceCulture);
            }
        }
        
        public static string WarnForceHorizontal {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365651), resourceCulture);
            }
        }
        
        public static string WebErrorAccessDenied {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365865), resourceCulture);
            }
        }
        
        public static string WebErrorCannotAccess {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365830), resourceCulture);
            }
        }
        
        public static string WebErrorConnectionFailed {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365795), resourceCulture);
            }
        }
        
        public static string WebErrorDisconnected {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365820), resourceCulture);
            }
        }
        
        public static string WebErrorMaynotDownload {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043365785), resourceCulture);
            }
        }
        
        public static string WebErrorNotFound {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363956), resourceCulture);
            }
        }
        
        public static string WebErrorNotProvisionBrowser {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363917), resourceCulture);
            }
        }
        
        public static string WebErrorProtocolError {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363891), resourceCulture);
            }
        }
        
        public static string WebErrorProxyAuthRequired {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043363855), resourceCulture);
            }
        }
        
        public static string WebErrorTimeout {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364079), resourceCulture);
            }
        }
        
        public static string Wikipedia {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364033), resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString(ResourceStrings.us(1043364049), resourceCulture);
            }
        }
    }
}
