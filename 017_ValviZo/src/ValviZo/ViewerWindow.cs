/*
 * Hosts the reader window and drives its startup. Window_Loaded reads the command-line switches
 * and, at ContextIdle priority, either opens the startup book through Open or starts a hidden book
 * import through GetImportinfos. Both paths check activation and then pass the file to the
 * view-model's ViewerLaunch, which talks to ViewerSdk. An import continues as a chain of
 * callbacks: the view-model calls ReflowEnd_ForBookimport and MaxUpdate_ForBookImport, the SDK
 * returns a cover image, and SaveImportInfoAndClose writes the gathered BookImportInfo back to the
 * caller's XML file and closes the window. Full-screen switching changes the MainWindow's _basewin
 * and reports the state to the SDK through bridge flags.
 */
using GarbeLia.K.Models.Import;
using GarbeLia.Two.ViewModel;
using System;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

using Dalneto.Utils.Diagnostics;

using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Models;
using System.Text;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ViewerSDK;
using System.Windows.Shell;

namespace ValviZo
{
  public partial class ViewerWindow : ChromeWindow
  {
    /// <summary>
    /// Format id that ViewerSdk.RequestBookInfo reports for comics. A non-comic import asks for its
    /// cover as soon as reflow ends. A comic waits until the view-model sets IsMaxUpdate, and
    /// MaxUpdate_ForBookImport then asks for it.
    /// </summary>
    private const int ComicFormatId = 3;

    /// <summary>
    /// Chrome captured when entering full screen and reattached when leaving. While it is null,
    /// ExitFullScreen keeps whatever chrome is currently set.
    /// </summary>
    private WindowChrome savedWindowChrome;
    public ViewerWindowViewModel _vm;
    private Dispatcher uiDispatcher;

    /// <summary>
    /// Startup book path found by Open. When it is empty the loading flags are left alone, but
    /// ViewerLaunch still runs with the empty path.
    /// </summary>
    public string _fileName;

    private bool? dialogResult;
    private bool fullScreenActive;

    private ICommand fullScreenToggleCommand;
    private ICommand fullScreenRestoreCommand;

    /// <summary>
    /// Size of the rendering view in WPF units. It is truncated to int when passed to ViewerLaunch,
    /// so a width of 800.7 is sent as 800.
    /// </summary>
    private double cocos2dWidth;
    private double cocos2dHeight;

    /// <summary>
    /// Null until GetImportinfos deserializes the caller's file. From then on it holds only rowFile
    /// plus the fields the import steps fill in, and it is the object SaveImportInfoAndClose writes
    /// back.
    /// </summary>
    private BookImportInfo bookImportInfo;


    public ViewerWindow()
    {
      _vm = new ViewerWindowViewModel(this);
    }

    /// <summary>
    /// Must run before the window is used. Binding the view-model as DataContext and handing it the
    /// toggle command lets the XAML reach both, and StateChanged keeps the view-model's
    /// IsFullScreen in step with this window.
    /// </summary>
    protected void Init()
    {
      this.DataContext = _vm;
      _vm.FullScreenCommand = SwitchFullScreenCommand;
      StateChanged += SyncFullScreenState;
    }
    
    public bool IsFullScreen
    {
      get { return fullScreenActive; }
      // Both the local flag and the view-model copy change here together. Writing fullScreenActive
      // directly would leave bound controls showing the old state.
      set
      {
        fullScreenActive = value;
        _vm.IsFullScreen = fullScreenActive;
      }
    }

    public ICommand SwitchFullScreenCommand 
    {
      // Created on first read and then reused, so every binding sees the same command instance.
      get { return fullScreenToggleCommand ?? (fullScreenToggleCommand = new RelayCommand3(SwitchFullScreen)); }
    }

    public ICommand RestoreFullScreenCommand
    {
      get { return fullScreenRestoreCommand ?? (fullScreenRestoreCommand = new RelayCommand3(RestoreFullScreen)); }
    }

