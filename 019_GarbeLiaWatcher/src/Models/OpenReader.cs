/*
 * Launches an external viewer for a book file and holds read handles on that file, and possibly on
 * a temp file, while the viewer runs. Open chooses a launcher from the file extension and the
 * AppStatus stub checks, and reports Process.Start failures as InvalidOperationException. When the
 * process exits, reader_Exited releases the handles and raises ReaderClosed. StopReader kills the
 * process together with its descendants. The static DeleteTempFiles removes leftover files from
 * two temp folders and needs no instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarbeLia.Core.App.Ebook.IBE;
using System.ComponentModel;
using Ionic.Zip;
using Microsoft.Win32;

namespace GarbeLia.Watcher.Models
{
    internal sealed class OpenReader : IDisposable
    {
        /// <summary>
        /// One Process object is reused by whichever launcher Open picks; each launcher sets its
        /// StartInfo before Start.
        /// </summary>
        private Process _reader = new Process();

        /// <summary>
        /// Open handles created by Lock and closed by Release. Guarded by _sync because Release can
        /// run on the Exited worker thread.
        /// </summary>
        private List<FileStream> _fileStreams = new List<FileStream>();

        private object _sync = new object();

        private string _path;

        private string _message;

        private bool _disableButton;

        /// <summary>
        /// A public delegate field rather than an event; App subscribes before calling Open.
        /// </summary>
        public EventHandler ReaderClosed;

        public OpenReader(string path, string message, bool disableButton)
        {
            // Without EnableRaisingEvents the Exited handler never fires, so the locks would stay
            // held and App would never learn that the reader closed.
            this._reader.EnableRaisingEvents = true;
            this._reader.Exited += new EventHandler(reader_Exited);

            this._message = message;

            this._path = path;
            this._disableButton = disableButton;

            // Locking starts in the constructor, so the book file is held open even if Open later
            // throws.
            this.Lock(this._path);
        }

        private static string GetTempPath()
        {
            // Shared by CallIbeReader, which locks a file here, and by the last cleanup pass in
            // DeleteTempFiles.
            return Path.Combine(Path.GetTempPath(), "BookReader");
        }

        public void Open()
        {
            // Checked first so that a missing file raises FileNotFoundException, which App reports
            // using this message.
            if (string.IsNullOrWhiteSpace(this._path) ||
                !File.Exists(this._path))
            {
                throw new System.IO.FileNotFoundException(
                    GarbeLia.Properties.Resources.ErrorEbookNotFound);
            }

            try
            {
                bool executed = false;

                // The branches are tried in order and at most one of them runs. A branch is taken
                // only when its AppStatus stub ProcessType is known.
                if (this.IsEbookFile() &&
                    AppStatus.Is64Bit.ProcessType != IbeProcessType.Unknown)
                {
                    this.CallIbeReader();
                    executed = true;
                }
                else if (this.IsPdfFile() &&
                    AppStatus.ReaderStubAltr.ProcessType != IbeProcessType.Unknown)
                {
                    // Falls back to the shell OPEN verb when no matching registered viewer was
                    // started.
                    executed = this.CallXpsReader();
                    if (executed == false)
                    {
                        this._reader.StartInfo.FileName = this._path;
                        this._reader.StartInfo.Verb = "OPEN";
                        this._reader.Start();
                        executed = true;
                    }
                }
                else if (this.IsMobiFile() &&
                    AppStatus.XpsReaderStub.ProcessType != IbeProcessType.Unknown)
                {
                    this._reader.StartInfo.FileName = this._path;
                    this._reader.StartInfo.Verb = "OPEN";
                    this._reader.Start();
                    executed = true;
                }
                else if (this.IsPdf() &&
                    AppStatus.PdfStub.ProcessType != IbeProcessType.Unknown)
                {
                    this._reader.StartInfo.FileName = this._path;
                    this._reader.StartInfo.Verb = "OPEN";
                    this._reader.Start();
                    executed = true;
                }

                // If no branch started a process and this is not the free edition, Open returns
                // without starting anything, so ReaderClosed is never raised.
                if (executed == false &&
                    AppStatus.IsFreeEdition())
                {
                    this.CallFreeEditionIbe();
                }
            }
            catch (Win32Exception)
            {
                // Process.Start raises Win32Exception when the target or file association cannot
                // be run.
                throw new InvalidOperationException(GarbeLia.Properties.Resources.ReaderNotFound);
            }
        }

        public void StopReader()
        {
            try
            {
                // Id throws InvalidOperationException if the process was never started. That case,
                // and a process that has already exited, are ignored.
                this.Killproc(this._reader.Id);
            }
            catch (InvalidOperationException)
            {
            }
            catch (Win32Exception)
            {
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// Depth first: children found through WMI by ParentProcessID are killed before their
        /// parent. Errors are swallowed per call, so one child that has already exited does not
        /// stop its siblings from being killed.
        /// </summary>
        private void Killproc(int id)
        {
            try
            {
                var searcher =
                    new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID = " + id);
                foreach (ManagementObject mngtobj in searcher.Get())
                {
                    this.Killproc(Convert.ToInt32(mngtobj["ProcessID"]));
                }

                Process proc = Process.GetProcessById(id);
                if (proc != null)
                {
                    proc.Kill();
                }
            }
            catch (Exception)
            {
            }
        }

        private void CallIbeReader()
        {
            if (this.IsIbeFile())
            {
                try
                {
                    // If the file can be opened as IbeFile, a temp file named by its MimeType
                    // under the BookReader temp folder is also locked. Read failures just skip
                    // that extra lock.
                    using (var stream = IbeFile.Open(this._path))
                    {
                        if (!string.IsNullOrWhiteSpace(stream.MimeType))
                        {
                            this.Lock(
                                Path.Combine(GetTempPath(), stream.MimeType));
                        }
                    }
                }
                catch (System.ArgumentException)
                {
                }
                catch (IOException)
                {
                }
                catch (IbeException)
                {
                }
            }

            // The viewer is expected next to this executable and gets the book path quoted, which
            // keeps paths with spaces intact.
            this._reader.StartInfo.FileName = System.IO.Path.Combine(
                Path.GetDirectoryName(Application.ExecutablePath),
                "IBEViewer.exe");

            this._reader.StartInfo.Arguments = "\"" + this._path + "\"";

            this._reader.Start();
        }

        private void CallFreeEditionIbe()
        {
            // The executable name depends on the free-version check and on whether -disableControl
            // was passed.
            string executableName = AppStatus.IsIbeFreeVersion() &&
                !this._disableButton ? " ads" : " noads";

            this._reader.StartInfo.FileName = System.IO.Path.Combine(
                Path.GetDirectoryName(Application.ExecutablePath),
                executableName);

            this._reader.StartInfo.Arguments = "\"" + this._path + "\"";
            if (!string.IsNullOrWhiteSpace(this._message))
            {
                this._reader.StartInfo.Arguments += " " + this._message;
            }

            this._reader.Start();
        }

        private bool CallXpsReader()
        {
            bool result = false;

            string defaultXpsViewer = string.Empty;
            try
            {
                // The default value of that key's open command is read. A missing key or a
                // non-string value throws, and the catch leaves defaultXpsViewer empty.
                string openExe = (string)Registry.GetValue("HKEY_CLASSES_ROOT\\xaml_auto_file\\shell\\open\\command", string.Empty, string.Empty);
                // The first quoted substring is taken. For "C:\X\feisty.exe" "%1" this gives
                // C:\X\feisty.exe.
                var match = (new Regex("\"(.*?)\"")).Match(openExe);
                if (match.Success)
                {
                    defaultXpsViewer = match.Groups["1"].Value;
                }
            }
            catch (Exception)
            {
            }

            // The registered program is used only if it ends with feisty.exe (case-insensitive)
            // and exists on disk; otherwise the method returns false.
            if (!string.IsNullOrWhiteSpace(defaultXpsViewer) &&
                defaultXpsViewer.ToLower().EndsWith("feisty.exe".ToLower()) &&
                File.Exists(defaultXpsViewer))
            {
                try
                {
                    this._reader.StartInfo.FileName = defaultXpsViewer;
                    this._reader.StartInfo.Arguments = "\"" + this._path + "\"";

                    this._reader.Start();

                    result = true;
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        public bool IsEbookFile()
        {
            bool isEbookReady = false;

            string extension = Path.GetExtension(this._path).ToLower();

            // A file counts as an ebook either by one of these extensions or, for AppFileEx.Zip,
            // when any archive entry ends in .ibe.
            if (extension == ".ibe" ||
                extension == ".ibk" ||
                extension == ".lip")
            {
                isEbookReady = true;
            }
            else if (extension == AppFileEx.Zip)
            {
                try
                {
                    var zip = new ZipFile(this._path);
                    try
                    {
                        if (zip.Entries != null)
                        {
                            isEbookReady = zip.Entries.Any(x => x.FileName.ToLower().EndsWith(".ibe"));
                        }
                    }
                    finally
                    {
                        zip.Dispose();
                    }
                }
                catch (ZipException)
                {
                }
            }

            return isEbookReady;
        }

        public bool IsIbeFile()
        {
            string extension = Path.GetExtension(this._path).ToLower();

            return extension == AppFileEx.Zip;
        }

        public bool IsPdfFile()
        {
            string extension = Path.GetExtension(this._path).ToLower();

            return extension == AppFileEx.Epub;
        }

        public bool IsMobiFile()
        {
            string extension = Path.GetExtension(this._path).ToLower();

            return extension == AppFileEx.Xps;
        }

        private bool IsPdf()
        {
            string extension = Path.GetExtension(this._path).ToLower();

            return extension == AppFileEx.Pdf;
        }

        private void Lock(string path)
        {
            lock (this._sync)
            {
                try
                {
                    // FileShare.ReadWrite lets other processes, including the viewer, read and
                    // write the file while this handle is held. Any open failure is ignored, so a
                    // missing path adds no stream.
                    this._fileStreams.Add(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private void Release()
        {
            lock (this._sync)
            {
                // Every handle is closed and the list is cleared, so a later Release, from Dispose
                // after Exited, does nothing.
                foreach (FileStream stream in this._fileStreams)
                {
                    stream.Close();
                }
                this._fileStreams.Clear();
            }
        }

        public static void DeleteTempFiles()
        {
            try
            {
                // The first pass works in the temp folder named by AppStatus.GetDirectoryName.
                var tempDirPath = Path.Combine(Path.GetTempPath(), AppStatus.GetDirectoryName());

                // Deletes the .tmp matches except those ending in one of the three protected
                // suffixes.
                var dirInTempExAvoid = Directory.GetFiles(tempDirPath, "*.tmp")
                    .Where(z => !z.EndsWith(".mobi7.dll", StringComparison.CurrentCultureIgnoreCase))
                    .Where(z => !z.EndsWith(".mobi6.dll", StringComparison.CurrentCultureIgnoreCase))
                    .Where(z => !z.EndsWith(".mobi3.dll", StringComparison.CurrentCultureIgnoreCase));
                Clean(dirInTempExAvoid);

                // Runs after the first Clean, so only protected files remain. Each is deleted
                // unless a matching .ibe exists: x.mobi7.dll checks x.mobi7.ibe, while x.mobi3.dll
                // checks x.ibe.
                var dirInTempOnlyExAvoid = Directory.GetFiles(tempDirPath, "*.tmp")
                    .Where(z => (z.EndsWith(".mobi7.dll", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(z, ".ibe")))
                        || (z.EndsWith(".mobi6.dll", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(Path.ChangeExtension(z, ".ibe")))
                        || (z.EndsWith(".mobi3.dll", StringComparison.CurrentCultureIgnoreCase) && !File.Exists(z.ToLower().Replace(".mobi3.dll", ".ibe"))));
                Clean(dirInTempOnlyExAvoid);
            }
            catch (IOException)
            {
            }

            try
            {
                // The BookReader folder gets only the unprotected pass. Its protected files are
                // never deleted here.
                var dirInFixed = Directory.GetFiles(GetTempPath(), "*.tmp")
                    .Where(z => !z.EndsWith(".mobi7.dll", StringComparison.CurrentCultureIgnoreCase))
                    .Where(z => !z.EndsWith(".mobi6.dll", StringComparison.CurrentCultureIgnoreCase))
                    .Where(z => !z.EndsWith(".mobi3.dll", StringComparison.CurrentCultureIgnoreCase));
                Clean(dirInFixed);
            }
            catch (IOException)
            {
            }
        }

        private static void Clean(IEnumerable<string> src)
        {
            // Per-file errors are swallowed so that one locked file does not stop the remaining
            // deletions.
            foreach (string path in src)
            {
                try
                {
                    File.Delete(path);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Only the file handles are released here; App calls StopReader beforehand to end the
        /// process.
        /// </summary>
        public void Dispose()
        {
            this.Release();
        }

        void reader_Exited(object sender, EventArgs e)
        {
            // Runs on a worker thread. The handles are released before ReaderClosed, so by the
            // time App shuts down the files are no longer held.
            this.Release();

            if (this.ReaderClosed != null)
            {
                this.ReaderClosed(this, EventArgs.Empty);
            }
        }
    }
}
