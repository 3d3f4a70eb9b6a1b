/*
 * Sets up a desktop application that writes its trace and report files in a per-user folder and
 * sends any unhandled exception to both. It also starts a background task that waits on a named
 * system event, so another process can close this app. When that event is signalled, the task ends
 * database use and then posts a shutdown to the UI thread. On exit, the app cancels the token,
 * stops the startup listener and saves the final report.
 */
using Dalneto.Utils.Diagnostics;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace GarbeLia
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class App : System.Windows.Application
    {
        private AppStartup m_CoreConnectionListener;
        private string m_traceFileFullPath;
        private string m_reportFileFullPath;
        private Dispatcher m_dispatcher;
        protected CancellationTokenSource Cancellation;
        public App()
        {
            // The listener gets this application instance; OnStartup starts it last, and OnExit
            // stops it.
            m_CoreConnectionListener = new AppStartup(this);
            //TLS1.1/1.2接続許可設定
            System.Net.ServicePointManager.SecurityProtocol =
                System.Net.SecurityProtocolType.Tls
                | System.Net.SecurityProtocolType.Tls11
                | System.Net.SecurityProtocolType.Tls12;
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            var path = AppSettings.ZenlarenUserPath;
            // The folder must exist before Trace.Init and Report.SetPath point files into it.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            m_traceFileFullPath = Path.Combine(path, AppSettings.TraceFilePrefix + AppSettings.LogFileExtention);
            Trace.Init(path, m_traceFileFullPath);
            Trace.Info(5001, "App_Startup");

            // レポートファイルの準備
            m_reportFileFullPath = Path.Combine(path, AppSettings.ReportFileName);
            Report.SetPath(m_reportFileFullPath);

            AppDomain.CurrentDomain.UnhandledException += (s, ex) =>
            {
                Exception handledException = (Exception)ex.ExceptionObject;
                if (null != handledException)
                {
                    Trace.Error(1, "Unhandled exception:" + Trace.ParseException(handledException));
                    // The trace is flushed before the report is written, so the log entry is on
                    // disk even if the runtime ends the process after this handler.
                    Trace.Flush();
                    // エラーを登録
                    Report.Error(Error.GarbeLiaBug, handledException);
                    Report.Save();
                }
            };

            ConnectionListener();

            m_CoreConnectionListener.Start();
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            if (Cancellation != null)
            {
                Cancellation.Cancel();
                // Clearing the field means a later ConnectionListener call would create a fresh
                // token source rather than reuse the cancelled one.
                Cancellation = null;
            }
            base.OnExit(e);

            NativeFinalizerHelper.PrepareNativeFinalize();
            m_CoreConnectionListener.Stop();
            Trace.Info(1, "App_Exit");
            Trace.Flush();
            // printout the final report
            Report.Save();
        }

        private void ConnectionListener()
        {
            CancellationToken token;
            if (Cancellation == null)
            {
                var wk = new CancellationTokenSource();
                Cancellation = wk;
            }
            token = Cancellation.Token;

            // The UI thread's dispatcher is captured here, because inside the task
            // CurrentDispatcher would belong to the pool thread, not the application.
            m_dispatcher = Dispatcher.CurrentDispatcher;

            var task = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // "BUILTIN\\Users" groupを示すSIDを作る
                        var sid = new SecurityIdentifier(
                          WellKnownSidType.BuiltinUsersSid, null);
                        var rule = new EventWaitHandleAccessRule(
                          sid,
                          EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize,
                          AccessControlType.Allow);
                        var sec = new EventWaitHandleSecurity();
                        sec.AddAccessRule(rule);

                        // Other processes open this named, system-wide auto-reset event by the
                        // same name. The rule lets the Users group signal it (Modify) and wait on
                        // it (Synchronize), and it applies when this call creates the event.
                        EventWaitHandle wefSync = new EventWaitHandle(false, EventResetMode.AutoReset, AppSettings.ListenerEventName, out bool isFirst, sec);
                        // This blocks a thread-pool thread until another process sets the event;
                        // auto-reset releases one waiter per signal.
                        wefSync.WaitOne();

                        Trace.Info(2, "ZenlarenListenerEvent:受信");
                        // Database use ends before shutdown is queued, so it is released while the
                        // app is still running.
                        IpcSyncHost.GetInstance().EndDatabaseUse();

                        // Application.Current belongs to the UI thread, so the shutdown is posted
                        // there rather than run on this task's thread.
                        m_dispatcher.BeginInvoke(new Action(() =>
                        {
                            System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                            System.Windows.Application.Current.Shutdown();
                        }));
                    }
                    catch (Exception e)
                    {
                        // A failure is only logged. The task then ends, and the app keeps running
                        // with no external shutdown signal.
                        Trace.Info(2, "ZenlarenListenerEvent:受信 異常:" + e.ToString());
                        return;
                    }
                },
                token,
                TaskCreationOptions.None,
                TaskScheduler.Default
            );
        }
    }
}
