/*
 * Lazily created, per-user application settings with a read cache and a fallback on configuration
 * errors. Each property keeps its value in a private nullable field after the first read through
 * the settings indexer, and each setter updates that field and the indexer together. Every read
 * goes through Try, which returns a hard-coded fallback instead of throwing when the configuration
 * cannot be read or the property is unknown. The private constructor runs once, from Config, and
 * migrates the previous version's settings when the assembly version changes. Setting EbookOnly
 * also starts a background task whose successful completion notifies registered handlers on the UI
 * thread.
 */
using System;

namespace GarbeLia.Core.Common.Configs {
    
    
    [System.Configuration.SettingsGroupNameAttribute("app_settings")]
    internal sealed partial class Application : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Lock guarding the replacement of the EbookOnly cancellation source and the start of its
        /// task, so two overlapping setter calls cannot swap cTasEbookOnly halfway through.
        /// </summary>
        private object syncObject = new object();

        /// <summary>
        /// Read cache: null means the setting has not been read from the store yet. After the first
        /// successful read, or any set, the getter no longer touches the indexer.
        /// </summary>
        private bool? hasAccount;
        private string storeType;
        /// <summary>
        /// Delegate chain invoked after an EbookOnly background task completes successfully. It is
        /// changed only through AddSettingsChangedHandler and RemoveSettingsChangedHandler.
        /// </summary>
        private EventHandler settingsChangedHandler;
        private bool? ebookOnly;
        private string cloudBookListSortColumn;
        private bool? cloudBookIgnoreImported;
        private double? hyCMagnification;
        private string lastAppVersion;
        private global::System.Nullable<global::System.DateTime> updateCheckDate;
        private global::System.Nullable<global::System.DateTime> limitCheckDate;
        private global::System.Nullable<global::System.Windows.Point> windowLocation;
        private global::System.Nullable<global::System.Windows.Size> windowSize;
        private global::System.Nullable<global::System.Windows.Size> hyCReaderWindowSize;
        private bool isUpgraded;
        private bool? isInfomationExpanded;
        private bool? isShelfExpanded;
        private bool? isSecreShelfExpanded;
        private bool? isSmartShelfExpanded;
        private bool? isCroudExpanded;
        private bool? isSettingExpanded;
        private bool? isRecentReadBookExpanded;
        private double? thumbnailSize;
        private double? leftPaneWidth;
        private bool? leftPaneDisp;
        private double? rightPaneWidth;
        private bool? rightPaneDisp;
        private string appverstrForLastupdatedNativeDBScheme;
        /// <summary>
        /// Reference-typed caches have no HasValue, so a null stored value is not cached and is
        /// read again on every get.
        /// </summary>
        private string[] shownAppControlIDsArray;
        private string gestDownloadDirectory;
        private bool? newFeatureIntroduction;

        /// <summary>
        /// Private, so the only instance comes from Config. The version check runs once per
        /// process.
        /// </summary>
        private Application()
        {
            String asmVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // On a first run the stored value is the declared default "0", so any real version
            // differs and the upgrade branch runs. It also runs after each update that changes the
            // assembly version.
            if (LastAppVersion != asmVer)
            {
                // ApplicationSettingsBase.Upgrade copies values from the previous version's user
                // settings. Apart from lastAppVersion, no cache field has been filled yet, so
                // later getters read the migrated values.
                this.Upgrade();
                // Storing the current version makes the next start take the else branch, unless
                // the assembly version changes again.
                LastAppVersion = asmVer;
                IsUpgraded = true;
            }
            else
            {
                // Same version as last time, so no migration happened during this start.
                IsUpgraded = false;
            }
        }

        /// <summary>
        /// Single shared instance, created on the first Config access.
        /// </summary>
        private static Application cGarbeLiaSetting;

        /// <summary>
        /// Entry point for all settings access. The first call builds the instance, which runs the
        /// version check and possible upgrade.
        /// </summary>
        public static Application Config
        {   
            get {
                // Lazy creation with ??. Two threads entering at the same moment can each
                // construct an instance, and only the last assignment is kept.
                return cGarbeLiaSetting ?? (cGarbeLiaSetting = new Application());
            }
        }

