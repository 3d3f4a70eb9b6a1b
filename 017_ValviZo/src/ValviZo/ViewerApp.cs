/*
 * Application class that prepares the viewer process. On startup it records the command-line
 * arguments and sets up services, then hands off to an already running instance if one accepts the
 * startup file. Otherwise it sets up logging, error reporting, TLS protocols, resources and the
 * viewer SDK. On exit it releases the single-instance guard and resources and flushes the logs.
 * Static members expose the startup arguments and the preview and safe mode flags to the rest of
 * the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;

using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;
using Dalneto.Utils.Diagnostics;
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.Ebook.Engine;

namespace ValviZo
{
    public class ViewerApp : Application
    {
        private string _logPath;
        private string _reportLogPath;

        /// <summary>
        /// 起動引数
        /// </summary>
        private static string[] _args = null;

        // プレビューモード
        public static bool IsPreviewMode = false;

        // セーフモード
        public static bool IsSafeMode = false;

        public static string[] GetStartupArgs()
        {
            return _args;
        }

        public static void SetStartupArgs(string[] args)
        {
            _args = args;
        }

        public static string FindStartupFile()
        {
            var arg = GetStartupArgs();
            // Picks the first argument that is non-blank and names an existing file; returns null
            // when there are no arguments or none match.
            return arg?.Where(a => !string.IsNullOrWhiteSpace(a) && File.Exists(a)).FirstOrDefault();
        }

        /// <summary>
        /// True when a running copy took the book and this one shuts down.
        /// </summary>
        protected bool IsClosing { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Stored first because FindStartupFile below reads them.
            SetStartupArgs(e.Args);

            Services.Init(new DefaultServiceProvider());
            BookShelfBootstrap.Start();

            // 多重起動防止
            if (SingleInstanceGuard.Activate2(FindStartupFile()))
            {
                IsClosing = true;
                Shutdown(); // 閉じる
                return;
            }

            string logDir = AppConstants.LogPath();
            // Created if missing so that Trace and Report can write into it.
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            // ログ初期化
            _logPath = System.IO.Path.Combine(logDir, AppConstants.LogPrefixName() + AppConstants.LogFileName());
            Trace.Init(logDir, _logPath);
            Trace.Info(1, "ViewerSample起動");

            // レポートファイルを作成してそこに書き出す
            _reportLogPath = System.IO.Path.Combine(logDir, AppConstants.ReportLogFileName());
            Report.SetPath(_reportLogPath);

            // TLS1.0/1.1/1.2を有効にする
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // 例外処理
            AppDomain.CurrentDomain.UnhandledException += (s, e2) =>
            {
                Exception ex = (Exception)e2.ExceptionObject;
                if (ex != null)
                {
                    Trace.Error(1, "致命的なエラー　：" + Trace.ParseException(ex));
                    Trace.Flush();
                    Report.Error(1, ex);
                    Report.Save();
                }
            };

            // Resources are initialized before the SDK.
            InitResources();
            InitViewerSdk();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Exit order: release the guard, prepare finalization, release resources, then write
            // the last log entry and flush the logs.
            SingleInstanceGuard.ReleaseCurrent(); // 多重起動排除ファイルを終了させる

            FinalizerHelper.PrepareFinalize();

            ReleaseResources();

            Trace.Info(1, "ViewerSample終了");
            Trace.Flush();
            Report.Save();
        }

        #region 初期化処理
        protected virtual void InitViewerSdk()
        {
            ViewerSDK.ViewerSdk.Init(
                new FontListFactory(),
                new FontManagerFactory(),
                new ReaderFactory(),
                new BookInfoStorageFactory(),
                new BookmarkStorageFactory(),
                new BookmarkStorageFactory2(),
                new SettingStorageFactory(),
                new TextFunctionFactory(),
                new ErrorHandlerFactory());
        }

        protected virtual void InitResources()
        {
            ResourceManager2.Initialize();
        }

        protected virtual void ReleaseResources()
        {
            ResourceManager2.Release();
        }
        #endregion

        #region アプリ定義処理用メソッド
        /// <summary>
        /// Empty hook that a subclass can override.
        /// </summary>
        protected virtual void CreateDefineAppStartup()
        {
            // もしアプリ定義処理があったらここに入れます
        }

        protected virtual void OnPostShutdown()
        {
            // もしアプリ定義処理があったらここに入れます
        }
        #endregion

        #region アプリ(仮)
        // プレビューモード
        public static bool GetPreviewMode()
        {
            // Accessors around the public static field, which code can also read or write
            // directly.
            return IsPreviewMode;
        }

        // プレビューモード
        public static void SetPreviewMode(bool preview)
        {
            IsPreviewMode = preview;
        }

        // セーフモード
        public static bool GetSafeMode()
        {
            return IsSafeMode;
        }

        // セーフモード
        public static void SetSafeMode(bool safe)
        {
            IsSafeMode = safe;
        }
        #endregion
    }
}