    /// <summary>
    /// Chooses the direction from IsFullScreen, which EnterFullScreen and ExitFullScreen update
    /// before they touch the window.
    /// </summary>
    private void ToggleFullScreen()
    {
      if (this.IsFullScreen)
      {
        this.ExitFullScreen();
        return;
      }
      this.EnterFullScreen();
    }

    private void EnterFullScreen()
    {
      // These full-screen methods work on the MainWindow's _basewin and rely on this window being
      // a MainWindow.
      var window = this as MainWindow;

      IsFullScreen = true;
      window._basewin.ResizeMode = ResizeMode.NoResize;
      // WindowState drops to Normal before the style changes and returns to Maximized afterwards,
      // so the maximized size is taken with no border or caption.
      window._basewin.WindowState = WindowState.Normal;
      window._basewin.WindowStyle = WindowStyle.None;
      window._basewin.WindowState = WindowState.Maximized;

      // The chrome is read from _basewin before it is cleared from this window, so ExitFullScreen
      // can attach it again.
      savedWindowChrome = WindowChrome.GetWindowChrome(window._basewin);
      // The engine is told that full screen and maximized are separate, exclusive states.
      ViewerSdk.MaxWindowBridge = false;
      ViewerSdk.FullScreenWindowBridge = true;

      WindowChrome.SetWindowChrome(this, null);
    }

    private void ExitFullScreen()
    {
      MainWindow window = this as MainWindow;

      IsFullScreen = false;
      // Nothing is restored if full screen was never entered.
      if (savedWindowChrome != null)
      {
        WindowChrome.SetWindowChrome(this, savedWindowChrome);
      }
      window._basewin.WindowState = WindowState.Normal;
      window._basewin.WindowStyle = WindowStyle.SingleBorderWindow;
      window._basewin.ResizeMode = ResizeMode.CanResizeWithGrip;
      ViewerSdk.FullScreenWindowBridge = false;
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // The view-model unregisters the open book path before normal closing continues.
      _vm.OnClosing();
      base.OnClosing(e);
    }
   
    public double Cocos2dView_Width
    {
      get { return cocos2dWidth; }
      set { cocos2dWidth = value; }
    }

    public double Cocos2dView_Height
    {
      get { return cocos2dHeight; }
      set { cocos2dHeight = value; }
    }
    

    // ウィンドウ起動時に起動します
    protected void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // Without startup arguments nothing opens automatically and the window stays empty.
      if (ViewerApp.GetStartupArgs() == null)
        return;

      string optForceOpenTop = "/ForceOpenTop";
      string optBookimport = "/bookimport:";

      string optfile = string.Empty;

      foreach (var arg in ViewerApp.GetStartupArgs())
      {
        var str = arg.Trim();
        // Exact, case-insensitive match. The break stops the scan, so a /bookimport: argument that
        // comes after /ForceOpenTop is never seen.
        if (string.Compare(optForceOpenTop, str, true) == 0)
        {
          _vm.ForceOpenTop = true;
          break;
        }
        // Case-insensitive prefix match at position 0. If several are given the last one wins,
        // because optfile is overwritten each time and the import flag stays set.
        if (str.IndexOf(optBookimport, StringComparison.InvariantCultureIgnoreCase) == 0)
        {
          _vm.ForBookimport = true;
          ViewerApp.SetSafeMode(true);
          optfile = str;
        }
      }

