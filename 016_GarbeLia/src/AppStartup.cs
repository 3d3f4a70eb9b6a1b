// ReSharper disable once CheckNamespace
using GarbeLia;
using GarbeLia.Core.Book;
using GarbeLia.Core.Ebook.Engine;
using System.Threading;
using System.Windows.Threading;

internal sealed class AppStartup
{
    private App _app;
    private Mutex _mutex;
    private Dispatcher _dispatcher;
    private IpcSyncHost _syncHost;

    public AppStartup(App app)
    {
        _app = app;
    }

    /// <summary>
    /// Takes the named mutex without waiting so only one instance runs; if another process holds
    /// it, the app shuts down before any registration below, and the field is nulled so Stop skips
    /// the release.
    /// </summary>
    public void Start()
    {
        _mutex = new Mutex(false, AppSettings.GetMutexName());
        if (!_mutex.WaitOne(0, false))
        {
            _mutex.Close();
            _mutex = null;
            _app.Shutdown();
            return;
        }

        EbookFile.Init(new IDEbookFileFormatType());

        ServiceHost.SetService(new BookFileNameResolver());

        ContextHolder.SetContext(new LicenseKeyProviderFactory());

        _dispatcher = Dispatcher.CurrentDispatcher;

        _syncHost = IpcSyncHost.GetInstance();
    }

    /// <summary>
    /// Must run on the thread that called Start, because a Mutex can only be released by the thread
    /// that owns it.
    /// </summary>
    public void Stop()
    {
        if (_mutex != null)
        {
            _mutex.ReleaseMutex();
            _mutex.Close();
        }
    }
}
