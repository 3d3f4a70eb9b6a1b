/*
 * Starts an external reader for the file named on the command line and keeps the app running until
 * that reader exits. OnStartup parses the arguments, creates an OpenReader and calls Open. If
 * opening fails, it disposes the reader and shows MainWindow modally with a LoadData error before
 * shutting down. When the reader exits, its ReaderClosed callback is marshalled to the UI
 * dispatcher, which shuts the app down. _reader is guarded by _sync because the exit and
 * session-ending handlers also dispose it.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using GarbeLia.Properties;
using GarbeLia.Watcher.Models;

namespace GarbeLia.Watcher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App
    {
        /// <summary>
        /// Null until OnStartup creates it. It is set back to null once disposed, and is always
        /// accessed under _sync.
        /// </summary>
        private OpenReader _reader;

        /// <summary>
        /// Captured at startup so that ReaderClosed, raised from the process Exited event on a
        /// worker thread, can run Shutdown on the UI thread.
        /// </summary>
        private Dispatcher _dispatcher;

        private readonly object _sync = new object();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                _dispatcher = Dispatcher.CurrentDispatcher;

                string path = null;
                string message = null;
                string disableControl = "-disableControl";
                bool disableButton = false;

                // Example: the arguments book.ibe -DisableControl a b give path book.ibe,
                // disableButton true (the comparison ignores case) and message " a b". The message
                // has a leading space because null plus a string is that string. Any later
                // argument equal to the path is skipped.
                if (e.Args.Length > 0)
                {
                    path = e.Args[0];

                    foreach (string dx in e.Args)
                    {
                        if (path == dx)
                        {
                            continue;
                        }
                        else if (string.Compare(disableControl, dx, true) == 0)
                        {
                            disableButton = true;
                        }
                        else
                        {
                            message += " " + dx;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(path))
                {
                    Shutdown();
                    return;
                }

                LoadData loadData = null;

                try
                {
                    lock (this._sync)
                    {
                        this._reader = new OpenReader(path, message, disableButton);
                    }

                    this._reader.ReaderClosed += reader_Completed;

                    this._reader.Open();
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // This catch comes before IOException because FileNotFoundException derives
                    // from it.
                    loadData = new LoadData(ex.Message, null);
                }
                catch (System.IO.IOException)
                {
                    loadData = new LoadData(GarbeLia.Properties.Resources.ErrorEbookNotCould, null);
                }
                catch (InvalidOperationException ex)
                {
                    // Open reports a failed reader launch as InvalidOperationException.
                    // LoadData.Disable is added only for files that IsPdfFile accepts.
                    string disableMessage = null;

                    if (this._reader != null && this._reader.IsPdfFile())
                    {
                        disableMessage = LoadData.Disable;
                    }

                    loadData = new LoadData(ex.Message, disableMessage);
                }

                // On success loadData stays null and the app waits for ReaderClosed. On failure
                // the reader's file handles are released before the error window opens.
                if (loadData != null)
                {
                    lock (this._sync)
                    {
                        if (this._reader != null)
                        {
                            this._reader.Dispose();
                        }
                        this._reader = null;
                    }

                    Shutdown(loadData);
                }
            }
            catch (Exception)
            {
                Shutdown();
            }
        }

        private void Shutdown(LoadData loadData)
        {
            // The error window is shown modally, so Shutdown runs only after the user closes it.
            System.Windows.Forms.Application.EnableVisualStyles();

            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            var window = new MainWindow
            {
                Title = AppStatus.AppName,
                DataContext = loadData,
            };
            window.ShowDialog();

            Shutdown();
        }

        /// <summary>
        /// Hides Application.Shutdown so that every shutdown path in this class deletes temporary
        /// files first.
        /// </summary>
        private new void Shutdown()
        {
            OpenReader.DeleteTempFiles();

            base.Shutdown();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            this.DisposeReader();
        }

        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            base.OnSessionEnding(e);

            this.DisposeReader();
        }

        /// <summary>
        /// Kills the reader process tree before releasing its file locks. A second call only
        /// repeats the temp cleanup, because _reader is already null.
        /// </summary>
        private void DisposeReader()
        {
            lock (this._sync)
            {
                if (this._reader != null)
                {
                    this._reader.StopReader();
                    this._reader.Dispose();
                    this._reader = null;
                }
            }

            OpenReader.DeleteTempFiles();
        }

        void reader_Completed(object sender, EventArgs e)
        {
            // Invoke blocks the Exited worker thread until the UI thread has finished Shutdown.
            this._dispatcher.Invoke(new Action(reader_Completed));
        }

        void reader_Completed()
        {
            Shutdown();
        }
    }
}