      if (_vm.ForBookimport)
      {
        // Removes the switch itself: "/bookimport:C:\in\info.xml" leaves "C:\in\info.xml".
        string file = optfile.Substring(optBookimport.Length);
        // Deferred to ContextIdle so loading starts only after the dispatcher has finished the
        // window's higher-priority work such as layout.
        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => { this.GetImportinfos(file); }));
        return;
      }

      this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(OpenDeferred));
    }


    public void Open()
    {
      _vm.InitError();

      ChangeView();
      _fileName = ViewerApp.FindStartupFile();

      // Loading, reflowing and not-yet-max-update are set before launch, so the UI shows a busy
      // state until the engine reports otherwise. MediaPlayRate goes back to 5.
      if (!string.IsNullOrEmpty(_fileName))
      {
        _vm.IsLoading = true;
        _vm.IsReflowing = true;
        _vm.IsMaxUpdate = false;
        _vm.MediaPlayRate = 5;
        _vm.SetTextFuntionId(_fileName);
      }

      // If activation fails the launch stops: the loading flag is cleared and a message box is
      // shown.
      if (!ActivationManager.Activate(AppConstants.GetActivationKey()))
      {
        _vm.IsLoading = false;
        MessageBox.Show(GarbeLia.Properties.Resources.ErrorActivate);
        return;
      }

      _vm.ViewerLaunch(_fileName, (int)Cocos2dView_Width, (int)Cocos2dView_Height, _vm.ForceOpenTop);
    }

    public void OpenFile(string filePath, bool openTop = false)
    {
      // The media and ANGLE fields are reset directly, without change notifications, before the
      // deferred relaunch runs.
      _vm.ForceOpenTop = openTop;
      _vm._initMediaPlaying = false;
      _vm._isCocosUseAngle = false;
      this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
       {
         //BookGuide から使われる
         _vm.ViewerReLaunch(filePath, _vm.ForceOpenTop);
       }));
    }

    /// <summary>
    /// book change history 
    /// </summary>
    /// <param name="filePath">book file path</param>
    /// <returns>
    /// false : can continue reading
    /// true : limit reading
    /// </returns>
    private bool IsReadingLimitExpired(string filePath)
    {
      // Returns false when the path is not in the library or has no detail record.
      var libId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(filePath);
      if (libId > 0)
      {
        var book = ViewModelLocator.GetViewerLibraryRepository().GetLibraryProgramDetail(libId);
        if (book != null)
        {
          if (book.readingNotificationDate != 0 || book.readingLimit != 0)
          {
            // Compares the seconds since the Unix epoch (UTC) with readingLimit. With readingLimit
            // 1000 and 2000 seconds elapsed the result is true. When only readingNotificationDate
            // is set, readingLimit is 0 and any current time compares greater, so the result is
            // also true. ReadingLimitDateTime is updated as a side effect.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            _vm.ReadingLimitDateTime = book.readingLimit;

            if ((long)ts.TotalSeconds >= book.readingLimit)
            {
              return true;
            }
            return false;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        //Library未登録
        return false;
      }
    }


    public void ChangeView()
    {
      //ビューアー表示
      _vm.Cocos2dViewIsVisible = true;
    }

    public void ChangeActiveWindow(bool isMainWindowActive = true)
    {
      var window = this as MainWindow;
      // Activates only when the caller passes false, the base window is not already active and
      // safe mode is off. Calls that use the default true never activate.
      if (window != null && !window._basewin.IsActive && !isMainWindowActive && !ViewerApp.GetSafeMode())
      {
        window._basewin.Activate();
      }
    }

    public void SetHighFps()
    {
      // Tells the SDK that no context menu is open.
      ViewerSdk.ContextMenuIsOpen(false);
    }

    public void SendToWindowActivated(bool isActive)
    {
      ViewerSdk.SendToWindowActivated(isActive);
    }

    private void Tool_Loaded(object sender, RoutedEventArgs e) { }
    private void Tool_Checked(object sender, RoutedEventArgs e) { }
    private void Tool_Unchecked(object sender, RoutedEventArgs e) { }
    private void Tool_MouseEnter(object sender, MouseEventArgs e) { }

    public void ReflowEnd_ForBookimport()
    {
      // Any recorded error ends this step here. The error side of the import is handled through
      // ShowErrorImmediately and OnErrorAtBookImport.
      string errMsg = string.Empty;
      var exception = ErrorHandlerProvider.Factory.Get().GetLastError(out errMsg);
      if (exception != null || !string.IsNullOrWhiteSpace(errMsg))
      {
        return;
      }

      int format_id;
      string author;
      string title;
      string publisher;

      ViewerSdk.RequestBookInfo(out format_id, out title, out author, out publisher);

      // Used only as a fallback title. "C:\books\novel.epub" is split on backslashes, and the last
      // segment "novel.epub" becomes the title when the engine returns a blank one.
      string[] p = bookImportInfo.rowFile.Split('\\');

      if (bookImportInfo.detail == null)
        bookImportInfo.detail = new BookImportInfo.BookInfoDetail();

      bookImportInfo.detail.title = string.IsNullOrWhiteSpace(title)? p[p.Length - 1]: title;
      bookImportInfo.detail.author = author;
      bookImportInfo.detail.publisher = publisher;
      bookImportInfo.detail.formatID = format_id;

      // Registered before any request so the completion callback is in place when the image
      // arrives.
      ViewerSdk.SetFuncOnCoverThumbnailComplete(OnCoverThumbnailComplete);

      if (ComicFormatId != format_id)
      {
        ViewerSdk.SendRequestCoverthumbnail(480, 720);
      }
    }

    public void MaxUpdate_ForBookImport()
    {
      // Comic path. bookImportInfo.detail and formatID are filled by ReflowEnd_ForBookimport, so a
      // max-update that arrives before it sends no request.
      if (bookImportInfo != null && bookImportInfo.detail != null && ComicFormatId == bookImportInfo.detail.formatID)
      {
        ViewerSdk.SendRequestCoverthumbnail(480, 720);
      }
    }


    private void OnCoverThumbnailComplete(BitmapSource image, int width, int height)
    {
      Trace.Info(0, "comic");
      SaveCoverThumbnail(image, width, height);
    }


    private void OnPageRendered(BitmapSource image, int pageIndex, int width, int height, int x, int y) 
    {
      Trace.Info(0, "comic:" + pageIndex);
      SaveCoverThumbnail(image, width, height);
    }

    private void SaveCoverThumbnail(BitmapSource image, int width, int height)
    {
      // A missing or zero-sized image still ends the import: the XML is written without a
      // thumbnail path and the window closes.
      if (width == 0 || height == 0 || image == null) 
      {
        SaveImportInfoAndClose();
        return;
      }

      // Output goes under %USERPROFILE% in the vendor and app folders. For rowFile "D:\b\x.zip"
      // the file is "x__bookimport_cover.png", and an existing file is overwritten.
      string dirPath = System.IO.Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), AppConstants.GetVendorFolderName(), AppConstants.GetAppFolderName());
      string ofile = System.IO.Path.GetFileNameWithoutExtension(bookImportInfo.rowFile) + "__bookimport_cover.png";
      string outPath = System.IO.Path.Combine(dirPath, ofile);

      BitmapEncoder encoder = new PngBitmapEncoder();
      using (System.IO.FileStream stream = new System.IO.FileStream(outPath, System.IO.FileMode.Create))
      {
        encoder.Frames.Add(BitmapFrame.Create(image));
        encoder.Save(stream);
        stream.Close();

        // thumbnailPath is set only after the PNG has been written.
        bookImportInfo.thumbnailPath = outPath;
      }
      SaveImportInfoAndClose();
    }

    private void SaveImportInfoAndClose() 
    {
      Dalneto.Utils.Diagnostics.Trace.Info(0, "--------------SendRequestEnd");

      // With no target path nothing is written, but the window still closes.
      var xmlpath = _vm.ImportBookInfofile;
      if (!string.IsNullOrWhiteSpace(xmlpath))
      {
        try
        {
          var serializer = new System.Xml.Serialization.XmlSerializer(typeof(BookImportInfo));
          // UTF-8 without a byte order mark. The false argument overwrites an existing file
          // instead of appending.
          var sw = new System.IO.StreamWriter(xmlpath, false, new System.Text.UTF8Encoding(false));
          serializer.Serialize(sw, bookImportInfo);
          sw.Close();
          sw.Dispose();
        }
        catch (Exception) 
        {
        }
      }
      // Runs whether or not the write succeeded. Any exception above is discarded so that this
      // close always happens.
      _vm.CloseCommand.Execute(null);
    }

    public void OnErrorAtBookImport()
    {
      // The view-model's translated error text becomes the result message written back to the
      // caller.
      bookImportInfo.message = _vm.Error;
      SaveImportInfoAndClose();
    }


    public void GetImportinfos(string infoPath) 
    {
      string message = string.Empty;

      // message records the first failure. If it is non-empty at the end, the caller's file
      // receives it (when it was read) and the window closes.
      if (string.IsNullOrWhiteSpace(infoPath))
      {
        message = "TVDPipeに失敗しました\n(null infoPath. bookimport).";
      }
      else if (!File.Exists(infoPath))
      {
        message = "TVDPipeに失敗しました\n(notfound infoPath. bookimport).";
      }
      else
      {
        _vm.ImportBookInfofile = infoPath;

        var window = this as MainWindow;
        // The import runs without showing the window: it is minimized, hidden from the taskbar,
        // and saved window info is not loaded.
        window._basewin.WindowState = WindowState.Minimized;
        window._basewin.ShowInTaskbar = false;
        ViewerSdk.SkipLoadWindowInfo = true;

        // Pages rendered during the import also feed SaveCoverThumbnail, so whichever image
        // arrives first completes the import.
        ViewerSdk.SetFuncOnPageRendrerComplete(OnPageRendered);

        _vm.IsLoading = true;
        _vm.IsReflowing = true;
        _vm.IsMaxUpdate = false;

        try
        {
          var serializer = new System.Xml.Serialization.XmlSerializer(typeof(BookImportInfo));
          var sr = new System.IO.StreamReader(infoPath, new System.Text.UTF8Encoding(false));
          // DTD processing is prohibited and no resolver is set, so the file cannot pull in
          // external entities.
          using (var xmlReader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
          {
            bookImportInfo = (BookImportInfo)serializer.Deserialize(xmlReader);
          }
          sr.Close();
          sr.Dispose();

          var rowpath = bookImportInfo.rowFile;
          // Only rowFile survives from the input. A fresh object ensures every other field written
          // back comes from this run.
          bookImportInfo = new BookImportInfo();
          bookImportInfo.rowFile = rowpath;

          if (string.IsNullOrWhiteSpace(bookImportInfo.rowFile) || !File.Exists(bookImportInfo.rowFile))
          {
            message = "TVDPipeに失敗しました\n(notfound rowFile. bookimport).";
          }
          else
          {
            _vm.InitError();

            // If activation fails, message stays empty, so control reaches the final close without
            // writing the XML.
            if (!ActivationManager.Activate(AppConstants.GetActivationKey()))
            {
              _vm.IsLoading = false;
            }
            else
            {
              _vm.ViewerLaunch(bookImportInfo.rowFile, (int)Cocos2dView_Width, (int)Cocos2dView_Height, _vm.ForceOpenTop);
              return;
            }
          }
        }
        catch (Exception ex)
        {
          message = ex.Message;
        }
      }

      // If bookImportInfo is still null, the failure happened before deserialization and there is
      // nothing to write, so the window just closes.
      if (!string.IsNullOrWhiteSpace(message))
      {
        Report.Error(1, "Getimport infos exception: " + infoPath);
        System.Diagnostics.Trace.WriteLine("message:" + infoPath);
        if (bookImportInfo != null)
        {
          bookImportInfo.message = message;
          SaveImportInfoAndClose();
        }
        else
        {
          _vm.CloseCommand.Execute(null);
        }

        return;
      }

      if (_vm != null)
        _vm.CloseCommand.Execute(null);
    }

    private void SyncFullScreenState(object sender, EventArgs e)
    {
      // Pushes the window-side flag to the view-model whenever the window state changes, for
      // example after the user restores a maximized window.
      _vm.IsFullScreen = IsFullScreen;
    }


    private void SwitchFullScreen()
    {
      ToggleFullScreen();
    }

    private void RestoreFullScreen()
    {
      ExitFullScreen();
    }

    private void OpenDeferred()
    {
      Open();
    }
  }
}
