/*
 * Backs the report window. Its copy command gathers the report, main and assembly last-error files
 * from the app data folder into a temporary Desktop folder, zips that folder to a Desktop archive
 * and then deletes the folder. The constructor stores the file and folder names from AppInfo in
 * static fields. PropertyChanged is raised for IsCompleted and Error so bound controls follow each
 * run. DoCopy clears both at the start and sets IsCompleted at the end, leaving Error empty on
 * success.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Ionic.Zip;
using System.IO;

namespace GarbeLia.Report.ViewModels
{
    internal sealed class MainViewModel : INotifyPropertyChanged
    {
        private bool _isCompleted;
        private string _error;

        /// <summary>
        /// These are static, so every new MainViewModel overwrites the same fields; AppInfo returns
        /// the same values within a process.
        /// </summary>
        static string _appDataDirName;
        static string _lastReportErrFileName;
        static string _lastMainErrFileName;
        static string _lastAssemblyErrFileName;
        static string _errLocalDirName;
        static string _errMasterFileName;

        public MainViewModel()
        {
            _appDataDirName = AppInfo.GetAppDataDir();
            _lastReportErrFileName = AppInfo.GetReportLogName();
            _lastMainErrFileName = AppInfo.GetMainLogName();
            _lastAssemblyErrFileName = AppInfo.GetAssemblyLogName();
            _errLocalDirName = AppInfo.GetErrorLocalDirName();
            _errMasterFileName = AppInfo.GetErrorMasterFileName();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string PreSaveErrorInfoNoteMessage { get { return string.Format(Properties.Resources.MessagePreSaveErrorInfoNote, AppInfo.GetErrorMasterFileName()); } }

        public bool IsCompleted { get { return _isCompleted; } }

        private void setTransactionCompleted(bool value)
        {
            this._isCompleted = value;
            this.onPropertyChanged(@"IsCompleted");
        }

        public string Error { get { return _error; } }

        private void setTransactionError(string value)
        {
            this._error = value;
            this.onPropertyChanged(@"Error");
        }

        private ICommand _copy;

        public ICommand CopyCommand
        {
            get
            {
                // Created once on first access and always able to execute.
                return _copy ?? (_copy = new DelegateCommand(
                        _ => DoCopy(_),
                        _ => true));
            }
        }

        private void DoCopy(object context)
        {
            // Both are reset before any file work so a binding sees a new run; Error becomes empty
            // rather than null.
            setTransactionCompleted(false);
            setTransactionError(string.Empty);

            // do the copy through zip file process
            string dirToStoreLastReportErrFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), _appDataDirName);

            // all source file name
            string srcReportErrFileName = Path.Combine(dirToStoreLastReportErrFileName, _lastReportErrFileName);
            // The folder combined above equals the AppInfo path, because Path.Combine returns its
            // second argument when that argument is rooted.
            string srcMainErrFileName = Path.Combine(dirToStoreLastReportErrFileName, _lastMainErrFileName);
            string srcAssemblyFileName = Path.Combine(dirToStoreLastReportErrFileName, _lastAssemblyErrFileName);

            // make sure file exist
            if (File.Exists(srcReportErrFileName) || File.Exists(srcMainErrFileName) || File.Exists(srcAssemblyFileName))
            {
                // Only IO and access errors are caught here; any other exception leaves the method
                // before IsCompleted is set to true.
                try
                {
                    // this dir must be unique
                    string dirToCopy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), _errLocalDirName);

                    // create directory
                    if (!File.Exists(dirToCopy)) Directory.CreateDirectory(dirToCopy);

                    // copy source
                    copy(srcReportErrFileName, Path.Combine(dirToCopy, _lastReportErrFileName));
                    // A missing source is skipped by copy, so the archive holds only the files
                    // that exist.
                    copy(srcMainErrFileName, Path.Combine(dirToCopy, _lastMainErrFileName));
                    copy(srcAssemblyFileName, Path.Combine(dirToCopy, _lastAssemblyErrFileName));

                    // perform compress process
                    using (var zip = new ZipFile())
                    {
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                        zip.AddDirectory(dirToCopy);
                        zip.Save(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), _errMasterFileName));
                        // Deletion runs only after Save returns, so a failed save leaves the
                        // Desktop folder behind with the copied files.
                        Directory.Delete(dirToCopy, true);
                    }
                }
                catch (System.IO.IOException)
                {
                    setTransactionError(Properties.Resources.ErrorFailedToSave);
                }
                catch (System.UnauthorizedAccessException)
                {
                    setTransactionError(Properties.Resources.ErrorCannotAccess);
                }
            }
            else
            {
                // Reached when none of the three source files exists; no folder or archive is
                // made.
                setTransactionError(Properties.Resources.ErrorNoErrorInformations);
            }

            // notify the user
            setTransactionCompleted(true);
        }

        private void onPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Deletes the destination first because File.Copy without overwrite fails when the target
        /// exists, and File.Delete does nothing if it is missing. When the source is absent,
        /// returns false without touching the target.
        /// </summary>
        private bool copy(string srcFileName, string dstFileName)
        {
            if (File.Exists(srcFileName))
            {
                File.Delete(dstFileName);
                File.Copy(srcFileName, dstFileName);
                return true;
            }

            return false;
        }
    }
}
