/*
 * Exposes the application's persisted user settings as a single, lazily created instance built on
 * ApplicationSettingsBase, where each typed property reads and writes the base class indexer under
 * its own name. On first access the constructor compares the stored LastAppVersion with the
 * running assembly's version. When they differ, it pulls user values forward from the previous
 * version and records that an upgrade happened. Most properties keep a nullable backing field as a
 * read cache that is filled on first read and overwritten on every write, while the help-link
 * strings go straight to the indexer each time. Every getter goes through CatchedGetPropertyValue,
 * so configuration read errors give a fixed fallback instead of an exception. Setting EbookOnly
 * raises a change event later, on the synchronization context of the thread that set it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace GarbeLia.Core.Common.Configs
{
    /// <summary>
    /// Names the settings group; the local file settings provider uses it as the section name under
    /// which these values are written in the user config file.
    /// </summary>
    [global::System.Configuration.SettingsGroupName("app_settings")]
    internal sealed class Application : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Holds the instance handed out by Config; it stays null until Config is first read.
        /// </summary>
        private static Application s_Config;

        /// <summary>
        /// Private, so instances come only from Config. Nothing is cached yet when Upgrade runs
        /// here, apart from LastAppVersion, which is overwritten right after. The first values that
        /// later getters cache are therefore the upgraded ones.
        /// </summary>
        private Application()
        {
            var ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // With nothing stored, LastAppVersion reads as its "0" attribute default, which never
            // equals a four-part version, so this branch also runs on a first launch.
            if (LastAppVersion != ver)
            {
                // 最終アプリケーションバージョンがカレントのアセンブリバージョンと違っていたら、
                // ユーザースコープの設定値を前回バージョンの値に上書きする。
                this.Upgrade();

                // Must come after Upgrade, because Upgrade replaces user values, LastAppVersion
                // included, with the previous version's. Stamping the current version afterwards
                // is what keeps the branch from firing again once settings are saved.
                LastAppVersion = ver;
                // Lets callers see, after startup, that user settings were carried over from
                // another version during this run.
                IsUpgraded = true;
            }
            else
            {
                // Set explicitly when the versions match, so IsUpgraded reflects only this run's
                // check.
                IsUpgraded = false;
            }
        }

        public static Application Config
        {
            get
            {
                // Creates the instance on the first read; later reads return the same object, so
                // all callers share one cache and one event.
                return s_Config ?? (s_Config = new Application());
            }
        }

        /// <summary>
        /// Token source of the most recent pending EbookOnly notification; each change cancels it
        /// and replaces it while holding s_LockObj.
        /// </summary>
        private System.Threading.CancellationTokenSource s_cts = null;
        /// <summary>
        /// Guards the cancel-and-replace of s_cts in OnEbookOnlyChanged when EbookOnly is set from
        /// more than one thread.
        /// </summary>
        private readonly object s_LockObj = new object();

        /// <summary>
        /// Read caches, one per cached property: null means not yet read, so the next get reads the
        /// indexer and stores the result here, and setters write both the cache and the indexer.
        /// For string and array settings a stored null cannot be cached and is read again on every
        /// call.
        /// </summary>
        private bool? m_HasAccount;
        private string m_StoreType;
        private bool? m_EbookOnly;
        private string m_CloudBookListSortColumn;
        private bool? m_CloudBookIgnoreImported;
        private double? m_HyCMagnification;
        private string m_LastAppVersion;
        private DateTime? m_UpdateCheckDate;
        private DateTime? m_LimitCheckDate;
        /// <summary>
        /// Point and Size are held as nullable so that a field not yet read differs from a real
        /// stored value.
        /// </summary>
        private Point? m_WindowLocation;
        private Size? m_WindowSize;
        private Size? m_HyCReaderWindowSize;
        private bool? m_IsInfomationExpanded;
        private bool? m_IsShelfExpanded;
        private bool? m_IsSecreShelfExpanded;
        private bool? m_IsSmartShelfExpanded;
        private bool? m_IsCroudExpanded;
        private bool? m_IsSettingExpanded;
        private bool? m_IsRecentReadBookExpanded;
        private double? m_ThumbnailSize;
        private double? m_LeftPaneWidth;
        private bool? m_LeftPaneDisp;
        private double? m_RightPaneWidth;
        private bool? m_RightPaneDisp;
        private string m_AppverstrForLastupdatedNativeDBScheme;
        private string[] m_ShownAppControlIDsArray;
        private string m_GestDownloadDirectory;
        private bool? m_NewFeatureIntroduction;


        /// <summary>
        /// 「起動時電書のみ一覧表示」設定値が変更された時に呼ばれるイベントハンドラです。
        /// </summary>
        private event System.EventHandler EbookOnlyChanged;

        /// <summary>
        /// Subscribes to the private EbookOnlyChanged event. Handlers run later on the scheduler
        /// captured when EbookOnly was set, not inside the setter's call.
        /// </summary>
        public void AddChangedHandler(System.EventHandler handler)
        {
            EbookOnlyChanged += handler;
        }

        /// <summary>
        /// Removing a handler that was never added leaves the event unchanged.
        /// </summary>
        public void RemoveChangedHandler(System.EventHandler handler)
        {
            EbookOnlyChanged -= handler;
        }


        /// <summary>
        /// ユーザーがログインしているか。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool HasAccount
        {
            get
            {
                // The inner cast unboxes the indexer value; the assignment expression yields the
                // bool? just cached, and the outer cast turns it back into bool. For example, once
                // false is stored, later reads return the cache without touching the indexer.
                return CatchedGetPropertyValue(
                    () => m_HasAccount ?? (bool)(m_HasAccount = (bool)(this["HasAccount"])),
                    () => false);
            }
            set
            {
                // Writing the cache together with the indexer keeps later reads from returning the
                // old cached value.
                m_HasAccount = value;
                this["HasAccount"] = value;
            }
        }

        /// <summary>
        /// 起動時電書のみ一覧表示
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool EbookOnly
        {
            get
            {
                // Same cached read as HasAccount; false comes back when the read throws.
                return CatchedGetPropertyValue(
                    () => m_EbookOnly ?? (bool)(m_EbookOnly = (bool)(this["EbookOnly"])),
                    () => false);
            }
            // Notifies on every assignment, including one that stores the value already held.
            // Handlers do not run before the setter returns; they run later through the
            // continuation in OnEbookOnlyChanged.
            set
            {
                m_EbookOnly = value;
                this["EbookOnly"] = value;

                // Notify change event.
                OnEbookOnlyChanged();
            }
        }

        #region HyC再ダウンロード

        /// <summary>
        /// クラウド本棚の並び替え情報を保持する識別子を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CloudBookListSortColumn
        {
            get
            {
                // The empty-string attribute default is cached once read. A null from the indexer
                // is not cached and is read again, and a read error gives null.
                return CatchedGetPropertyValue(
                    () => m_CloudBookListSortColumn ?? (m_CloudBookListSortColumn = (string)(this["CloudBookListSortColumn"])),
                    () => null);
            }
            set
            {
                m_CloudBookListSortColumn = value;
                this["CloudBookListSortColumn"] = value;
            }
        }

        /// <summary>
        /// クラウド本棚でインポート済みの書籍を非表示にする。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool CloudBookIgnoreImported
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => m_CloudBookIgnoreImported ?? (bool)(m_CloudBookIgnoreImported = (bool)(this["CloudBookIgnoreImported"])),
                    () => false);
            }
            set
            {
                m_CloudBookIgnoreImported = value;
                this["CloudBookIgnoreImported"] = value;
            }
        }

        #endregion

        /// <summary>
        /// ViewerControlの表示倍率
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        public double HyCMagnification
        {
            get
            {
                // Has no attribute default. If the indexer yields null, the cache stays null and
                // 1.0 is returned, so the next read goes to the indexer again. A stored 1.5 would
                // be cached and returned as 1.5.
                return CatchedGetPropertyValue(
                    () => m_HyCMagnification ?? (m_HyCMagnification = (double?)(this["HyCMagnification"])) ?? 1.0,
                    () => 1.0);
            }
            set
            {
                m_HyCMagnification = value;
                this["HyCMagnification"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string StoreType
        {
            get
            {
                // An empty stored string is cached; a null is read again on every call, and a read
                // error gives null.
                return CatchedGetPropertyValue(
                    () => m_StoreType ?? (m_StoreType = (string)(this["StoreType"])),
                    () => null);
            }
            set
            {
                m_StoreType = value;
                this["StoreType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public string LastAppVersion
        {
            get
            {
                // A read error returns null, which never matches the assembly version in the
                // constructor, so an unreadable setting also leads to Upgrade.
                return CatchedGetPropertyValue(
                    () => m_LastAppVersion ?? (m_LastAppVersion = (string)(this["LastAppVersion"])),
                    () => null);
            }
            set
            {
                m_LastAppVersion = value;
                this["LastAppVersion"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public System.Nullable<System.DateTime> UpdateCheckDate
        {
            get
            {
                // Casting to the nullable type lets a missing date come back as null without an
                // exception. A null result is not cached, so it is read again next time.
                return CatchedGetPropertyValue(
                    () => m_UpdateCheckDate ?? (m_UpdateCheckDate = (System.Nullable<System.DateTime>)(this["UpdateCheckDate"])),
                    () => null);
            }
            set
            {
                m_UpdateCheckDate = value;
                this["UpdateCheckDate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public System.Nullable<System.DateTime> LimitCheckDate
        {
            get
            {
                // Same nullable-date handling as UpdateCheckDate: null is returned and re-read on
                // each call until a date is set.
                return CatchedGetPropertyValue(
                    () => m_LimitCheckDate ?? (m_LimitCheckDate = (System.Nullable<System.DateTime>)(this["LimitCheckDate"])),
                    () => null);
            }
            set
            {
                m_LimitCheckDate = value;
                this["LimitCheckDate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public System.Windows.Point WindowLocation
        {
            get
            {
                // A point with NaN coordinates is returned both when the indexer yields null and
                // when the read fails. Callers can detect it with double.IsNaN, since NaN never
                // equals itself.
                return CatchedGetPropertyValue(
                    () => m_WindowLocation ?? (m_WindowLocation = (System.Windows.Point?)(this["WindowLocation"])) ?? new System.Windows.Point(double.NaN, double.NaN),
                    () => new System.Windows.Point(double.NaN, double.NaN));
            }
            set
            {
                m_WindowLocation = value;
                this["WindowLocation"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public System.Windows.Size WindowSize
        {
            get
            {
                // Uses the same NaN convention as WindowLocation: a NaN by NaN size comes back
                // when nothing usable is read.
                return CatchedGetPropertyValue(
                    () => m_WindowSize ?? (m_WindowSize = (System.Windows.Size?)(this["WindowSize"])) ?? new System.Windows.Size(double.NaN, double.NaN),
                    () => new System.Windows.Size(double.NaN, double.NaN));
            }
            set
            {
                m_WindowSize = value;
                this["WindowSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public System.Windows.Size HyCReaderWindowSize
        {
            get
            {
                // Same NaN fallback as WindowSize, kept under a separate setting name.
                return CatchedGetPropertyValue(
                    () => m_HyCReaderWindowSize ?? (m_HyCReaderWindowSize = (System.Windows.Size?)(this["HyCReaderWindowSize"])) ?? new System.Windows.Size(double.NaN, double.NaN),
                    () => new System.Windows.Size(double.NaN, double.NaN));
            }
            set
            {
                m_HyCReaderWindowSize = value;
                this["HyCReaderWindowSize"] = value;
            }
        }

        #region 「ヘルプ」から開くリンク集

        [global::System.Configuration.UserScopedSetting()]
        public string LinkStore
        {
            get
            {
                // The help-link settings keep no cache: every read goes to the indexer and every
                // write goes only to it. A read error gives null.
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkStore"])),
                    () => null);
            }
            set
            {
                this["LinkStore"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkLogin
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkLogin"])),
                    () => null);
            }
            set
            {
                this["LinkLogin"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkSignup
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkSignup"])),
                    () => null);
            }
            set
            {
                this["LinkSignup"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkHelp
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkHelp"])),
                    () => null);
            }
            set
            {
                this["LinkHelp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkContact
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkContact"])),
                    () => null);
            }
            set
            {
                this["LinkContact"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkAgreements
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkAgreements"])),
                    () => null);
            }
            set
            {
                this["LinkAgreements"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkPrivacyPolicy
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkPrivacyPolicy"])),
                    () => null);
            }
            set
            {
                this["LinkPrivacyPolicy"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkDownload
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkDownload"])),
                    () => null);
            }
            set
            {
                this["LinkDownload"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkTtimeDl
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkTtimeDl"])),
                    () => null);
            }
            set
            {
                this["LinkTtimeDl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string LinkBunkoviewerDl
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => ((string)(this["LinkBunkoviewerDl"])),
                    () => null);
            }
            set
            {
                this["LinkBunkoviewerDl"] = value;
            }
        }

        #endregion

        /// <summary>
        /// Has no settings attribute, so nothing is stored: reads always give false and assignments
        /// are ignored.
        /// </summary>
        public bool UseProxyDefaultCredentials
        {
            get { return false; }
            set { return; }
        }

        /// <summary>
        /// Starts false and changes only in the constructor, through the private setter.
        /// </summary>
        private bool m_IsUpgraded = false;
        public bool IsUpgraded
        {
            get
            {
                return this.m_IsUpgraded;
            }
            private set
            {
                this.m_IsUpgraded = value;
            }
        }

        /// <summary>
        /// Runs the reading delegate and uses the second delegate's value only for the two
        /// configuration exceptions caught here; any other exception, such as an invalid cast,
        /// reaches the caller. The fallback is not cached, so the next read tries the indexer
        /// again.
        /// </summary>
        private T CatchedGetPropertyValue<T>(
            Func<T> setter,
            Func<T> defaultProvider)
        {
            try
            {
                return setter();
            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                // Raised when the configuration file cannot be read or parsed.
                return defaultProvider();
            }
            catch (System.Configuration.SettingsPropertyNotFoundException)
            {
                // Raised by the indexer when the name has no matching settings property.
                return defaultProvider();
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool IsInfomationExpanded
        {
            get
            {
                // Same cached bool read as HasAccount, with false on a read error.
                return CatchedGetPropertyValue(
                    () => m_IsInfomationExpanded ?? (bool)(m_IsInfomationExpanded = (bool)(this["IsInfomationExpanded"])),
                    () => false);
            }
            set
            {
                m_IsInfomationExpanded = value;
                this["IsInfomationExpanded"] = value;
            }
        }

        /// <summary>
        /// 設定ファイルの書籍棚の開閉状態を表す値を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("true")]
        public bool IsShelfExpanded
        {
            get
            {
                // The attribute default of true applies when nothing is stored; false is returned
                // only when the read throws.
                return CatchedGetPropertyValue(
                    () => m_IsShelfExpanded ?? (bool)(m_IsShelfExpanded = (bool)(this["IsShelfExpanded"])),
                    () => false);
            }
            set
            {
                m_IsShelfExpanded = value;
                this["IsShelfExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("true")]
        public bool IsSecreShelfExpanded
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => m_IsSecreShelfExpanded ?? (bool)(m_IsSecreShelfExpanded = (bool)(this["IsSecreShelfExpanded"])),
                    () => false);
            }
            set
            {
                m_IsSecreShelfExpanded = value;
                this["IsSecreShelfExpanded"] = value;
            }
        }

        /// <summary>
        /// 設定ファイルのスマート本棚の開閉状態を表す値を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("true")]
        public bool IsSmartShelfExpanded
        {
            get
            {
                // Same handling as IsShelfExpanded: true when nothing is stored, false only on a
                // read error.
                return CatchedGetPropertyValue(
                    () => m_IsSmartShelfExpanded ?? (bool)(m_IsSmartShelfExpanded = (bool)(this["IsSmartShelfExpanded"])),
                    () => false);
            }
            set
            {
                m_IsSmartShelfExpanded = value;
                this["IsSmartShelfExpanded"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool IsCroudExpanded
        {
            get
            {
                // Cached bool read; false both by attribute default and on a read error.
                return CatchedGetPropertyValue(
                    () => m_IsCroudExpanded ?? (bool)(m_IsCroudExpanded = (bool)(this["IsCroudExpanded"])),
                    () => false);
            }
            set
            {
                m_IsCroudExpanded = value;
                this["IsCroudExpanded"] = value;
            }
        }

        /// <summary>
        /// 設定ファイルの「ストア」の開閉状態を表す値を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool IsSettingExpanded
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => m_IsSettingExpanded ?? (bool)(m_IsSettingExpanded = (bool)(this["IsSettingExpanded"])),
                    () => false);
            }
            set
            {
                m_IsSettingExpanded = value;
                this["IsSettingExpanded"] = value;
            }
        }

        /// <summary>
        /// 設定ファイルの「最近読んだ本」の開閉状態を表す値を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("false")]
        public bool IsRecentReadBookExpanded
        {
            get
            {
                return CatchedGetPropertyValue(
                    () => m_IsRecentReadBookExpanded ?? (bool)(m_IsRecentReadBookExpanded = (bool)(this["IsRecentReadBookExpanded"])),
                    () => false);
            }
            set
            {
                m_IsRecentReadBookExpanded = value;
                this["IsRecentReadBookExpanded"] = value;
            }
        }

        /// <summary>
        /// 設定ファイルの書籍棚のサムネール表示サイズの値を取得/設定します。
        /// </summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("100")]
        public double ThumbnailSize
        {
            get
            {
                // 100 is used both for a null from the indexer and for a read error, the same as
                // the attribute default.
                return CatchedGetPropertyValue(
                    () => m_ThumbnailSize ?? (m_ThumbnailSize = (double?)(this["ThumbnailSize"])) ?? 100.0,
                    () => 100.0);
            }
            set
            {
                m_ThumbnailSize = value;
                this["ThumbnailSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("250")]
        public double LeftPaneWidth
        {
            get
            {
                // With nothing stored, the attribute default of 250 comes back; 1.0 is returned
                // only when the indexer yields null or the read throws.
                return CatchedGetPropertyValue(
                    () => m_LeftPaneWidth ?? (m_LeftPaneWidth = (double?)(this["LeftPaneWidth"])) ?? 1.0,
                    () => 1.0);
            }
            set
            {
                m_LeftPaneWidth = value;
                this["LeftPaneWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("true")]
        public bool LeftPaneDisp
        {
            get
            {
                // Casting to bool? rather than bool means a null stored value gives true instead
                // of an exception.
                return CatchedGetPropertyValue(
                    () => m_LeftPaneDisp ?? (m_LeftPaneDisp = (bool?)(this["LeftPaneDisp"])) ?? true,
                    () => true);
            }
            set
            {
                m_LeftPaneDisp = value;
                this["LeftPaneDisp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("285")]
        public double RightPaneWidth
        {
            get
            {
                // With nothing stored, the attribute default of 285 comes back; 1.0 is returned
                // only for a null value or a read error.
                return CatchedGetPropertyValue(
                    () => m_RightPaneWidth ?? (m_RightPaneWidth = (double?)(this["RightPaneWidth"])) ?? 1.0,
                    () => 1.0);
            }
            set
            {
                m_RightPaneWidth = value;
                this["RightPaneWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("true")]
        public bool RightPaneDisp
        {
            get
            {
                // Same nullable handling as LeftPaneDisp, so null and read errors both give true.
                return CatchedGetPropertyValue(
                    () => m_RightPaneDisp ?? (m_RightPaneDisp = (bool?)(this["RightPaneDisp"])) ?? true,
                    () => true);
            }
            set
            {
                m_RightPaneDisp = value;
                this["RightPaneDisp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string AppverstrForLastupdatedNativeDBScheme
        {
            get
            {
                // Has no attribute default; null is returned when the indexer yields null or the
                // read fails, and in that case the next call reads again.
                return CatchedGetPropertyValue(
                    () => m_AppverstrForLastupdatedNativeDBScheme ?? (m_AppverstrForLastupdatedNativeDBScheme = (string)(this["AppverstrForLastupdatedNativeDBScheme"])),
                    () => null);
            }
            set
            {
                m_AppverstrForLastupdatedNativeDBScheme = value;
                this["AppverstrForLastupdatedNativeDBScheme"] = value;
            }
        }

        [global::System.Configuration.UserScopedSetting()]
        public string[] ShownAppControlIDsArray
        {
            get
            {
                // The getter hands out the cached array itself, so changes to its elements show up
                // in later reads without the setter being called.
                return CatchedGetPropertyValue(
                    () => m_ShownAppControlIDsArray ?? (m_ShownAppControlIDsArray = (string[])(this["ShownAppControlIDsArray"])),
                    () => null);
            }
            set
            {
                m_ShownAppControlIDsArray = value;
                this["ShownAppControlIDsArray"] = value;
            }
        }

        /// <summary>
        /// GEST検索結果ファイルの保存先パスを取得/設定します。
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        public string GestDownloadDirectory
        {
            get
            {
                // A null from the indexer becomes string.Empty for the caller while the cache
                // stays null, so each read goes back to the indexer. A read error gives null
                // rather than an empty string.
                return CatchedGetPropertyValue(
                    () => m_GestDownloadDirectory ?? (m_GestDownloadDirectory = (string)(this["GestDownloadDirectory"])) ?? string.Empty,
                    () => null);
            }
            set
            {
                m_GestDownloadDirectory = value;
                this["GestDownloadDirectory"] = value;
            }
        }

        /// <summary>
        /// 新機能のアニメーションをするかどうか。
        /// </summary>
        [System.Configuration.UserScopedSetting()]
        [System.Configuration.DefaultSettingValue("false")]
        public bool NewFeatureIntroduction
        {
            get
            {
                // With nothing stored, the attribute default of false comes back; true is returned
                // only when the indexer yields null or the read throws.
                return CatchedGetPropertyValue(
                    () => m_NewFeatureIntroduction ?? (m_NewFeatureIntroduction = (bool?)(this["NewFeatureIntroduction"])) ?? true,
                    () => true);
            }
            set
            {
                m_NewFeatureIntroduction = value;
                this["NewFeatureIntroduction"] = value;
            }
        }

        #region Logics

        /// <summary>
        /// プロパティ(EbookOnly)が新しい値により変更された時に発生します。
        /// </summary>
        private void OnEbookOnlyChanged()
        {
            // The lock makes cancelling the old source and installing the new one a single step,
            // so two quick changes cannot both leave their sources live.
            lock (s_LockObj)
            {
                // Cancelling stops the previous empty task only if it has not started; that task
                // then ends Canceled and its notification is skipped. If it already ran, its
                // notification still goes out.
                if (s_cts != null)
                {
                    // Cancel runs callbacks registered on the token and can rethrow their failures
                    // as AggregateException. Catching here keeps a failing callback from blocking
                    // the new notification.
                    try
                    {
                        s_cts.Cancel();
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                }

                // The continuation below runs on this scheduler, so handlers execute on the setter
                // thread's synchronization context, such as the WPF dispatcher. On a thread with
                // no SynchronizationContext this throws InvalidOperationException, which leaves
                // the EbookOnly setter after the value is already stored.
                var ts = TaskScheduler.FromCurrentSynchronizationContext();

                // A fresh source for each change; keeping it in s_cts lets the next change cancel
                // this notification.
                var cts = new System.Threading.CancellationTokenSource();
                s_cts = cts;

                // The task body is empty. It exists so the token can cancel the notification
                // before delivery, and it runs on the thread pool so the setter does not wait.
                var t = System.Threading.Tasks.Task.Factory.StartNew(
                    () =>
                    {
                    },
                    cts.Token,
                    TaskCreationOptions.None,
                    TaskScheduler.Default);

                // The continuation has no options, so it runs whatever the task's outcome and
                // checks the status itself.
                t.ContinueWith(
                    (task) =>
                    {
                        // Only a task that ran to completion raises the event; one cancelled
                        // through s_cts ends Canceled and is skipped.
                        if (task.Status == TaskStatus.RanToCompletion && task.Exception == null)
                        {
                            // Copying the delegate to a local means that a handler removed on
                            // another thread between the null check and the call cannot cause a
                            // null invocation.
                            var handler = EbookOnlyChanged;
                            if (handler != null)
                                handler(this, EventArgs.Empty);
                        }
                    },
                    ts);
            }
        }

        #endregion
    }
}
