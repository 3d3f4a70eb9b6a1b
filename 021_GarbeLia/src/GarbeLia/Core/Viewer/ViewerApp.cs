/*
 * Application class for the viewer. OnStartup stores the command-line arguments and tries to hand
 * the startup file to an existing viewer instance, shutting down if that succeeds. Otherwise it
 * prepares the log directory, a time-named trace file, the crash report, the allowed TLS protocols
 * and an unhandled-exception logger. It then starts the host lifecycle and initializes services
 * and the viewer SDK. OnExit releases the SDK and the shutdown helper, stops the lifecycle, and
 * then writes the exit trace and saves the report. The arguments live in a static field so windows
 * can read them through GetStartupArgs.
 */
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Viewer.Util;
using Info.GarbeLia.Database;
using Dalneto.Utils.Diagnostics;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Trace = Dalneto.Utils.Diagnostics.Trace;

namespace GarbeLia.Core.Viewer
{
    public class ViewerApp : Application
    {
        #region Fields

        private string _LogFile = null;

        private string _CrashLog = null;

        /// <summary>
        /// Null until OnStartup runs. Readers treat null as no arguments.
        /// </summary>
        private static string[] Args = null;

        #endregion Fields

        #region Methods

        public ViewerApp()
        {
        }

        public static string[] GetStartupArgs() => Args;

        public static void SetStartupArgs(string[] value) => Args = value;

        public static string GetStartupFile()
        {
            var list = GetStartupArgs();
            // Returns the first argument that is not blank and names an existing file, or null. A
            // null list is treated as empty. For example, with arguments {"-x", "book.epub"},
            // where only book.epub exists, it returns "book.epub".
            return (list ?? Enumerable.Empty<string>()).Where(item => !string.IsNullOrWhiteSpace(item) && File.Exists(item)).FirstOrDefault();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            SetStartupArgs(e.Args);

            // The startup file may be null here. When another instance takes over, this process
            // exits before any logging is set up.
            if (ViewerInstanceManager.ActivateExisting(GetStartupFile()))
            {
                this.Shutdown();
                return;
            }

            string LogDir = AppInfo.LogDirectory;

            if (!Directory.Exists(LogDir))
            {
                Directory.CreateDirectory(LogDir);
            }

            // The file name is AppInfo.LogTime followed by AppInfo.LogFileExtension, inside the
            // log directory.
            _LogFile = Path.Combine(LogDir, AppInfo.LogTime + AppInfo.LogFileExtension);

            Trace.Init(LogDir, _LogFile);
            Trace.Info(TraceCode.Carrel, "GarbeLiaViewer Start");

            _CrashLog = Path.Combine(LogDir, AppInfo.CrashLogFile);

            Report.SetPath(_CrashLog);

            // Replaces the process-wide set of protocols for later network calls with TLS 1.0, 1.1
            // and 1.2.
            System.Net.ServicePointManager.SecurityProtocol =
                    System.Net.SecurityProtocolType.Tls |
                    System.Net.SecurityProtocolType.Tls11 |
                    System.Net.SecurityProtocolType.Tls12;

            // Writes the exception to both the trace and the crash report and flushes each
            // immediately, because the process may end right after this handler returns.
            AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs args)
            {
                var ex = (Exception)args.ExceptionObject;
                if (ex != null)
                {
                    Trace.Error(TraceCode.Carrel, "HyBook崩落検知:" + Trace.ParseException(ex));
                    Trace.Flush();
                    Report.Error(TraceCode.Carrel, ex);
                    Report.Save();
                }
            };

            // The host is started before services are initialized. Both steps are virtual, so a
            // subclass can replace either one and still keep this order.
            StartHost();

            InitializeServices();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            ViewerSdk.Release();

            ShutdownHelper.Release();

            OnExit();

            Trace.Info(TraceCode.Carrel, "GarbeLiaViewer Exit");
            Trace.Flush();
            Report.Save();
        }

        /// <summary>
        /// Registers the service provider first, then runs AppInitializer, and then hands the SDK
        /// one instance of each factory.
        /// </summary>
        protected virtual void InitializeServices()
        {
            GarbeLia.Core.App.DataAccess.Service.Services.Init(new ServiceProvider());

            AppInitializer.Initialize();
            ViewerSdk.Init(
                new FontListFactory(),
                new FontManagerFactory(),
                new ReaderFactory(),
                new BookInfoStorageFactory(),
                new BookmarkStorageFactory2(),
                new AnnotationStorageFactory(),
                new SettingStorageFactory(),
                new TextFunctionFactory(),
                new DefaultErrorHandlerFactory()
            );
        }

        protected virtual void StartHost()
        {
            ViewerLifecycle.Start();
        }

        /// <summary>
        /// A parameterless hook called from OnExit(ExitEventArgs) after the SDK and the shutdown
        /// helper are released, and before the exit trace is written.
        /// </summary>
        protected virtual void OnExit()
        {
            ViewerLifecycle.Stop();
        }

        #endregion Methods
    }
}