        /// <summary>
        /// Boolean getters follow one pattern: unbox the stored value once into the nullable cache,
        /// return it, and return the literal fallback if Try catches a configuration error.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool HasAccount
        {
            get
            {
                return Try(() => {
                        if (!hasAccount.HasValue)
                        {
                            // Unboxing cast. It depends on the store holding a bool, which the
                            // DefaultSettingValue "false" provides when nothing is saved.
                            hasAccount = (bool)this["HasAccount"];
                        }
                        return hasAccount.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            // Setters write the cache first and then the indexer, so a following get returns the
            // new value without rereading. Only the in-memory settings collection changes here;
            // writing it to the user config file takes a separate Save call on the base class.
            set
            {
                hasAccount = value;
                this["HasAccount"] = this.hasAccount;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StoreType
        {
            get
            {
                return Try(() => {
                        // Reads and caches in one expression. If the stored value is null, the
                        // field stays null and the next get reads the indexer again.
                        return storeType ?? (storeType = (string)this["StoreType"]);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                storeType = value;
                this["StoreType"] = this.storeType;
            }
        }

        /// <summary>
        /// Delegate combination. Adding the same handler twice makes it run twice per notification.
        /// </summary>
        public void AddSettingsChangedHandler(EventHandler h)
        {
            settingsChangedHandler += h;
        }

        /// <summary>
        /// Removes the last matching occurrence. Removing a handler that was never added has no
        /// effect.
        /// </summary>
        public void RemoveSettingsChangedHandler(EventHandler h)
        {
            settingsChangedHandler -= h;
        }

        /// <summary>
        /// Changing this setting, unlike the other properties, also starts background work through
        /// doTaskEbookOnlyHasChanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool EbookOnly
        {
            get
            {
                return Try(() => {
                        if (!ebookOnly.HasValue)
                        {
                            ebookOnly = (bool)this["EbookOnly"];
                        }
                        return ebookOnly.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                ebookOnly = value;
                // The new value is cached and stored before the task starts, so the task and any
                // handler it triggers see the updated setting.
                this["EbookOnly"] = this.ebookOnly;

                // ここからタスクの起動
                doTaskEbookOnlyHasChanged();
            }
        }

        /// <summary>
        /// Starts EbookOnlyTask on a pool thread and calls the registered handlers on the UI thread
        /// once it finishes. A task started by an earlier call is cancelled first, so a newer
        /// change supersedes an older one. It must be called on a thread with a synchronization
        /// context, because FromCurrentSynchronizationContext throws InvalidOperationException
        /// otherwise.
        /// </summary>
        void doTaskEbookOnlyHasChanged()
        {
            // Held while the old source is cancelled and the new one is stored and started, so
            // each call replaces cTasEbookOnly as one step.
            lock (syncObject)
            {
                // Continuation body. ContinueWith is called without continuation options, so it
                // runs whether the worker finished, faulted or was cancelled. The status check
                // below filters those cases.
                Action<System.Threading.Tasks.Task> A = t =>
                {
                    // Only a worker that ran to completion triggers notification. A cancelled task
                    // (for example, cancelled before it was scheduled) or a faulted one ends
                    // silently here.
                    if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && t.Exception == null)
                    {
                        // Copying the delegate to a local first keeps the null check and the call
                        // on the same chain, even if a handler is removed in between.
                        EventHandler handler = settingsChangedHandler;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                        }
                    }
                };

                // Null on the first change after start, when there is no previous task to cancel.
                if (cTasEbookOnly != null)
                {
                    try
                    {
                        // Signals the previous token. If that task has not started yet, StartNew's
                        // token check keeps it from running. If it is already running, only code
                        // that observes the token reacts. The catches cover exceptions that
                        // registered cancellation callbacks can raise through Cancel.
                        cTasEbookOnly.Cancel(); // タスクの中身の待ち状態を解除し殺してしまう
                    }
                    catch (OperationCanceledException) { }
                    catch (AggregateException) { }
                }
                 // Captured here, on the calling thread, so the continuation is posted back to
                 // that thread's context.
                 var uiScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();  // Called on UI Thread (important)
                 // A fresh source for each change, so cancelling a later task never affects this
                 // one and the other way round.
                 var cancellationSource = new System.Threading.CancellationTokenSource();
                // Stored before the task starts, so the next call to this method cancels this
                // task.
                cTasEbookOnly = cancellationSource;
                 // The worker runs on TaskScheduler.Default, the thread pool, and gets the token.
                 // The continuation A is scheduled on uiScheduler, so handlers run on the UI
                 // thread.
                 System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Worker Thread (important)
                       EbookOnlyTask(cancellationSource.Token);
                    }, cancellationSource.Token, System.Threading.Tasks.TaskCreationOptions.None,  System.Threading.Tasks.TaskScheduler.Default).ContinueWith(A, uiScheduler);
                // Continuation Task called on UI Thread (important)
            }
        }

        /// <summary>
        /// Source of the most recently started EbookOnly task. It is replaced on every EbookOnly
        /// set and touched only inside the lock.
        /// </summary>
        System.Threading.CancellationTokenSource cTasEbookOnly;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CloudBookListSortColumn
        {
            get
            {
                return Try(() => {
                        return cloudBookListSortColumn ?? (cloudBookListSortColumn = (string)this["CloudBookListSortColumn"]);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                cloudBookListSortColumn = value;
                this["CloudBookListSortColumn"] = this.cloudBookListSortColumn;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool CloudBookIgnoreImported
        {
            get
            {
                return Try(() => {
                        if (!cloudBookIgnoreImported.HasValue)
                        {
                            cloudBookIgnoreImported = (bool)this["CloudBookIgnoreImported"];
                        }
                        return cloudBookIgnoreImported.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                cloudBookIgnoreImported = value;
                this["CloudBookIgnoreImported"] = this.cloudBookIgnoreImported;
            }
        }

        /// <summary>
        /// This setting has no DefaultSettingValue attribute, so the cast goes through double? and
        /// the getter supplies the fallback itself.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public double HyCMagnification
        {
            get
            {
                return Try(() => {
                        if (!hyCMagnification.HasValue)
                        {
                            hyCMagnification = (double?)this["HyCMagnification"];
                        }
                        // A null stored value yields 1. It is not cached, so the indexer is read
                        // again next time.
                        return hyCMagnification ?? 1d;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return 1d;
                });
            }
            set
            {
                hyCMagnification = value;
                this["HyCMagnification"] = this.hyCMagnification;
            }
        }

        /// <summary>
        /// Written by the constructor's version check. Its default "0" guarantees that the first
        /// run is treated as a version change.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string LastAppVersion
        {
            get
            {
                return Try(() => {
                        return lastAppVersion ?? (lastAppVersion = (string)this["LastAppVersion"]);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                lastAppVersion = value;
                this["LastAppVersion"] = this.lastAppVersion;
            }
        }

        /// <summary>
        /// Date settings return null both when nothing is stored and on a configuration error. A
        /// null value is not cached, so every get reads the indexer again until a date is set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Nullable<global::System.DateTime> UpdateCheckDate
        {
            get
            {
                return Try(() => {
                        if (!updateCheckDate.HasValue)
                        {
                            // The cast to a nullable DateTime accepts a null stored value without
                            // throwing.
                            updateCheckDate = (global::System.Nullable<global::System.DateTime>)this["UpdateCheckDate"];
                        }
                        return updateCheckDate;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                updateCheckDate = value;
                this["UpdateCheckDate"] = this.updateCheckDate;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Nullable<global::System.DateTime> LimitCheckDate
        {
            get
            {
                return Try(() => {
                        if (!limitCheckDate.HasValue)
                        {
                            limitCheckDate = (global::System.Nullable<global::System.DateTime>)this["LimitCheckDate"];
                        }
                        return limitCheckDate;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                limitCheckDate = value;
                this["LimitCheckDate"] = this.limitCheckDate;
            }
        }

        /// <summary>
        /// Position and size getters return NaN components when nothing is stored or the
        /// configuration cannot be read. Callers can test with double.IsNaN to tell "never saved"
        /// from a real value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Windows.Point WindowLocation
        {
            get
            {
                return Try(() => {
                        if (!windowLocation.HasValue)
                        {
                            windowLocation = (global::System.Nullable<global::System.Windows.Point>)this["WindowLocation"];
                        }
                        // Example: no saved location returns Point(NaN, NaN). It is not cached, so
                        // a later set followed by a get returns the stored point.
                        return windowLocation ?? new global::System.Windows.Point(double.NaN, double.NaN);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return new global::System.Windows.Point(double.NaN, double.NaN);
                });
            }
            set
            {
                windowLocation = value;
                this["WindowLocation"] = this.windowLocation;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Windows.Size WindowSize
        {
            get
            {
                return Try(() => {
                        if (!windowSize.HasValue)
                        {
                            windowSize = (global::System.Nullable<global::System.Windows.Size>)this["WindowSize"];
                        }
                        return windowSize ?? new global::System.Windows.Size(double.NaN, double.NaN);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return new global::System.Windows.Size(double.NaN, double.NaN);
                });
            }
            set
            {
                windowSize = value;
                this["WindowSize"] = this.windowSize;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Windows.Size HyCReaderWindowSize
        {
            get
            {
                return Try(() => {
                        if (!hyCReaderWindowSize.HasValue)
                        {
                            hyCReaderWindowSize = (global::System.Nullable<global::System.Windows.Size>)this["HyCReaderWindowSize"];
                        }
                        return hyCReaderWindowSize ?? new global::System.Windows.Size(double.NaN, double.NaN);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return new global::System.Windows.Size(double.NaN, double.NaN);
                });
            }
            set
            {
                hyCReaderWindowSize = value;
                this["HyCReaderWindowSize"] = this.hyCReaderWindowSize;
            }
        }

        /// <summary>
        /// The Link* properties have no cache field. Each get reads the indexer directly and
        /// returns null on a configuration error or when nothing is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkStore
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkStore"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            // Writes the indexer only. With no cache to update, the next get reads this value back
            // from the indexer.
            set
            {
                this["LinkStore"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkLogin
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkLogin"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkLogin"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkSignup
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkSignup"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkSignup"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkHelp
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkHelp"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkHelp"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkContact
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkContact"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkContact"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkAgreements
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkAgreements"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkAgreements"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkPrivacyPolicy
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkPrivacyPolicy"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkPrivacyPolicy"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkDownload
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkDownload"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkDownload"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkTtimeDl
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkTtimeDl"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkTtimeDl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LinkBunkoviewerDl
        {
            get
            {
                return Try(() => {
                        return ((string)(this["LinkBunkoviewerDl"]));
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                this["LinkBunkoviewerDl"] = value;
            }
        }

        /// <summary>
        /// Not a stored setting: it has no settings attribute and no indexer access. Reads always
        /// return false, and assigned values are discarded.
        /// </summary>
        public bool UseProxyDefaultCredentials
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Process-wide flag that is not persisted. It is true only for the run in which the
        /// constructor detected a version change and called Upgrade.
        /// </summary>
        public bool IsUpgraded
        {
            get
            {
                return isUpgraded;
            }
            // Private setter, assigned only in the constructor.
            private set
            {
                isUpgraded = value;
            }
        }

        /// <summary>
        /// Runs taskRun and, if reading the configuration fails, returns the result of the fallback
        /// delegate. Only the two configuration exception types are caught; any other exception,
        /// such as an invalid cast, propagates to the caller. The fallback is not cached, so the
        /// next get tries the store again.
        /// </summary>
        T Try<T>(Func<T> taskRun, Func<T> @catch)
        {
            try
            {
                return taskRun();
            }
            catch(global::System.Configuration.ConfigurationErrorsException)
            {
                // Raised when the user or application config file cannot be loaded or parsed.
                return @catch();
            }
            catch(global::System.Configuration.SettingsPropertyNotFoundException)
            {
                // Raised when the indexer is given a name that is not a registered setting.
                return @catch();
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsInfomationExpanded
        {
            get
            {
                return Try(() => {
                        if (!isInfomationExpanded.HasValue)
                        {
                            isInfomationExpanded = (bool)this["IsInfomationExpanded"];
                        }
                        return isInfomationExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isInfomationExpanded = value;
                this["IsInfomationExpanded"] = this.isInfomationExpanded;
            }
        }

        /// <summary>
        /// The stored default here is true, but the fallback for a configuration error is false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsShelfExpanded
        {
            get
            {
                return Try(() => {
                        if (!isShelfExpanded.HasValue)
                        {
                            isShelfExpanded = (bool)this["IsShelfExpanded"];
                        }
                        // Once cached, the value no longer follows later changes made to the
                        // indexer directly rather than through this setter.
                        return isShelfExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isShelfExpanded = value;
                this["IsShelfExpanded"] = this.isShelfExpanded;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsSecreShelfExpanded
        {
            get
            {
                return Try(() => {
                        if (!isSecreShelfExpanded.HasValue)
                        {
                            isSecreShelfExpanded = (bool)this["IsSecreShelfExpanded"];
                        }
                        return isSecreShelfExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isSecreShelfExpanded = value;
                this["IsSecreShelfExpanded"] = this.isSecreShelfExpanded;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool IsSmartShelfExpanded
        {
            get
            {
                return Try(() => {
                        if (!isSmartShelfExpanded.HasValue)
                        {
                            isSmartShelfExpanded = (bool)this["IsSmartShelfExpanded"];
                        }
                        return isSmartShelfExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isSmartShelfExpanded = value;
                this["IsSmartShelfExpanded"] = this.isSmartShelfExpanded;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsCroudExpanded
        {
            get
            {
                return Try(() => {
                        if (!isCroudExpanded.HasValue)
                        {
                            isCroudExpanded = (bool)this["IsCroudExpanded"];
                        }
                        return isCroudExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isCroudExpanded = value;
                this["IsCroudExpanded"] = this.isCroudExpanded;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsSettingExpanded
        {
            get
            {
                return Try(() => {
                        if (!isSettingExpanded.HasValue)
                        {
                            isSettingExpanded = (bool)this["IsSettingExpanded"];
                        }
                        return isSettingExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isSettingExpanded = value;
                this["IsSettingExpanded"] = this.isSettingExpanded;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool IsRecentReadBookExpanded
        {
            get
            {
                return Try(() => {
                        if (!isRecentReadBookExpanded.HasValue)
                        {
                            isRecentReadBookExpanded = (bool)this["IsRecentReadBookExpanded"];
                        }
                        return isRecentReadBookExpanded.Value;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return false;
                });
            }
            set
            {
                isRecentReadBookExpanded = value;
                this["IsRecentReadBookExpanded"] = this.isRecentReadBookExpanded;
            }
        }

        /// <summary>
        /// Read as double?, so a null stored value falls back to 100 without throwing the way an
        /// unboxing cast to double would.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double ThumbnailSize
        {
            get
            {
                return Try(() => {
                        if (!thumbnailSize.HasValue)
                        {
                            thumbnailSize = (double?)this["ThumbnailSize"];
                        }
                        // Example: a stored 140 is cached and returned as 140. A null value
                        // returns 100 and is read again next time.
                        return thumbnailSize ?? 100d;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return 100d;
                });
            }
            set
            {
                thumbnailSize = value;
                this["ThumbnailSize"] = this.thumbnailSize;
            }
        }

        /// <summary>
        /// Stored default 250. The getter's fallback, both for a null value and for a read error,
        /// is 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public double LeftPaneWidth
        {
            get
            {
                return Try(() => {
                        if (!leftPaneWidth.HasValue)
                        {
                            leftPaneWidth = (double?)this["LeftPaneWidth"];
                        }
                        return leftPaneWidth ?? 1d;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return 1d;
                });
            }
            set
            {
                leftPaneWidth = value;
                this["LeftPaneWidth"] = this.leftPaneWidth;
            }
        }

        /// <summary>
        /// Read as bool?, so a null stored value gives true instead of throwing. The same applies
        /// to RightPaneDisp.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool LeftPaneDisp
        {
            get
            {
                return Try(() => {
                        if (!leftPaneDisp.HasValue)
                        {
                            leftPaneDisp = (bool?)this["LeftPaneDisp"];
                        }
                        // A null stored value returns true but leaves the cache empty, so the
                        // indexer is read again on the next get.
                        return leftPaneDisp ?? true;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return true;
                });
            }
            set
            {
                leftPaneDisp = value;
                this["LeftPaneDisp"] = this.leftPaneDisp;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("285")]
        public double RightPaneWidth
        {
            get
            {
                return Try(() => {
                        if (!rightPaneWidth.HasValue)
                        {
                            rightPaneWidth = (double?)this["RightPaneWidth"];
                        }
                        return rightPaneWidth ?? 1d;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return 1d;
                });
            }
            set
            {
                rightPaneWidth = value;
                this["RightPaneWidth"] = this.rightPaneWidth;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool RightPaneDisp
        {
            get
            {
                return Try(() => {
                        if (!rightPaneDisp.HasValue)
                        {
                            rightPaneDisp = (bool?)this["RightPaneDisp"];
                        }
                        return rightPaneDisp ?? true;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return true;
                });
            }
            set
            {
                rightPaneDisp = value;
                this["RightPaneDisp"] = this.rightPaneDisp;
            }
        }

        /// <summary>
        /// Stores an application version string as text, with no format check. A null value is not
        /// cached.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string AppverstrForLastupdatedNativeDBScheme
        {
            get
            {
                return Try(() => {
                        return appverstrForLastupdatedNativeDBScheme ?? (appverstrForLastupdatedNativeDBScheme = (string)this["AppverstrForLastupdatedNativeDBScheme"]);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                appverstrForLastupdatedNativeDBScheme = value;
                this["AppverstrForLastupdatedNativeDBScheme"] = this.appverstrForLastupdatedNativeDBScheme;
            }
        }

        /// <summary>
        /// The getter returns the cached array itself, and the setter stores the array it receives.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string[] ShownAppControlIDsArray
        {
            get
            {
                return Try(() => {
                        return shownAppControlIDsArray ?? (shownAppControlIDsArray = (string[])this["ShownAppControlIDsArray"]);
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                shownAppControlIDsArray = value;
                this["ShownAppControlIDsArray"] = this.shownAppControlIDsArray;
            }
        }

        /// <summary>
        /// Uses an explicit null check instead of ??, but behaves the same way: a null stored value
        /// is read again on every get.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string GestDownloadDirectory
        {
            get
            {
                return Try(() => {
                        if (gestDownloadDirectory == null)
                        {
                            gestDownloadDirectory = (string)this["GestDownloadDirectory"];
                        }
                        // After a successful read, a missing value comes back as an empty string,
                        // while the error fallback below returns null. Callers may need to handle
                        // both.
                        return gestDownloadDirectory ?? string.Empty;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return null;
                });
            }
            set
            {
                gestDownloadDirectory = value;
                this["GestDownloadDirectory"] = this.gestDownloadDirectory;
            }
        }

        /// <summary>
        /// A null stored value and a configuration error both yield true. A stored false is cached
        /// and returned as false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool NewFeatureIntroduction
        {
            get
            {
                return Try(() => {
                        if (!newFeatureIntroduction.HasValue)
                        {
                            newFeatureIntroduction = (bool?)this["NewFeatureIntroduction"];
                        }
                        return newFeatureIntroduction ?? true;
                        }, () => {
                        // 読み込みエラーの場合はデフォルト値を返す
                        return true;
                });
            }
            set
            {
                newFeatureIntroduction = value;
                this["NewFeatureIntroduction"] = this.newFeatureIntroduction;
            }
        }
    }
}
