/*
 * Holds WPF helpers and file- and database-backed storage for a document viewer. Command posts
 * copy their arguments into small capture objects and hand those objects' Run methods to
 * UiScheduler, and two relay ICommand types adapt delegates for bindings. A borderless full-screen
 * window, a timer-driven queue that releases one action per tick, and a per-file named-mutex guard
 * sit next to a remoting registration client. Viewer settings are stored as XML per book plus
 * shared files. License secrets are kept in a database encrypted with AES, using per-entry key
 * material held in DPAPI-protected files.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Info.GarbeLia.Database;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Two.Business;
using GarbeLia.Two.ViewModel;
using GarbeLia.Viewer.Register.Models;
using ValviZo;


internal sealed partial class CommandLauncher {

	/// <summary>
	/// The arguments are copied into a new capture instance before posting, so the queued Run sees
	/// the values as they were at this call even if the caller reuses its variables. The other Post
	/// methods follow the same pattern.
	/// </summary>
	public static void PostFirstPair(string first, string second) {
		UiScheduler.Post(new Action(new FirstPairCapture() { First = first, Second = second }.Run));
	}

	public static void PostSecondPair(string first, string second) {
		UiScheduler.Post(new Action(new SecondPairCapture() { First = first, Second = second }.Run));
	}

	public static void PostThirdPair(string first, string second) {
		UiScheduler.Post(new Action(new ThirdPairCapture() { First = first, Second = second }.Run));
	}

	public static void PostFirstTriple(string first, string second, string third) {
		UiScheduler.Post(new Action(new FirstTripleCapture() { First = first, Second = second, Third = third }.Run));
	}

	public static void PostSecondTriple(string first, string second, string third) {
		UiScheduler.Post(new Action(new SecondTripleCapture() { First = first, Second = second, Third = third }.Run));
	}

	/// <summary>
	/// The int is captured by value in its own IntCapture, so each post carries an independent
	/// copy.
	/// </summary>
	public static void PostInt(int value) {
		UiScheduler.Post(new Action(new IntCapture() { Value = value }.Run));
	}

	private sealed partial class FirstPairCapture {
		public string First;
		public string Second;
	}

	private sealed partial class SecondPairCapture {
		public string First;
		public string Second;
	}

	private sealed partial class ThirdPairCapture {
		public string First;
		public string Second;
	}

	private sealed partial class SecondTripleCapture {
		public string First;
		public string Second;
		public string Third;
	}

	private sealed partial class FirstTripleCapture {
		public string First;
		public string Second;
		public string Third;
	}

	private sealed partial class IntCapture {
		public int Value;
	}
}


/// <summary>
/// CanExecuteChanged is raised only when a caller invokes RaiseCanExecuteChanged; nothing in this
/// class watches the predicate for changes.
/// </summary>
public sealed class RelayCommand3: ICommand {
	private Action _execute;
	private Func<bool> _canExecute;
	public event EventHandler CanExecuteChanged;

	public RelayCommand3(Action execute) {
		this._execute = execute;
	}

	public RelayCommand3(Action execute, Func<bool> canExecute) {
		this._execute = execute;
		this._canExecute = canExecute;
	}

	/// <summary>
	/// The command parameter is ignored. A null execute delegate makes the command a no-op instead
	/// of throwing.
	/// </summary>
	public void Execute(object parameter) {
		if (this._execute != null) {
			this._execute();
		}
	}

	public bool CanExecute(object parameter) {
		// With no predicate the command is always enabled.
		return this._canExecute == null || this._canExecute();
	}


	public void RaiseCanExecuteChanged() {
		// Copying the handler to a local before the null check keeps a concurrent unsubscribe from
		// turning the invocation into a null call.
		EventHandler handler = this.CanExecuteChanged;
		if (handler != null) {
			handler(this, EventArgs.Empty);
		}
	}

}

/// <summary>
/// Same contract as RelayCommand3, but the bound parameter is cast to T and passed to both
/// delegates.
/// </summary>
public sealed class GenericRelayCommand<T> : ICommand
{
	private Action<T> _execute;
	private Func<T, bool> _canExecute;
	public event EventHandler CanExecuteChanged;

	public GenericRelayCommand(Action<T> execute)
	{
		this._execute = execute;
	}


	public GenericRelayCommand(Action<T> execute, Func<T, bool> canExecute)
	{
		this._execute = execute;
		this._canExecute = canExecute;
	}

	public void Execute(object parameter)
	{
		if (this._execute != null)
		{
			// The cast throws InvalidCastException when the parameter is not a T, and
			// NullReferenceException when it is null and T is a non-nullable value type.
			this._execute((T)parameter);
		}
	}

	public bool CanExecute(object parameter)
	{
		// The predicate gets the same cast, so CanExecute fails the same way on a parameter of the
		// wrong type.
		return this._canExecute == null || this._canExecute((T)parameter);
	}

	public void RaiseCanExecuteChanged()
	{
		EventHandler handler = this.CanExecuteChanged;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}
}


public sealed class FullScreenWindow : ChromeWindow {


	private ICommand _fullScreenCommand = null;
	private ICommand _restoreCommand = null;


	public FullScreenWindow() {
	}




	protected override void OnStateChanged(EventArgs e) {
		base.OnStateChanged(e);
	}



	/// <summary>
	/// Both conditions are required: a maximized window that still has a border counts as not full
	/// screen, so the toggle would enter full screen again.
	/// </summary>
	public bool IsFullScreen {
		get {
			return
				(WindowState == WindowState.Maximized) && (WindowStyle == WindowStyle.None);
		}
	}
	

	/// <summary>
	/// Created on first request and cached, so every binding shares one command instance.
	/// </summary>
	protected ICommand GetToggleCommand() {
		return _fullScreenCommand ?? (_fullScreenCommand = new RelayCommand3(FullScreenExecute));
	}


	private ICommand GetRestoreCommand() {
		return _restoreCommand ?? (_restoreCommand = new RelayCommand3(RestoreExecute));
	}



	/// <summary>
	/// Chooses the direction from IsFullScreen, so calling it twice returns the window to its
	/// restored state.
	/// </summary>
	private void SwitchFullScreen() {
		if (IsFullScreen) {
			SwitchRestore();
		} else {
			SwitchWindow();
		}
	}


	/// <summary>
	/// Resizing is disabled, then the window is set to Normal before the border is removed and
	/// maximized again, so that the maximize is applied to the borderless window. Topmost keeps it
	/// above other windows.
	/// </summary>
	protected void SwitchWindow() {
		this.ResizeMode = ResizeMode.NoResize;
		WindowState = WindowState.Normal;
		WindowStyle = WindowStyle.None;
		WindowState = WindowState.Maximized;
		Topmost = true;
	}


	/// <summary>
	/// Leaves the window in Normal state with a standard border and a resize grip, whatever state
	/// and resize mode it had before entering full screen.
	/// </summary>
	protected void SwitchRestore() {
		Topmost = false;
		WindowState = WindowState.Normal;
		WindowStyle = WindowStyle.SingleBorderWindow;
		this.ResizeMode = ResizeMode.CanResizeWithGrip;
	}



	private void FullScreenExecute() {
		SwitchFullScreen();
	}

	private void RestoreExecute() {
		SwitchRestore();
	}


}


/// <summary>
/// Actions are enqueued from any thread and drained by a DispatcherTimer, one per tick. For
/// example, five queued actions take about five seconds to all run.
/// </summary>
public sealed class UiDispatchQueue {
	private DispatcherTimer _dispatcherTimer;

	private ConcurrentQueue<Action> _synchronizeQueue = new ConcurrentQueue<Action>();
	private SynchronizationContext _synchronizationContext;

	public UiDispatchQueue() {
		// The context is captured at construction, so the queue must be created on the thread that
		// should run the actions. A null context means actions run directly in the tick handler.
		this._synchronizationContext = SynchronizationContext.Current;
		this._dispatcherTimer = new DispatcherTimer();
		this._dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000d);
		this._dispatcherTimer.Tick += DispatcherTimer_Tick;
		this._dispatcherTimer.Start();
	}

	public void Enqueue(Action action) {
		this._synchronizeQueue.Enqueue(action);
	}

	private void DispatcherTimer_Tick() {
		Action action;
		// Only one item is dequeued per tick, so a burst of enqueues is paced out rather than run
		// together.
		if (this._synchronizeQueue.TryDequeue(out action)) {
			if (this._synchronizationContext != null) {
				// The lambda captures the dequeued local, so the posted callback runs exactly that
				// action later on the captured context.
				this._synchronizationContext.Post((state) => action(), null);
			} else {
				action();
			}
		}
	}

	/// <summary>
	/// Adapts the timer's EventHandler signature to the parameterless worker above.
	/// </summary>
	private void DispatcherTimer_Tick(object sender, EventArgs e) {
		DispatcherTimer_Tick();
	}
}


/// <summary>
/// Static state shared by all callers: _mutex is the one per-file mutex this process owns, _fname
/// its lower-cased file name, and _fullname the path last registered with the remoting client.
/// </summary>
internal sealed class SingleInstanceGuard
{
	private static Mutex _mutex = null;
	private static string _fname = string.Empty;
	private static string _fullname = string.Empty;

	/// <summary>
	/// Returns true only when another owner already holds the mutex for this file name. It returns
	/// false for blank input, for the file this process already holds, and after it acquires the
	/// mutex itself.
	/// </summary>
	public static bool TryAcquire(string fullname)
	{
		if (string.IsNullOrWhiteSpace(fullname))
		{
			return false;
		}

		bool rc = false;
		// Only the lower-cased file name is used, so paths in different folders with the same name
		// share one mutex. For example, "C:\A\Book.epub" and "D:\Book.EPUB" both become
		// "book.epub".
		string fname = System.IO.Path.GetFileName(fullname).ToLower();

		if (_fname == fname) {
			return false;
		}
			
		string file = AppConstants.GetMutexName() + ResourceStrings.Get(1043347024) + fname;

		// WaitOne with a zero timeout tests ownership without blocking. A failed test closes the
		// handle so this process keeps no reference to another owner's mutex.
		Mutex mutex = new Mutex(false, file);
		if (!mutex.WaitOne(0, false))
		{
			rc = true;
			mutex.Close();
		}
		else
		{
			// Acquiring a new file releases the previous file's mutex, so the process holds at
			// most one.
			if (_mutex != null) {
				_mutex.Close();
			}
			_mutex = mutex;
			_fname = fname;
		}

		return rc;
	}

	/// <summary>
	/// Returns whatever the registration client reports for the path. GetRR may first start the
	/// companion process.
	/// </summary>
	public static bool Activate2(string fullname) {
		ViewerRegisterRemotingClient rr = GetRR();
		return rr.Activate(fullname);
	}

	/// <summary>
	/// Registers the path with this process id, then unregisters the previously registered path if
	/// it differs. On the first call _fullname is still empty, so Unregister2 is called with an
	/// empty string.
	/// </summary>
	public static void Register2(string fullname) {

    	Process process = Process.GetCurrentProcess();

		if (process == null) {
			return;
		}

		GetRR().Register(fullname, process.Id);

		if (_fullname != fullname) {
			Unregister2(_fullname);
		}

		_fullname = fullname;
	}

	/// <summary>
	/// Undoes whichever path Register2 last recorded, including its mutex if that mutex is held.
	/// </summary>
	public static void ReleaseCurrent() {
		Unregister2(_fullname);
	}

	public static void Unregister2(string fullname) {

		// The mutex is released only when its file name matches the held one; a null path is
		// treated as empty.
		if (_mutex != null && _fname == System.IO.Path.GetFileName(fullname ?? string.Empty).ToLower()) {
			_mutex.Close();
			_mutex = null;
			_fname = string.Empty;
		}

		Process process = Process.GetCurrentProcess();

		if (process == null) {
			return;
		}

		GetRR().Unregister(fullname, process.Id);
		
		// _fullname is cleared only when it names the path being unregistered, so unregistering
		// another path leaves the current registration recorded.
		if (_fullname == fullname) {
			_fullname = string.Empty;
		}
	}

	/// <summary>
	/// Probes the base mutex name without blocking. If it can be taken at once, an executable named
	/// by a resource string is started from the entry assembly's folder. Any start failure is
	/// swallowed, and a new client is returned in every case.
	/// </summary>
	private static ViewerRegisterRemotingClient GetRR() {
		Mutex registerMutex = new Mutex(false, AppConstants.GetMutexName());
		if (registerMutex.WaitOne(0, false)) {

			try {
				string assemblyPath = Assembly.GetEntryAssembly().Location;
				string path = System.IO.Path.GetDirectoryName(assemblyPath);

				Process process = new Process();
				process.StartInfo.FileName = System.IO.Path.Combine(path, ResourceStrings.Get(1043356855));
				process.Start();
			}
			catch (Exception) { }

		}

		try {
			// The probe handle is closed whether or not it was acquired, and errors from closing
			// are ignored.
			registerMutex.Close();
		}
		catch (Exception) { }

		return new ViewerRegisterRemotingClient();
	}
}

/// <summary>
/// Every load and save checks safe mode and preview mode first, so the paths left null by the
/// constructor's early returns are never opened.
/// </summary>
internal sealed class FileSettingStorage : ISettingStorage {
	private string BookPath;
	private string BookSetting;
	private string FormatSettings;
	private string CommonSettings;

	public FileSettingStorage(string bookPath) {
		// In safe mode nothing is recorded, not even BookPath.
		if (ViewerApp.GetSafeMode()) {
			return;
		}

		this.BookPath = bookPath;
		string appPath = GarbeLia.Two.ViewModel.ViewModelLocator.GetUserRepository().GetAppPath();
		string path = Path.GetDirectoryName(BookPath) + ResourceStrings.Get(1043351786);
		// A book located in the folder built from a user environment variable and the storage and
		// resource folder names switches the app into preview mode. Settings are then neither read
		// nor written.
		if (string.Equals(System.Environment.GetEnvironmentVariable(ResourceStrings.Get(1043357329), EnvironmentVariableTarget.User) + ResourceStrings.Get(1043351786) + AppConstants.GetSubDirStorage() + ResourceStrings.Get(1043351786) + AppConstants.GetResourceFolder(), path)) {
			ViewerApp.SetPreviewMode(true);
			return;
		}

		// The last backslash-separated segment is the book's file name.
		string[] array = BookPath.Split('\\');
		string settingPath = appPath + ResourceStrings.Get(1043351786) + AppConstants.GetSettingFolder();
		if (!Directory.Exists(settingPath)) {
			Directory.CreateDirectory(settingPath);
		}
		// The per-book file is keyed only by that file name plus a suffix, so same-named books in
		// different folders share a settings file.
		this.BookSetting = settingPath + array[array.Length - 1] + ResourceStrings.Get(1043355760);
		string folderPath = settingPath;
		// The format and common settings files are shared by every book.
		this.FormatSettings = Path.Combine(folderPath, AppConstants.GetFormatSettingFileName());
		this.CommonSettings = Path.Combine(folderPath, AppConstants.GetCommonSettingFileName());
	}

	/// <summary>
	/// Lookup order is the per-book file, then the shared format file. A setting taken from the
	/// format file has its identity fields and font cleared and keeps the caller's text direction.
	/// </summary>
	public ViewerSetting LoadViewerSetting(ViewerSetting originalSetting) {
		ViewerSetting viewerSetting = this.LoadViewerSetting(this.BookSetting);
		if (viewerSetting == null) {
			viewerSetting = this.LoadViewerSetting(this.FormatSettings);
			if (viewerSetting != null) {
				viewerSetting.SettingId = string.Empty;
				viewerSetting.BookId = string.Empty;
				viewerSetting.FilePath = string.Empty;
				viewerSetting.Font = string.Empty;
				viewerSetting.TextDirection = originalSetting.TextDirection;
				viewerSetting.UseDefaultContentTextDirection = originalSetting.UseDefaultContentTextDirection;
			}
		}

		if (viewerSetting != null) {
			// When the library database has a known page-turn direction for this book, it
			// overrides the file: L2R gives 2, R2L gives 1, any other known value gives 0. For
			// example, a file saying 2 with a stored R2L loads as 1.
			int num = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(this.BookPath);
			if (-1 != num) {
				var reading = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetReadingInfo(num);
				if (reading != null && reading.lastTurning != CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_UNKNOWN) {
					switch (reading.lastTurning) {
						case CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_L2R:
							viewerSetting.TextDirection = 2;
							break;
						case CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_R2L:
							viewerSetting.TextDirection = 1;
							break;
						default:
							viewerSetting.TextDirection = 0;
							break;
					}
				}
			}
		}

		// With no readable file, the caller's setting is returned unchanged.
		return viewerSetting ?? originalSetting;
	}

	/// <summary>
	/// Returns null for a missing or empty file and for XML the serializer rejects.
	/// FileNotFoundException is an IOException, and XmlSerializer reports bad XML as
	/// InvalidOperationException.
	/// </summary>
	private ViewerSetting LoadViewerSetting(string path) {
		if (ViewerApp.GetPreviewMode()) {
			return null;
		}
		if (ViewerApp.GetSafeMode()) {
			return null;
		}

		try {
			using (var fs = new FileStream(path, FileMode.Open)) {
				if (fs.Length > 0) {
					var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingXml));
					var setting = (SettingXml)serializer.Deserialize(fs);
					SpacingLevel level = SpacingLevel.Small;
					// A line-spacing number that is not defined in SpacingLevel falls back to
					// Small.
					if (Enum.IsDefined(typeof(SpacingLevel), setting.lineSpacing)) {
						level = (SpacingLevel)setting.lineSpacing;
					}
					return new ViewerSetting() {
						SettingId = setting.settingId,
						BookId = setting.bookId,
						FilePath = setting.filePath,
						Font = setting.font,
						FontScale = setting.fontScale,
						PageScale = setting.pageScale,
						TextDirection = setting.textDirection,
						UseDefaultContentTextDirection = false,
						LineSpacing = level,
						WindowWidth = setting.windowWidth,
						WindowHeight = setting.windowHeight,
						MaxWindow = setting.maxWindow != 0,
						FullScreenWindow = setting.fullScreenWindow != 0
					};
				}
			}

		} catch (IOException) {

		} catch (InvalidOperationException) {

		}

		return null;
	}

	/// <summary>
	/// Writes the same XML to the per-book file and to the shared format file. The format file
	/// therefore always holds the last saved book's settings, which seed books that have no file of
	/// their own.
	/// </summary>
	public void SaveViewerSetting(ViewerSetting setting) {
		if (ViewerApp.GetPreviewMode()) {
			return;
		}
		if (ViewerApp.GetSafeMode()) {
			return;
		}

		try {
			// Inverse of the load mapping: 1 becomes R2L, 2 becomes L2R, anything else UNKNOWN.
			// Because the load skips UNKNOWN, a saved direction of 0 is later read back from the
			// file instead of the database.
			CLI_VIEWER_TURNING_TYPE turning = CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_UNKNOWN;

			switch (setting.TextDirection) {
				case 1:
					turning = CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_R2L;
					break;
				case 2:
					turning = CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_L2R;
					break;

				default:
					turning = CLI_VIEWER_TURNING_TYPE.CLI_VIEWER_TURNING_UNKNOWN;
					break;
			}

			int num = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(this.BookPath);
			if (-1 != num) {
				GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().SetTurningType(num, turning);
			}

			// pageScale is always written as 1, so a loaded PageScale is 1 whatever scale was in
			// use when saving.
			var setting_info = new SettingXml() {
				settingId = setting.SettingId,
				bookId = setting.BookId,
				filePath = setting.FilePath,
				font = setting.Font,
				fontScale = setting.FontScale,
				pageScale = 1f,
				textDirection = setting.TextDirection,
				lineSpacing = (int)setting.LineSpacing,
				windowWidth = setting.WindowWidth,
				windowHeight = setting.WindowHeight,
				maxWindow = setting.MaxWindow ? (short)1 : (short)0,
				fullScreenWindow = setting.FullScreenWindow ? (short)1 : (short)0
			};
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingXml));

			using (var stream = new FileStream(BookSetting, FileMode.Create)) {
				serializer.Serialize(stream, setting_info);
			}

			using (var stream = new FileStream(FormatSettings, FileMode.Create)) {
				serializer.Serialize(stream, setting_info);
			}

		} catch (IOException) {

		} catch (InvalidOperationException) {

		}
	}

	/// <summary>
	/// Returns null in preview or safe mode, for a missing or empty file, or for malformed XML. The
	/// caller then has no stored common settings.
	/// </summary>
	public CommonSetting LoadCommonSetting() {

		if (ViewerApp.GetPreviewMode()) {
			return null;
		}
		if (ViewerApp.GetSafeMode()) {
			return null;
		}

		try {
			using (var fs = new FileStream(CommonSettings, FileMode.Open)) {
				if (fs.Length <= 0) {
					return null;
				}

				var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CommonSettingXml));
				var setting = (CommonSettingXml)serializer.Deserialize(fs);

				PageLayout layout;
				// Each stored short is parsed through its text form. When parsing fails the
				// defaults are Single layout, Slide transition and Standard brightness.
				if (!Enum.TryParse(setting.pageLayout.ToString(), out layout)) {
					layout = PageLayout.Single;
				}

				PageTransition transition;
				if (!Enum.TryParse(setting.pageTransition.ToString(), out transition)) {
					transition = PageTransition.Slide;
				}
				// The stored pageEffect is not read; the effect is always recomputed from the
				// transition.
				PageEffect effect = MapTransitionToEffect(transition);

				PageBright bright;
				if (!Enum.TryParse(setting.pageBright.ToString(), out bright)) {
					bright = PageBright.Standard;
				}

				return new CommonSetting() {
					PageLayout = layout,
					PageTransition = transition,
					PageEffect = effect,
					PageBright = bright,
					EnableNombre = setting.enableNombre != 0,
					PageDoubleClick = setting.pageDoubleClick != 0,
					MaskTransmission = setting.maskTransmission != 0,
					IsDrawGraffiti = setting.isDrawGraffiti != 0,
					GraffitiColorType = setting.graffitiColorType,
					GraffitiLineWidth = setting.graffitiLineWidth,
					ReadLastOpenTop = setting.readLastOpenTop != 0,
					PinchOperation = setting.pinchOperation != 0,
					IsEnergySave = setting.isEnergySave != 0
				};
			}

		} catch (IOException) {

		} catch (InvalidOperationException) {
		}

		return null;
	}

	/// <summary>
	/// Only Curl yields UseShadow. None, Slide, Roll and any unlisted value all yield None.
	/// </summary>
	public static PageEffect MapTransitionToEffect(PageTransition transition) {
		var effect = PageEffect.None;

		switch (transition) {
			case PageTransition.None:
			case PageTransition.Slide:
			case PageTransition.Roll:
				effect = PageEffect.None;
				break;
			case PageTransition.Curl:
				effect = PageEffect.UseShadow;
				break;
		}

		return effect;
	}

	public void SaveCommonSetting(CommonSetting setting) {
		if (ViewerApp.GetPreviewMode()) {
			return;
		}
		if (ViewerApp.GetSafeMode()) {
			return;
		}

		try {
			// FileMode.Create truncates an existing file. Enums are stored as their short values
			// and booleans as 1 or 0, which is the form LoadCommonSetting reads back.
			using (var fs = new FileStream(CommonSettings, FileMode.Create)) {

				var setting_info = new CommonSettingXml() {
					pageLayout = (short)setting.PageLayout,
					pageTransition = (short)setting.PageTransition,
					pageEffect = (short)setting.PageEffect,
					pageBright = (short)setting.PageBright,
					enableNombre = setting.EnableNombre ? (short)1 : (short)0,
					pageDoubleClick = setting.PageDoubleClick ? (short)1 : (short)0,
					maskTransmission = setting.MaskTransmission ? (short)1 : (short)0,
					isDrawGraffiti = setting.IsDrawGraffiti ? (short)1 : (short)0,
					graffitiColorType = setting.GraffitiColorType,
					graffitiLineWidth = setting.GraffitiLineWidth,
					readLastOpenTop = setting.ReadLastOpenTop ? (short)1 : (short)0,
					pinchOperation = setting.PinchOperation ? (short)1 : (short)0,
					isEnergySave = setting.IsEnergySave ? (short)1 : (short)0
				};
				var serializer = new System.Xml.Serialization.XmlSerializer(typeof(CommonSettingXml));
				serializer.Serialize(fs, setting_info);
			}

		} catch (IOException) {
		} catch (InvalidOperationException) {
		}
	}
}



/// <summary>
/// Each secret record is looked up by a hash of its key name plus the machine id string. Its value
/// is AES-encrypted with a key taken from Protect applied to a per-record GUID, and with the fixed
/// IV below.
/// </summary>
internal sealed class LicenseRepository : DatabaseGuardBase, GarbeLia.Two.Business.ILCRepository {
	private LicenseDatabaseWrapper LicenseDatabase;
	private MachineIdProvider _getRandomString;
	private Byte[] IV = {
	                    	0x43, 0xa9, 0xc5, 0xe7, 0x68, 0x78, 0x4f,
	                    	0x31, 0xb3, 0x20, 0xc1, 0x6a, 0x1f, 0xe5,
	                    	0x95, 0x4a
	                    };

	/// <summary>
	/// LicenseDatabase is an instance field and is always null here, so each instance gets its own
	/// wrapper and provider. The BeginAccess and EndAccess calls bracket its creation.
	/// </summary>
	public LicenseRepository(string hash, MachineIdProvider getRandomString) {
		DatabaseGuardBase.BeginAccess();
		if (LicenseDatabase == null) {
			_getRandomString = getRandomString;
			LicenseDatabase = new LicenseDatabaseWrapper(hash);
		}
		DatabaseGuardBase.EndAccess();
	}

	private static object _lock = new object();

	private String _Key_Folder;

	/// <summary>
	/// Built lazily from the roaming application-data folder, the product code and a resource-named
	/// subfolder. The folder is created on first access.
	/// </summary>
	private string Key_Folder {
		get {
			if (_Key_Folder == null) {
				_Key_Folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				_Key_Folder = Path.Combine(_Key_Folder, AppConstants.GetProductCode());
				_Key_Folder = Path.Combine(_Key_Folder, ResourceStrings.Get(1043353268));
				if (!Directory.Exists(_Key_Folder)) {
					Directory.CreateDirectory(_Key_Folder);
				}

			}
			return _Key_Folder;
		}
	}

	/// <summary>
	/// Returns null when no record has both a key id and a value, or when decryption throws
	/// CryptographicException. If the key file for the record's id is gone, Protect makes a fresh
	/// key, so decryption generally fails and null is returned.
	/// </summary>
	public SecureString LoadSecret(string keyid, string keyname) {
		DatabaseGuardBase.BeginAccess();

		SecureString ss = null;

		if (keyid == null)
			keyid = String.Empty;
		keyname = keyname + _getRandomString();



		var sha1 = new SHA1Managed();

		// The lookup key is the Base64 SHA-1 of the suffixed name, so the same name gives a
		// different hash on a different machine id.
		var keyhash = Convert.ToBase64String(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(keyname)));

		var license = LicenseDatabase.getLicense(keyhash, keyid);

		if (license != null && !(String.IsNullOrEmpty(license.key_id)) && !(String.IsNullOrEmpty(license.key))) {
			var aes = new AesManaged();
			var aeskey = new Byte[16];
			// Only the first 16 bytes of Protect's result are used, giving an AES-128 key. A GUID
			// string is 36 UTF-8 bytes, so 20 are dropped.
			Array.Copy(Protect(license.key_id), aeskey, 16);
			aes.Key = aeskey;
			aes.IV = IV;

			Byte[] work;
			String s = null;
			try {
				using (var ms = new MemoryStream(Convert.FromBase64String(license.key))) {
					using (var ms2 = new MemoryStream()) {
						using (var encryptor = aes.CreateDecryptor()) {
							using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Read)) {

								work = new Byte[1024];
								int n;

								// Decrypted bytes are copied in 1024-byte chunks until Read
								// returns 0, then decoded as UTF-8.
								while ((n = cs.Read(work, 0, work.Length)) > 0) {
									ms2.Write(work, 0, n);
								}
								s = System.Text.Encoding.UTF8.GetString(ms2.ToArray());

							}
						}
					}
				}

				ss = new SecureString();
				if (s != null) {
					foreach (var c in s.ToCharArray()) {
						ss.AppendChar(c);
					}
				}
			} catch (CryptographicException) {
				
				

			} finally {
				s = null;
			}


		}



		DatabaseGuardBase.EndAccess();
		return ss;
	}

	/// <summary>
	/// Each save creates a new GUID as the record's key id, which makes Protect create a new key
	/// file for it. The stored value is the Base64 ciphertext.
	/// </summary>
	public void Authenticate(string keyid, string keyname, SecureString keystring) {


		string skeyid, skeyname, skeyvalue;
		skeyid = string.Empty;
		skeyname = keyname;
		skeyvalue = string.Empty;
		keyid = keyid ?? string.Empty;
		skeyname = skeyname + _getRandomString();

		skeyvalue = string.Empty;
		skeyid = Guid.NewGuid().ToString();

		// The BSTR is an unmanaged copy of the secret; the finally block zeroes and frees it even
		// when encryption throws.
		var converted = Marshal.SecureStringToBSTR(keystring);
		try {
			var aes = new AesManaged();

			var aeskey = new Byte[16];
			Array.Copy(Protect(skeyid), aeskey, 16);
			aes.Key = aeskey;
			aes.IV = IV;


			using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(converted)))) {
				using (var ms2 = new MemoryStream()) {

					using (var encryptor = aes.CreateEncryptor()) {
						// An empty secret throws ArgumentException before anything is written.
						if (ms.Length <= 0)
							throw new ArgumentException(ResourceStrings.Get(1043353217));
						using (CryptoStream cs = new CryptoStream(ms2, encryptor, CryptoStreamMode.Write)) {

							var input = new Byte[ms.Length];
							ms.Read(input, 0, input.Length);
							cs.Write(input, 0, input.Length);
							// FlushFinalBlock writes the padded last block, and it must run before
							// ms2 is read.
							cs.FlushFinalBlock();
						}
						skeyvalue = Convert.ToBase64String(ms2.ToArray());
					}

				}
			}
		} finally {
			Marshal.ZeroFreeBSTR(converted);
		}

		// The database write runs through the base class guard after the unmanaged copy has been
		// freed.
		RunGuarded(() => LicenseDatabase.saveLicenseWrapper(keyid, skeyname, skeyid, skeyvalue));
	}

	/// <summary>
	/// Normalizes null inputs and appends the machine id, as LoadSecret and Authenticate do, so it
	/// targets the same record they use.
	/// </summary>
	public void DeleteSecret(string keyid, string keyname) {
		if (keyid == null) keyid = String.Empty;
		keyname = keyname ?? String.Empty;
		keyname = keyname + _getRandomString();

		RunGuarded(() => {
			LicenseDatabase.deleteLicenseWrapper(keyid, keyname);
		});
	}

	/// <summary>
	/// The file name is the Base64 SHA-1 of the id with the text of two resource strings removed.
	/// An existing file is DPAPI-unprotected for the current user with a resource-string entropy.
	/// </summary>
	private byte[] Protect(string src) {

		var sha1 = new SHA1Managed();
		var name = System.Text.Encoding.UTF8.GetBytes(src);

		string path = Path.Combine(Key_Folder, Convert.ToBase64String(sha1.ComputeHash(name)).Replace(ResourceStrings.Get(1043346957), string.Empty).Replace(ResourceStrings.Get(1043353230), string.Empty));

		FileStream fs;
		if (File.Exists(path)) {
			try {
				fs = new FileStream(path, FileMode.Open);
				try {
					var _data = new Byte[fs.Length];
					fs.Read(_data, 0, _data.Length);

					return ProtectedData.Unprotect(_data, System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353238)), DataProtectionScope.CurrentUser);

				} finally {
					fs.Close();
				}
			} catch (CryptographicException) {

			}
		}

		fs = new FileStream(path, FileMode.Create);
		try {
			var _data = System.Text.Encoding.UTF8.GetBytes(Guid.NewGuid().ToString());
			var _protected = ProtectedData.Protect(_data, System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353238)), DataProtectionScope.CurrentUser);
			fs.Write(_protected, 0, _protected.Length);

			return _data;
		} finally {
			fs.Close();
		}

	}

	/// <summary>
	/// Deletes the key file that Protect would use for this id; an IOException leaves the file in
	/// place.
	/// </summary>
	private void Unprotect(string src) {

		var sha1 = new SHA1Managed();
		var name = System.Text.Encoding.UTF8.GetBytes(src);

		string path = Path.Combine(Key_Folder, Convert.ToBase64String(sha1.ComputeHash(name)).Replace(ResourceStrings.Get(1043346957), string.Empty).Replace(ResourceStrings.Get(1043353230), string.Empty));

		if (File.Exists(path)) {
			try {
				File.Delete(path);
			} catch (IOException) {
			}

		}
	}

	/// <summary>
	/// The static lock serializes instances that read or create the shared key-info file. Once
	/// created, the file returns the same 40-character string on later calls.
	/// </summary>
	private string GetKeyInfo() {
		string keyinfo;

		lock (_lock) {
			var path = Path.Combine(Key_Folder, ResourceStrings.Get(1043353457));
			if (File.Exists(path)) {
				try {
					FileStream fs;
					fs = new FileStream(path, FileMode.Open);
					try {
						var _data = new Byte[fs.Length];
						fs.Read(_data, 0, _data.Length);

						var work = ProtectedData.Unprotect(_data, System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353238)), DataProtectionScope.CurrentUser);


						keyinfo = System.Text.Encoding.UTF8.GetString(work);
						return keyinfo;

					} finally {
						fs.Close();
					}
				} catch (CryptographicException) {

				}
			}



			FileStream _fs1;
			_fs1 = new FileStream(path, FileMode.Create);
			try {
				var work = System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353413));

				// The new value is a resource string protected with a second entropy,
				// Base64-encoded, stripped of a resource-named string and cut to 40 characters. It
				// is stored protected with the same entropy Protect uses.
				keyinfo = Convert.ToBase64String(ProtectedData.Protect(work, System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353394)), DataProtectionScope.CurrentUser)).Replace(ResourceStrings.Get(1043353230), string.Empty).Substring(0, 40);


				var _data = System.Text.Encoding.UTF8.GetBytes(keyinfo);
				var _protected = ProtectedData.Protect(_data, System.Text.Encoding.UTF8.GetBytes(ResourceStrings.Get(1043353238)), DataProtectionScope.CurrentUser);
				_fs1.Write(_protected, 0, _protected.Length);

				return keyinfo;
			} finally {
				_fs1.Close();
			}
		}
	}

	/// <summary>
	/// Supplies the string appended to every key name before hashing or database lookup.
	/// </summary>
	public delegate string MachineIdProvider();
}
