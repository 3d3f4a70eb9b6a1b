using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace GarbeLia.Core.Common.Configs
{
    [global::System.Configuration.SettingsGroupNameAttribute("app_settings")]
    internal sealed class Application : global::System.Configuration.ApplicationSettingsBase
    {
        
        CancellationTokenSource _cts;
        EventHandler SettingsChanged;

        static Application defaultInstance;
        readonly object thisLocker = new object();

        bool? __HasAccount;
        string __StoreType;
        bool? __EbookOnly;
        string __CloudBookListSortColumn;
        bool? __CloudBookIgnoreImported;
        double? __HyCMagnification;
        string __LastAppVersion;
        global::System.Nullable<global::System.DateTime> __UpdateCheckDate;
        global::System.Nullable<global::System.DateTime> __LimitCheckDate;
        Point? __WindowLocation;
        global::System.Windows.Size? __WindowSize;
        global::System.Windows.Size? __HyCReaderWindowSize;
        bool? __IsInfomationExpanded;
        bool? __IsShelfExpanded;
        bool? __IsSecreShelfExpanded;
        bool? __IsSmartShelfExpanded;
        bool? __IsCroudExpanded;
        bool? __IsSettingExpanded;
        bool? __IsRecentReadBookExpanded;
        double? __ThumbnailSize;
        double? __LeftPaneWidth;
        bool? __LeftPaneDisp;
        double? __RightPaneWidth;
        bool? __RightPaneDisp;
        string __AppverstrForLastupdatedNativeDBScheme;
        string[] __ShownAppControlIDsArray;
        string __GestDownloadDirectory;
        bool? __NewFeatureIntroduction;


        public static Application Config{ get { return defaultInstance ?? (defaultInstance = new Application()); } }



        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool HasAccount {
            get {
                return AccessConfig(() => __HasAccount ?? (__HasAccount = (bool)this["HasAccount"]) ?? false, () => false);
            }
            set {
                __HasAccount = value;
                this["HasAccount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StoreType {
            get {
                return AccessConfig(() => __StoreType ?? (__StoreType = ((string)(this["StoreType"]))), () => (string)null);
            }
            set {
                __StoreType = value;
                this["StoreType"] = value;
            }
        }

        public void AddSettingsChanged(EventHandler handler)
        {
            EventHandler preHandler;
            EventHandler comHandler = SettingsChanged;
            do
            {
                preHandler = comHandler;
                EventHandler newHandler = (EventHandler)Delegate.Combine(preHandler, handler);
                comHandler = Interlocked.CompareExchange(ref SettingsChanged, newHandler, preHandler);
            } while (comHandler != preHandler);
        }

        public void RemoveSettingsChanged(EventHandler handler)
        {
            EventHandler preHandler;
            EventHandler comHandler = SettingsChanged;
            do
            {
                preHandler = comHandler;
                EventHandler newHandler = (EventHandler)Delegate.Remove(preHandler, handler);
                comHandler = Interlocked.CompareExchange(ref SettingsChanged, newHandler, preHandler);
            } while (comHandler != preHandler);
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool EbookOnly {
            get {
                return AccessConfig(() => __EbookOnly ?? (__EbookOnly = (bool)this["EbookOnly"]) ?? false, () => false);
            }
            set {
                __EbookOnly = value;
                this["EbookOnly"] = value;
                RaiseSettingsChanged();
            }
        }

        void RaiseSettingsChanged()
        {
            lock (thisLocker)
            {
                var oldToken = _cts;
                if (oldToken != null)
                {
                    try
                    {
                        oldToken.Cancel();
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                }
                var ts = TaskScheduler.FromCurrentSynchronizationContext();
                _cts = new CancellationTokenSource();
                Task.Factory.StartNew(() => { }, _cts.Token, TaskCreationOptions.None, TaskScheduler.Default)
                .ContinueWith(OnSettingsChanged, ts);
            }
        }
        void OnSettingsChanged(Task t)
        {
            if (t.Status == TaskStatus.RanToCompletion && t.Exception == null)
                SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CloudBookListSortColumn {
            get {
                return AccessConfig(() => __CloudBookListSortColumn ?? (__CloudBookListSortColumn = ((string)(this["CloudBookListSortColumn"]))), () => (string)null);
            }
            set {
                __CloudBookListSortColumn = value;
                this["CloudBookListSortColumn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool CloudBookIgnoreImported {
            get {
                return AccessConfig(() => __CloudBookIgnoreImported ?? (__CloudBookIgnoreImported = (bool)this["CloudBookIgnoreImported"]) ?? false, () => false);
            }
            set {
                __CloudBookIgnoreImported = value;
                this["CloudBookIgnoreImported"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public double HyCMagnification {
            get {
                return AccessConfig(() => __HyCMagnification ?? (__HyCMagnification = (double?)this["HyCMagnification"]) ?? 1d, () => 1d);
            }
            set {
                __HyCMagnification = value;
                this["HyCMagnification"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string LastAppVersion {
            get {
                return AccessConfig(() => __LastAppVersion ?? (__LastAppVersion = ((string)(this["LastAppVersion"]))), () => (string)null);
            }
            set {
                __LastAppVersion = value;
                this["LastAppVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Nullable<global::System.DateTime> UpdateCheckDate {
            get {
                return AccessConfig(() => __UpdateCheckDate ?? (__UpdateCheckDate = ((global::System.Nullable<global::System.DateTime>)(this["UpdateCheckDate"]))), () => default(global::System.Nullable<global::System.DateTime>));
            }
            set {
                __UpdateCheckDate = value;
                this["UpdateCheckDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Nullable<global::System.DateTime> LimitCheckDate {
            get {
                return AccessConfig(() => __LimitCheckDate ?? (__LimitCheckDate = ((global::System.Nullable<global::System.DateTime>)(this["LimitCheckDate"]))), () => default(global::System.Nullable<global::System.DateTime>));
            }
            set {
                __LimitCheckDate = value;
                this["LimitCheckDate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public Point WindowLocation {
            get {
                return AccessConfig(() => __WindowLocation ?? (__WindowLocation = ((global::System.Windows.Point?)(this["WindowLocation"]))) ?? new Point(double.NaN, double.NaN), () => new Point(double.NaN, double.NaN));
            }
            set {
                __WindowLocation = value;
                this["WindowLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Windows.Size WindowSize {
            get {
                return AccessConfig(() => __WindowSize ?? (__WindowSize = ((global::System.Windows.Size?)(this["WindowSize"]))) ?? new global::System.Windows.Size(double.NaN, double.NaN), () => new global::System.Windows.Size(double.NaN, double.NaN));
            }
            set {
                __WindowSize = value;
                this["WindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Windows.Size HyCReaderWindowSize {
            get {
                return AccessConfig(() => __HyCReaderWindowSize ?? (__HyCReaderWindowSize = ((global::System.Windows.Size?)(this["HyCReaderWindowSize"]))) ?? new global::System.Windows.Size(double.NaN, double.NaN), () => new global::System.Windows.Size(double.NaN, double.NaN));
            }
            set {
                __HyCReaderWindowSize = value;
                this["HyCReaderWindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkStore {
            get { return AccessConfig(() => ((string)(this["LinkStore"])), () => (string)null); }
            set { this["LinkStore"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkLogin {
            get { return AccessConfig(() => ((string)(this["LinkLogin"])), () => (string)null); }
            set { this["LinkLogin"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkSignup {
            get {
                return AccessConfig(() => ((string)(this["LinkSignup"])), () => (string)null);
            }
            set {
                this["LinkSignup"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkHelp {
            get {
                return AccessConfig(() => ((string)(this["LinkHelp"])), () => (string)null);
            }
            set {
                this["LinkHelp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkContact {
            get {
                return AccessConfig(() => ((string)(this["LinkContact"])), () => (string)null);
            }
            set {
                this["LinkContact"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkAgreements {
            get {
                return AccessConfig(() => ((string)(this["LinkAgreements"])), () => (string)null);
            }
            set { this["LinkAgreements"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkPrivacyPolicy {
            get {
                return AccessConfig(() => ((string)(this["LinkPrivacyPolicy"])), () => (string)null);
            }
            set {
                this["LinkPrivacyPolicy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkDownload {
            get {
                return AccessConfig(() => ((string)(this["LinkDownload"])), () => (string)null);
            }
            set {
                this["LinkDownload"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkTtimeDl {
            get {
                return AccessConfig(() => ((string)(this["LinkTtimeDl"])), () => (string)null);
            }
            set {
                this["LinkTtimeDl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkBunkoviewerDl {
            get {
                return AccessConfig(() => ((string)(this["LinkBunkoviewerDl"])), () => (string)null);
            }
            set
            {
                this["LinkBunkoviewerDl"] = value;

            }
        }
        
        public bool UseProxyDefaultCredentials{
            get { return false; }
            set {  }
        }

        public bool IsUpgraded { get; private set; }
                
        /// <summary>
        /// コンフィグアクセサ
        /// Try-Catch で取得に失敗したら既定値をリターンする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="accessConfig">Config の値を返す Lambda</param>
        /// <param name="getDefault">既定値を返す Lambda</param>
        /// <returns>Config の値 / or 既定値</returns>
        private T AccessConfig<T>(Func<T> accessConfig, Func<T> getDefault)
        {
            try
            {
                return accessConfig();
            }
            catch (global::System.Configuration.ConfigurationErrorsException)
            {
                return getDefault();
            }
            catch (global::System.Configuration.SettingsPropertyNotFoundException)
            {
                return getDefault();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Application()
        {
            // バージョン番号と前回起動時に保存したバージョン番号を比較し
            // 異なっていた場合に Application.Upgrade() でアプリ設定を
            // 前回バージョンのものにアップグレードする。
            var app_version = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (LastAppVersion != app_version)
            {
                // アプリ設定をアップグレードする
                Upgrade();
                LastAppVersion = app_version;
                IsUpgraded = true;
            }
            else
            {
                IsUpgraded = false;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsInfomationExpanded
        {
            get { return AccessConfig(() => __IsInfomationExpanded ?? (__IsInfomationExpanded = (bool)this["IsInfomationExpanded"]) ?? false, () => false); }
            set
            {
                __IsInfomationExpanded = value;
                this["IsInfomationExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsShelfExpanded
        {
            get { return AccessConfig(() => __IsShelfExpanded ?? (__IsShelfExpanded = (bool)this["IsShelfExpanded"]) ?? true, () => false); }
            set
            {
                __IsShelfExpanded = value;
                this["IsShelfExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsSecreShelfExpanded
        {
            get { return AccessConfig(() => __IsSecreShelfExpanded ?? (__IsSecreShelfExpanded = (bool)this["IsSecreShelfExpanded"]) ?? true, () => false); }
            set
            {
                __IsSecreShelfExpanded = value;
                this["IsSecreShelfExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsSmartShelfExpanded
        {
            get { return AccessConfig(() => __IsSmartShelfExpanded ?? (__IsSmartShelfExpanded = (bool)this["IsSmartShelfExpanded"]) ?? true, () => false); }
            set
            {
                __IsSmartShelfExpanded = value;
                this["IsSmartShelfExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsCroudExpanded
        {
            get { return AccessConfig(() => __IsCroudExpanded ?? (__IsCroudExpanded = (bool)this["IsCroudExpanded"]) ?? false, () => false); }
            set
            {
                __IsCroudExpanded = value;
                this["IsCroudExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsSettingExpanded
        {
            get { return AccessConfig(() => __IsSettingExpanded ?? (__IsSettingExpanded = (bool)this["IsSettingExpanded"]) ?? false, () => false);}
            set
            {
                __IsSettingExpanded = value;
                this["IsSettingExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsRecentReadBookExpanded
        {
            get { return AccessConfig(() => __IsRecentReadBookExpanded ?? (__IsRecentReadBookExpanded = (bool)this["IsRecentReadBookExpanded"]) ?? false, () => false); }
            set
            {
                __IsRecentReadBookExpanded = value;
                this["IsRecentReadBookExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double ThumbnailSize
        {
            get { return AccessConfig(() => __ThumbnailSize ?? (__ThumbnailSize = (double?)this["ThumbnailSize"]) ?? 100d, () => 100d); }
            set
            {
                __ThumbnailSize = value;
                this["ThumbnailSize"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public double LeftPaneWidth
        {
            get { return AccessConfig(() => __LeftPaneWidth ?? (__LeftPaneWidth = (double?)this["LeftPaneWidth"]) ?? 1d, () => 1d); }
            set
            {
                __LeftPaneWidth = value;
                this["LeftPaneWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool LeftPaneDisp
        {
            get { return AccessConfig(() => __LeftPaneDisp ?? (__LeftPaneDisp = (bool?)this["LeftPaneDisp"]) ?? true, () => true); }
            set
            {
                __LeftPaneDisp = value;
                this["LeftPaneDisp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("285")]
        public double RightPaneWidth
        {
            get { return AccessConfig(() => __RightPaneWidth ?? (__RightPaneWidth = (double?)this["RightPaneWidth"]) ?? 1d, () => 1d); }
            set
            {
                __RightPaneWidth = value;
                this["RightPaneWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool RightPaneDisp
        {
            get { return AccessConfig(() => __RightPaneDisp ?? (__RightPaneDisp = (bool?)this["RightPaneDisp"]) ?? true, () => true); }
            set
            {
                __RightPaneDisp = value;
                this["RightPaneDisp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string AppverstrForLastupdatedNativeDBScheme
        {
            get { return AccessConfig(() => __AppverstrForLastupdatedNativeDBScheme ?? (__AppverstrForLastupdatedNativeDBScheme = ((string)(this["AppverstrForLastupdatedNativeDBScheme"]))), () => (string)null); }
            set
            {
                __AppverstrForLastupdatedNativeDBScheme = value;
                this["AppverstrForLastupdatedNativeDBScheme"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string[] ShownAppControlIDsArray
        {
            get { return AccessConfig(() => __ShownAppControlIDsArray ?? (__ShownAppControlIDsArray = ((string[])(this["ShownAppControlIDsArray"]))), () => (string[])null); }
            set
            {
                __ShownAppControlIDsArray = value;
                this["ShownAppControlIDsArray"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string GestDownloadDirectory
        {
            get {
                return AccessConfig(() => __GestDownloadDirectory ?? (__GestDownloadDirectory = ((string)(this["GestDownloadDirectory"]))) ?? string.Empty, () => (string)null); 
                
            }
            set
            {
                __GestDownloadDirectory = value;
                this["GestDownloadDirectory"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool NewFeatureIntroduction
        {
            get { return AccessConfig(() => __NewFeatureIntroduction ?? (__NewFeatureIntroduction = (bool?)this["NewFeatureIntroduction"]) ?? true, () => true); }
            set
            {
                __NewFeatureIntroduction = value;
                this["NewFeatureIntroduction"] = value;
            }
        }
    }
}
