/*
 * Runs the reset of the application's stored data from a WPF window, started by the Clean command
 * or StartClean. Clean clears the previous outcome and checks whether either application is
 * running: without admin rights it stops with an error, and with admin rights it alerts through
 * the processor and carries on. It then sets IsCleaning and queues DoClean on a thread-pool task.
 * DoClean deletes the PC and mobile data folders and older per-version settings folders, reports
 * the outcome through IsCompleted or Error, and clears IsCleaning. Cursor changes and the shutdown
 * after an admin start are sent back to the UI thread through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GarbeLia.Models;
using GarbeLia.Common.PC;

namespace GarbeLia.Cleaner.ViewModels
{
    /// <summary>
    /// Exposes state to bindings; IsCompleted and Error have no public setters, so each change goes
    /// through SetCompleted or SetError and raises a notification.
    /// </summary>
    internal sealed class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged, updated without locks by the accessors below.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private Boolean isCompleted;
        private String error;
        private String pcAppDataPath;
        private String mobileAppDataPath;
        private ICommand cleanCommand;
        private ICommand closeCommand;
        private Boolean isCleaning;

        /// <summary>
        /// Static, so it holds the cursor of whichever main window DoClean last switched to Wait;
        /// it is put back after cleaning.
        /// </summary>
        private static Cursor savedCursor;
        
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Compare-and-swap loop: combine the handler onto a snapshot and publish it only if no
            // other thread changed the field in the meantime. For example, if another subscriber
            // is added between the read and the swap, current differs from original and the
            // combine is redone on the newer list.
            add
            {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, original);
                }
                while (current != original);
            }
            // Same loop with Delegate.Remove; removing a handler that isn't subscribed leaves the
            // list as it was, so the swap succeeds at once.
            remove
            {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, combined, original);
                }
                while (current != original);
            }
        }

        public MainViewModel()
        {
        
        }

        public String GetAppName()
        {
            return AppInfo.AppName;
        }

        /// <summary>
        /// Each message fills its resource format's placeholder with AppInfo.AppName, formatted
        /// again on every get.
        /// </summary>
        public String WarnInitAppDoingMsg
        {
            get
            {
                return String.Format(GarbeLia.Properties.Resources.WarnInitAppDoing, AppInfo.AppName);
            }
        }

        public String InitAppNoteAboutCloseRunnningAppMsg
        {
            get
            {
                return String.Format(GarbeLia.Properties.Resources.InitAppNoteAboutCloseRunnningApp, AppInfo.AppName);
            }
        }

        public String InitAppCompletedMsg
        {
            get
            {
                return String.Format(GarbeLia.Properties.Resources.InitAppCompleted, AppInfo.AppName);
            }
        }

        public Boolean IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
        }

        /// <summary>
        /// Raises the notification even when the value is unchanged.
        /// </summary>
        private void SetCompleted(Boolean value)
        {
            this.isCompleted = value;
            this.OnPropertyChanged("IsCompleted");
        }

        public String Error
        {
            get
            {
                return this.error;
            }
        }

        private void SetError(String value)
        {
            this.error = value;
            this.OnPropertyChanged("Error");
        }

        /// <summary>
        /// Built on first call and cached: the roaming application-data folder joined with
        /// AppInfo's relative PC path.
        /// </summary>
        private String GetPcAppDataPath()
        {
            if (this.pcAppDataPath == null)
            {
                this.pcAppDataPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    AppInfo.GetPCAppVersionDefaultPath()
                    );
            }
            return this.pcAppDataPath;
        }

        /// <summary>
        /// Same caching as GetPcAppDataPath, for the mobile path.
        /// </summary>
        private String GetMobileAppDataPath()
        {
            if (this.mobileAppDataPath == null)
            {
                this.mobileAppDataPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    AppInfo.GetMobileAppVersionDefaultPath()
                    );
            }
            return this.mobileAppDataPath;
        }

        /// <summary>
        /// Created on first access so bindings always get the same instance; CanExecuteCommand
        /// gates it.
        /// </summary>
        public ICommand CleanCommand
        {
            get
            {
                if (this.cleanCommand == null)
                {
                    this.cleanCommand = new DelegateCommand(this.Clean, this.CanExecuteCommand);
                }
                return this.cleanCommand;
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                if (this.closeCommand == null)
                {
                    this.closeCommand = new DelegateCommand(this.Close, this.CanExecuteCommand);
                }
                return this.closeCommand;
            }
        }

        /// <summary>
        /// Sets the shutdown mode, then shuts the application down explicitly; the parameter is
        /// ignored.
        /// </summary>
        private void Close(Object parameter)
        {
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// CanExecute for both commands: false while IsCleaning is set.
        /// </summary>
        private Boolean CanExecuteCommand(Object parameter)
        {
            if (!this.IsCleaning)
                return true;
            return false;
        }

        /// <summary>
        /// Set to true by Clean on the caller's thread and to false by DoClean on the worker
        /// thread, so its notification can be raised off the UI thread.
        /// </summary>
        public Boolean IsCleaning
        {
            get
            {
                return this.isCleaning;
            }
            set
            {
                this.isCleaning = value;
                this.OnPropertyChanged("IsCleaning");
            }
        }
        
        /// <summary>
        /// Entry point for cleaning started from code; the true it passes is not read by Clean.
        /// </summary>
        public void StartClean()
        {
            this.Clean((Object)true);
        }

        /// <summary>
        /// Installed as the processor's StressNotify callback by Clean; the message is discarded.
        /// </summary>
        public static void OnStressNotify(String message)
        {
        }

        /// <summary>
        /// Resets the outcome first so a previous run's result doesn't linger.
        /// </summary>
        private void Clean(Object parameter)
        {
            this.SetCompleted(false);
            this.SetError(String.Empty);

            // StressNotify is assigned on the processor type before an instance is created.
            App_AfterInitialization_App_Processor.StressNotify = new App_AfterInitialization_App_Processor.StressNotifyAction(MainViewModel.OnStressNotify);
            App_AfterInitialization_App_Processor processor = new App_AfterInitialization_App_Processor();

            // Without admin rights, a running instance of either application stops the clean with
            // an error, and IsCleaning stays false.
            if (false == App.isStartedWithAdmin())
            {
                if (AppInfo.isGarbeLia2Running() || AppInfo.isStudyInGarbeLia2Running())
                {
                    this.SetError(String.Format(GarbeLia.Properties.Resources.WarnInitAppCauseRunnningApp, AppInfo.AppName));
                    return;
                }
            }

            // With admin rights cleaning goes ahead; each running application is checked
            // separately, so both alerts can fire.
            if (true == App.isStartedWithAdmin())
            {
                if (AppInfo.isGarbeLia2Running() || AppInfo.isStudyInGarbeLia2Running())
                {
                    if (AppInfo.isGarbeLia2Running())
                        processor.AlertGarbeLia2Runinng();
                    if (AppInfo.isStudyInGarbeLia2Running())
                        processor.AlertStudyInGarbeLia2Running();
                }
            }
            
            // Set before the task starts so both commands report not executable while DoClean
            // runs.
            this.IsCleaning = true;
            
            // Clean returns at once; the result arrives later through IsCompleted or Error.
            Task.Factory.StartNew(new Action(this.DoClean),
                System.Threading.CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.Default);

        }

        private void RemoveOldSettings()
        {
            // Exceptions here are not caught locally; they reach DoClean's handlers.
            String currentVersionText = FileVersionInfo.GetVersionInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                   AppInfo.AppExeName() + ".exe")).FileVersion;
            int lastDotIndex = currentVersionText.LastIndexOf('.');
            currentVersionText = currentVersionText.Substring(0, lastDotIndex + 1) + "0";
            Version currentVersion = new Version(currentVersionText);

            // Three levels up from the per-user config file is the folder holding one subfolder
            // per settings location, each with one subfolder per version.
            foreach (String settingsDirectory in Directory.GetDirectories(
                Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath)))))
            {
                if (Directory.Exists(settingsDirectory))
                {
                    Boolean hasNewerVersion = false;
                    foreach (String versionDirectory in Directory.GetDirectories(settingsDirectory))
                    {
                        // A name that isn't a version, or a failed delete, is skipped silently. A
                        // name without a dot becomes "0", which Version rejects. Either way the
                        // folder is neither deleted nor counted as newer.
                        try
                        {

                            String versionName = new DirectoryInfo(versionDirectory).Name;
                            int versionDotIndex = versionName.LastIndexOf('.');
                            if (new Version(versionName.Substring(0, versionDotIndex + 1) + "0") <= currentVersion)
                            {
                                Directory.Delete(versionDirectory, true);
                            }
                            else
                            {
                                hasNewerVersion = true;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // Non-recursive delete, so the folder goes only if it is now empty; otherwise
                    // the exception is swallowed.
                    if (false == hasNewerVersion)
                    {
                        try
                        {
                            Directory.Delete(settingsDirectory);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Raises PropertyChanged on the calling thread, which is the worker thread when called
        /// from DoClean.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void DoClean()
        {
            // Queued with BeginInvoke, so the cursor change may run after the deletions below have
            // begun.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(delegate
                {
                    Window mainWindow = Application.Current.MainWindow;
                    MainViewModel.savedCursor = mainWindow.Cursor;
                    mainWindow.Cursor = Cursors.Wait;
                }
                    ));
            try
            {

                App_AfterInitialization_App_Processor processor = new App_AfterInitialization_App_Processor();
                processor.AddAppAfterClean();

                // HB2App runs only in DesignedSingle mode.
                if (AppMode.DesignedSingle == App.getAppMode())
                {
                    HB2App hb2App = new HB2App();

                    hb2App.Perform();
                }

                // The existence checks skip absent folders; a folder that vanishes between check
                // and delete surfaces as DirectoryNotFoundException.
                if (Directory.Exists(this.GetPcAppDataPath()))
                {
                    Directory.Delete(this.GetPcAppDataPath(), true);
                }
                if (Directory.Exists(this.GetMobileAppDataPath()))
                {
                    Directory.Delete(this.GetMobileAppDataPath(), true);
                }
                this.RemoveOldSettings();
                this.SetCompleted(true);
            }
            catch (DirectoryNotFoundException)
            {
                // A missing folder means there is nothing left to remove, so this counts as
                // completed.
                this.SetCompleted(true);
            }
            catch (IOException)
            {
                // DirectoryNotFoundException derives from IOException, so it has to be caught
                // above; other I/O failures report InitAppFailed.
                this.SetError(GarbeLia.Properties.Resources.InitAppFailed);
            }
            catch (UnauthorizedAccessException)
            {
                this.SetError(GarbeLia.Properties.Resources.InitAppAccessDenied);
            }
            catch (Exception)
            {
                // Any other exception gets the access-denied message as well.
                this.SetError(GarbeLia.Properties.Resources.InitAppAccessDenied);
            }
            // Reached on every path because all exceptions are caught, so the commands become
            // executable again.
            this.IsCleaning = false;


            // Queued after the outcome is set; it restores the saved cursor and, after an admin
            // start, shuts the application down whether or not cleaning succeeded.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(delegate
                {
                    
                    Application.Current.MainWindow.Cursor = MainViewModel.savedCursor;
                    if (true == App.isStartedWithAdmin())
                    {
                        Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
                        Application.Current.Shutdown();
                    }
                }
                    ));
            
        }
    }
}
